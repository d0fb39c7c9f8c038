using System.Collections;
using System.Globalization;
using UnityEngine;

public static class Utils
{
    /// <summary>
    /// 12345 gives "12,345".
    /// </summary>
    public static string FormatInt(int value)
    {
        return value.ToString("N0", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Waits on unscaled time, so it also ends while Time.timeScale is 0.
    /// </summary>
    public static IEnumerator WaitForRealTime(float delay)
    {
        float end = Time.realtimeSinceStartup + delay;
        while (Time.realtimeSinceStartup < end)
        {
            yield return null;
        }
    }
}
