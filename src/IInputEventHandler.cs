/*
 * Receives each key press and release, one call per key, from InputMgr.
 */
using UnityEngine;

public interface IInputEventHandler
{
    void KeyDown(KeyCode key);
    void KeyUp(KeyCode key);
}
