using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The current group of three missions, their progress kept in config.playerPrefsKeyMissionsValues
/// as "id:value#id:value#id:value" (the string MissionController reads and writes), and the list of
/// MissionController entries that shows them. Every instance works on the same saved progress.
/// </summary>
public class MissionsController : MonoBehaviour
{
    /// <summary>
    /// Type and value of the three missions of each group. Level n plays group n-1; after the last
    /// group the table starts again with the values doubled, then tripled...
    /// </summary>
    private static readonly int[][] GROUPS =
    {
        new[] { 35, 3, 23, 5, 1, 10 },
        new[] { 7, 10, 3, 30, 8, 5 },
        new[] { 20, 1, 2, 20, 29, 120 },
        new[] { 4, 50, 37, 1, 42, 1 },
        new[] { 19, 3, 24, 5, 3, 150 },
        new[] { 34, 60, 43, 2, 1, 200 },
    };
    /// <summary>
    /// Types counted within one game: unfinished progress is lost when a game ends or starts.
    /// </summary>
    private static readonly int[] CONTINUOUS_TYPES = { 2, 4, 24, 34, 43 };

    public MissionController[] items;
    public GameObject buttonComplete;
    public MissionsLevelController levelController;

    private List<int> _missionsWin = new List<int>();
    private bool _isOpenPending;
    private bool _isOpenAnim;
    private bool _isSyncPending;

    void Awake()
    {
        PlayerInforConfig config = Singleton<GameMain>.Instance.config;
        if (config.playerPrefsKeyMissionsLevel == 0)
            config.playerPrefsKeyMissionsLevel = 1;

        SaveValues(GetCurrentMissions(), LoadValues());
    }

    void OnEnable()
    {
        _isSyncPending = true;
    }

    /// <summary>
    /// The entries are drawn here, once they are all awake.
    /// </summary>
    void Update()
    {
        if (_isSyncPending)
        {
            _isSyncPending = false;
            SetupItems();
        }
        if (_isOpenPending)
        {
            _isOpenPending = false;
            SetupItems();
            for (int i = 0; i < items.Length; i++)
            {
                items[i].IsMissionWinInTheGame = _missionsWin.Contains(items[i].Mission.missionID);
                items[i].StartCoroutine(items[i].AnimOpen(0.15f * i, _isOpenAnim));
            }
        }
    }

    static MissionData[] GetCurrentMissions()
    {
        int group = Singleton<GameMain>.Instance.config.playerPrefsKeyMissionsGroup;
        int[] row = GROUPS[group % GROUPS.Length];
        int factor = group / GROUPS.Length + 1;
        MissionData[] missions = new MissionData[3];
        for (int i = 0; i < missions.Length; i++)
        {
            missions[i] = new MissionData { missionID = group * 10 + i + 1, missionTypeID = row[i * 2], missionValue = row[i * 2 + 1] * factor };
        }
        return missions;
    }

    static Dictionary<int, int> LoadValues()
    {
        Dictionary<int, int> values = new Dictionary<int, int>();
        string saved = Singleton<GameMain>.Instance.config.playerPrefsKeyMissionsValues;
        if (!string.IsNullOrEmpty(saved))
        {
            foreach (string s in saved.Split('#'))
            {
                string[] idValue = s.Split(':');
                values[int.Parse(idValue[0])] = int.Parse(idValue[1]);
            }
        }
        return values;
    }

    /// <summary>
    /// Writes the values of the given missions only, so entries of older groups are dropped.
    /// </summary>
    static void SaveValues(MissionData[] missions, Dictionary<int, int> values)
    {
        string[] parts = new string[missions.Length];
        for (int i = 0; i < missions.Length; i++)
            parts[i] = missions[i].missionID + ":" + GetValue(values, missions[i]);
        Singleton<GameMain>.Instance.config.playerPrefsKeyMissionsValues = string.Join("#", parts);
    }

    static int GetValue(Dictionary<int, int> values, MissionData mission)
    {
        int value;
        values.TryGetValue(mission.missionID, out value);
        return value;
    }

    static void SetMission(MissionController item, MissionData mission)
    {
        item.Mission = mission;
        item.enabled = true;
    }

    /// <summary>
    /// The current mission of that type, or null when no current mission counts it.
    /// </summary>
    public MissionData GetMissionByTypeID(int missionTypeId)
    {
        return Array.Find(GetCurrentMissions(), m => m.missionTypeID == missionTypeId);
    }

    public bool IsMissionCompletedById(int missionTypeId)
    {
        MissionData mission = GetMissionByTypeID(missionTypeId);
        return mission != null && GetValue(LoadValues(), mission) >= mission.missionValue;
    }

    public void AddValueForMission(int missionTypeId, int value)
    {
        ChangeValue(missionTypeId, value, true);
    }

    public void UpdateValueForMission(int missionTypeId, int value)
    {
        ChangeValue(missionTypeId, value, false);
    }

    void ChangeValue(int missionTypeId, int value, bool isAdded)
    {
        MissionData[] missions = GetCurrentMissions();
        Dictionary<int, int> values = LoadValues();
        foreach (MissionData mission in missions)
        {
            int current = GetValue(values, mission);
            if (mission.missionTypeID == missionTypeId && current < mission.missionValue)
            {
                current = Math.Min(isAdded ? current + value : value, mission.missionValue);
                values[mission.missionID] = current;
                if (current >= mission.missionValue)
                {
                    _missionsWin.Add(mission.missionID);
                    GameObject notif = GameObject.Find("hud_mission_completed");
                    if (notif)
                        notif.GetComponent<MissionNotifController>().NotifMission(Localization.GetTextWithValues("ui.missionDescription" + mission.missionTypeID, mission.missionValue));
                }
            }
        }
        SaveValues(missions, values);
    }

    public bool AreAllCurrentMissionsCompleted()
    {
        Dictionary<int, int> values = LoadValues();
        return Array.TrueForAll(GetCurrentMissions(), m => GetValue(values, m) >= m.missionValue);
    }

    /// <summary>
    /// Missions completed during the game, by mission id.
    /// </summary>
    public List<int> GetMissionsWinInTheGame()
    {
        return _missionsWin;
    }

    public void SetMissionsWinInTheGame(List<int> missionsWin)
    {
        _missionsWin = new List<int>(missionsWin);
    }

    /// <summary>
    /// Opens the entries on the next frame; missions won in the game play their check animation.
    /// </summary>
    public void AnimOpenCompleted(bool anim)
    {
        _isOpenPending = true;
        _isOpenAnim = anim;
    }

    public void CheckContinousMissions()
    {
        // Also reached from an OnDisable while the app quits, after GameMain is gone.
        if (Singleton<GameMain>.Instance == null)
            return;

        MissionData[] missions = GetCurrentMissions();
        Dictionary<int, int> values = LoadValues();
        foreach (MissionData mission in missions)
        {
            if (Array.IndexOf(CONTINUOUS_TYPES, mission.missionTypeID) >= 0 && GetValue(values, mission) < mission.missionValue)
                values[mission.missionID] = 0;
        }
        SaveValues(missions, values);
    }

    /// <summary>
    /// When every current mission is completed: next group and level, level hats unlocked, the shop
    /// notified, and the list opened again on the new missions.
    /// </summary>
    public void ValidGroupMissions(bool anim)
    {
        if (!AreAllCurrentMissionsCompleted())
            return;

        PlayerInforConfig config = Singleton<GameMain>.Instance.config;
        config.playerPrefsKeyMissionsGroup++;
        config.playerPrefsKeyMissionsLevel++;
        SaveValues(GetCurrentMissions(), LoadValues());
        _missionsWin.Clear();

        int unlocked = config.playerPrefsKeyCustomizationsUnlocked.Count;
        ShopCustomizationController.Instance.CheckUnlockCustoByLevel();
        if (config.playerPrefsKeyCustomizationsUnlocked.Count > unlocked)
            EventManager.MenuNotif("ppKeyMenuShopNotif", true);
        if (config.playerPrefsKeyMissionsLevel == 5)
            EventManager.MenuNotif("ppKeyMenuUpgradesNotif", true);

        if (levelController)
            levelController.UpdateLevel();
        AnimOpenCompleted(anim);
    }

    public void ExternalUpdateMissions()
    {
        _missionsWin.Clear();
        Synchronize();
    }

    public void Synchronize()
    {
        SetupItems();
    }

    void SetupItems()
    {
        MissionData[] missions = GetCurrentMissions();
        SaveValues(missions, LoadValues());
        for (int i = 0; i < items.Length; i++)
        {
            items[i].Index = i;
            SetMission(items[i], missions[i]);
        }
        if (buttonComplete)
            buttonComplete.SetActive(AreAllCurrentMissionsCompleted());
    }
}
