/*
 * Passes messages straight to Unity's Debug.Log.
 */
using UnityEngine;

public static class Logging
{
    public static void Log(string message)
    {
        Debug.Log(message);
    }
}
