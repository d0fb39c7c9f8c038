// Stand-in for the native-plugins binding NPBinding (rate-my-app dialog only): the dialog is logged, not shown.
using UnityEngine;

public static class NPBinding
{
    public static readonly NPUtility Utility = new NPUtility();
}

public class NPUtility
{
    public readonly NPRateMyApp RateMyApp = new NPRateMyApp();
}

public class NPRateMyApp
{
    public string title, message, remindLaterButton, rateItButton, dontAskButton;

    public void SetTextValues(string title, string message, string remindLaterButton, string rateItButton, string dontAskButton)
    {
        this.title = title;
        this.message = message;
        this.remindLaterButton = remindLaterButton;
        this.rateItButton = rateItButton;
        this.dontAskButton = dontAskButton;
    }

    public void AskForReviewDve()
    {
        Debug.Log("RateMyApp dialog: " + title + " | " + message + " | [" + remindLaterButton + "] [" + rateItButton + "] [" + dontAskButton + "]");
    }
}
