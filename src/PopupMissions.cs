using UnityEngine;

/// <summary>
/// The missions popup before a game: shows the current missions, then play, or skip the first
/// rounds for SKIP_COST coins (GameController refuses it below a best round of 5).
/// </summary>
public class PopupMissions : MonoBehaviour
{
    private const int SKIP_COST = 50;

    public MissionsController missionsController;

    void OnEnable()
    {
        missionsController.AnimOpenCompleted(true);
    }

    public void PlayClicked()
    {
        GameController.Instance.PlayMissionsClicked();
    }

    public void SkipRoundsClicked()
    {
        if (Singleton<GameMain>.Instance.config.playerPrefsKeyCoins >= SKIP_COST)
            GameController.Instance.SkipRounds();
    }

    public void ClosePopup(bool isAnimated)
    {
        gameObject.SetActive(false);
    }
}
