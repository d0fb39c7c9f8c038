/*
 * Sets the localized rate-dialog texts and then asks the rating utility to show the review prompt.
 */
using UnityEngine;

public class Rating : MonoBehaviour
{
    public void AskToRateIfWeCan()
    {
        // The arguments are passed in the order title, message, later, rate it and never.
        NPBinding.Utility.RateMyApp.SetTextValues(
			Localization.GetText ("dialog.rateTitle"), 
            Localization.GetText("dialog.rateMessage"),
			Localization.GetText("dialog.rateLaterButton"), 
            Localization.GetText("dialog.rateItButton"),
            Localization.GetText("dialog.rateNeverButton")
        );

        NPBinding.Utility.RateMyApp.AskForReviewDve();
    }
}
