using System.Collections.Generic;

/// <summary>
/// Values of the upgrades by id and level (the SkillData kept in config.playerPrefsKeyUpgradesValues):
/// 1 fever seconds, 2 fury seconds, 3 coins per diamond, 4 seconds a support stays hidden,
/// 5 magnet seconds, 6 seconds before coins turn into double coins.
/// </summary>
public static class UpgradeItemController
{
    private static readonly int[][] VALUES =
    {
        new[] { 6, 8, 10, 12, 15 },
        new[] { 6, 8, 10, 12, 15 },
        new[] { 5, 10, 15, 20, 25 },
        new[] { 5, 4, 3, 2, 1 },
        new[] { 6, 8, 10, 12, 15 },
        new[] { 60, 50, 40, 30, 20 },
    };

    /// <summary>
    /// Null for an unknown or locked upgrade.
    /// </summary>
    public static int? GetValueById(int id)
    {
        List<SkillData> upgrades = Singleton<GameMain>.Instance.config.playerPrefsKeyUpgradesValues;
        SkillData skill = upgrades == null ? null : upgrades.Find(s => s.skillID == id);
        if (skill == null || !skill.IsUnLock)
            return null;
        return VALUES[id - 1][skill.level];
    }
}
