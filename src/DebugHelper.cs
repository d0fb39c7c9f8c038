/*
 * Wraps Unity's Debug logging so that log, warning and error messages are emitted only while the
 * static isDebug flag is true.
 */
using UnityEngine;

public class DebugHelper {

    public static bool isDebug = false;

    public static void Log(object message)
    {
        if (isDebug){Debug.Log(message);}
    }

    static public void LogWarning(object message)
    {
        if (isDebug) { Debug.LogWarning(message); }
    }

    public static void LogError(object message)
    {
        if (isDebug) { Debug.LogError(message); }
    }
}
