/*
 * Sets both labels each time the panel is enabled; later calls replace only the number text.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionsLevelController : MonoBehaviour
{
    public Text title;
    public Text level;

    void OnEnable()
    {
        title.text = Localization.GetText("ui.homeMissionsLevel").ToUpper();

        level.text = Singleton<GameMain>.Instance.config.playerPrefsKeyMissionsLevel.ToString();
    }

	public void UpdateLevelWithValue(int value)
    {
        level.text = value.ToString();
    }

    /// <summary>
    /// Rereads the config field that OnEnable uses and passes it through UpdateLevelWithValue, so
    /// both paths format the number the same way.
    /// </summary>
    public void UpdateLevel()
    {
        UpdateLevelWithValue(Singleton<GameMain>.Instance.config.playerPrefsKeyMissionsLevel);
    }
}
