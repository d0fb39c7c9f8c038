using System;
using UnityEngine;

/// <summary>
/// The missions popup before a game: shows the current missions, each unfinished one with a skip
/// that completes it for SKIP_MISSION_COST coins. Its buttons play or skip the first rounds
/// (GameController refuses that below a best round of 5).
/// </summary>
public class PopupMissions : MonoBehaviour
{
    private const int SKIP_MISSION_COST = 200;

    public MissionsController missionsController;

    void Awake()
    {
        foreach (MissionController item in missionsController.items)
            item.IsUnlockable = true;
    }

    void OnEnable()
    {
        EventManager.OnClickMission += SkipMission;
        missionsController.AnimOpenCompleted(true);
    }

    void OnDisable()
    {
        EventManager.OnClickMission -= SkipMission;
    }

    void SkipMission(MissionData mission)
    {
        MissionController item = Array.Find(missionsController.items, i => i.Mission == mission);
        if (item.IsMissionCompleted() || Singleton<GameMain>.Instance.config.playerPrefsKeyCoins < SKIP_MISSION_COST)
            return;

        item.CompleteMission();
        EventManager.UpdateCoin(-SKIP_MISSION_COST, true, UpdateCoinType.game);
    }

    public void ClosePopup(bool isAnimated)
    {
        gameObject.SetActive(false);
    }
}
