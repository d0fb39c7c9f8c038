/// <summary>
/// One round of the config (ROUND_n), as GameController.GetRoundDatas parses it.
/// </summary>
public struct RoundData
{
    /// <summary>
    /// A default RoundData has every number at zero, every flag false and both arrays null, so
    /// lines and cols stay null until something assigns them.
    /// </summary>
    public int roundID;
    public int maxScore;
    public bool canRemoveSupport;
    public bool canGetFever;
    public bool canGetFury;
    public float percentBonusShield;
    public float percentBonusMagnet;
    public float percentItemGood;
    public int speedItemGood;
    public float delayItemGood;
    public float deltaDelayItemGood;
    public float percentItemBad;
    public int speedItemBad;
    public float delayItemBad;
    public float deltaDelayItemBad;
    public float percentItemDown;
    public int speedItemDown;
    public float delayItemDown;
    public float deltaDelayItemDown;
    public float percentItemCoin;
    public int speedItemCoin;
    public float delayItemCoin;
    public float deltaDelayItemCoin;
    public float percentItemDiamond;
    public int speedItemDiamond;
    public float delayItemDiamond;
    public float deltaDelayItemDiamond;
    public float percentItemGift;
    public float percentBonus;
    /// <summary>
    /// Arrays are reference types, so a copy of this struct shares lines and cols with the
    /// original: changing an element through one copy shows in the other.
    /// </summary>
    public int[] lines;
    public int[] cols;
}
