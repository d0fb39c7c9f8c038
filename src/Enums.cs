/// <summary>
/// Shared enums for buttons, currencies, item and death kinds, package ids, payment results, hat
/// unlock rules and coin-change reasons. UnlockCustoType picks how CreateCustomizations prices each
/// hat, and UpdateCoinType is forwarded unchanged by EventManager.UpdateCoin.
/// </summary>
public enum ButtonType { None = 0, LJGM = 1, LJHD = 2, LJLQ = 3 }

public enum Currency { Coin, RMB }

public enum DeadType { Coins, Coins2, Shield, Magnet, Fever, Furry, Panda, PandaDown, PandaBad, PandaFurry }

public enum ItemDirection { Horizontal, Vertical }

public enum ItemType { Panda, PandaBad, PandaDown, PandaFurry, Coin, Coin2, CoinX2, BonusShield, BonusMagnet, BonusFever, BonusFurry }

public enum OperateType { CM = 1, CU = 2, CT = 3 }

// Values are the package ids of Json/PackageData; None is the unset value, NoPackage means "open nothing".
public enum PackageType { NoPackage = -1, None = 0, NewPlayer = 10000, Confirm = 10001, MagicHat = 10002, SuperPanda = 10005, OnSale = 10007 }

public enum PackItemType { Item, Hat }

public enum PayResult { Success, Failed, Cancel }

public enum UnlockCustoType { coin, level, pack }

public enum UpdateCoinType { game, video, offerwall, customization, skipRound }
