using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns the keyboard into events: each frame every key pressed goes to the registered handlers as
/// KeyDown and every key released as KeyUp.
/// </summary>
public class InputMgr : CIS.SingletonMonoBehaviourClass<InputMgr>
{
    private static readonly KeyCode[] keys = (KeyCode[])System.Enum.GetValues(typeof(KeyCode));
    private readonly List<IInputEventHandler> handlers = new List<IInputEventHandler>();

    public void RegisterInputEventHandler(IInputEventHandler handler)
    {
        handlers.Add(handler);
    }

    void Update()
    {
        foreach (KeyCode key in keys)
        {
            if (Input.GetKeyDown(key))
            {
                foreach (IInputEventHandler handler in handlers)
                {
                    handler.KeyDown(key);
                }
            }
            if (Input.GetKeyUp(key))
            {
                foreach (IInputEventHandler handler in handlers)
                {
                    handler.KeyUp(key);
                }
            }
        }
    }
}
