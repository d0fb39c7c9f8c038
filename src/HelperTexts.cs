/*
 * Makes a set of Text fields share one font size. It switches best fit on, then after the frame it
 * fixes the smallest size best fit chose on every field.
 */
using System.Collections;
using UnityEngine.UI;
using UnityEngine;

public class HelperTexts : MonoBehaviour
{
    public Text[] texts;

    private void OnEnable()
    {
        UpdateAllTexts();
    }

    public void UpdateAllTexts()
    {
        foreach (Text t in texts)
        {
            t.resizeTextForBestFit = true;
        }
        StartCoroutine(UpdateSizes());
    }

    IEnumerator UpdateSizes()
    {
        // fontSizeUsedForBestFit is only filled in once the texts have been laid out, hence the
        // wait. For example, best-fit sizes 24, 18 and 20 set all three to 18.
        yield return new WaitForEndOfFrame();
        // get the smaller size we're going to use it on all text fields
        int minSize = int.MaxValue;
        foreach (Text t in texts)
        {
            if (t.cachedTextGenerator.fontSizeUsedForBestFit < minSize)
            {
                minSize = t.cachedTextGenerator.fontSizeUsedForBestFit;
            }
        }
        // apply min size to all texts
        foreach (Text t in texts)
        {
            t.resizeTextForBestFit = false;
            t.fontSize = minSize;
        }
    }
}
