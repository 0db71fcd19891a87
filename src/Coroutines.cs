using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for code that has no object of its own (R.Coroutine).
/// </summary>
public class Coroutines
{
    public Coroutine Start(IEnumerator routine)
    {
        return SingletonMono<CoroutineRunner>.Instance.StartCoroutine(routine);
    }
}
