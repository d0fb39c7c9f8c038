using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tutorial bubble of the first game: each step shows its text ui.tutoDescription&lt;step&gt;.
/// </summary>
public class HelperTutorial : MonoBehaviour
{
    public Text description;

    public int Step
    {
        set
        {
            gameObject.SetActive(true);
            description.text = Localization.GetText("ui.tutoDescription" + value);
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
