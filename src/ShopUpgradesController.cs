using System.Collections.Generic;

/// <summary>
/// The upgrades page's data: the six upgrades a new player owns, unlocked at level 0.
/// </summary>
public static class ShopUpgradesController
{
    public static List<SkillData> GetDefaultUpgradesValues()
    {
        List<SkillData> upgrades = new List<SkillData>();
        for (int id = 1; id <= 6; id++)
            upgrades.Add(new SkillData { skillID = id, IsUnLock = true, level = 0 });
        return upgrades;
    }
}
