using System.Collections;
using UnityEngine;

/// <summary>
/// A supply box that the player's attack breaks open (the attack calls Break).
/// </summary>
public class SupplyBoxAction : MonoBehaviour
{
    public bool Opened { get; private set; }

    public void Break()
    {
        Opened = true;
    }

    /// <summary>
    /// Something a coroutine yields on until the box is broken.
    /// </summary>
    public Coroutine WaitForBreak()
    {
        return StartCoroutine(WaitUntilOpened());
    }

    private IEnumerator WaitUntilOpened()
    {
        while (!Opened) yield return null;
    }
}
