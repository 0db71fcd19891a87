/*
 * Sends warnings and errors to Unity's log.
 */
using UnityEngine;

public static class Log
{
    public static void Warning(string message)
    {
        Debug.LogWarning(message);
    }

    public static void Error(string message)
    {
        Debug.LogError(message);
    }
}
