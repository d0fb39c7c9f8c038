using UnityEngine;

/// <summary>
/// Hands a share (text, and whether a screenshot goes with it) to the device.
/// </summary>
public static class HelperSharing
{
    static bool _withScreenShot;

    public static void AttachScreenShot(bool isEndGame)
    {
        _withScreenShot = isEndGame;
    }

    public static void ShareClicked(bool withLink, bool isEndGame)
    {
        string text = isEndGame ? Localization.GetTextWithValues("ui.shareEndGame", HelperPlayerPrefs.GetInt("ppKeyLastScore" + HelperPlayerPrefs.GetInt("ppKeyCurrentGameModeId"))) : Localization.GetText("ui.shareGame");
        AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        activity.Call("Share", text, _withScreenShot);
        _withScreenShot = false;
    }
}
