/// <summary>
/// The game's fixed tables: game modes, hats, coin packs, free-coin offers and languages.
/// </summary>
public static class Constants
{
    public static readonly bool isVertical = false;

    public static readonly string[] enableLanguages = { "English" };

    public static readonly GameModeData[] gameModes = { new GameModeData { modeID = 1, modeName = "classic" } };

    /// <summary>
    /// Built once by CreateCustomizations when the class is first used.
    /// </summary>
    public static readonly CustomizationData[] customizations = CreateCustomizations();

    /// <summary>
    /// value is text: a coin amount for the coin packs, or "x2" for the doubler, whose store ids
    /// differ from its name.
    /// </summary>
    public static readonly PurchaseData[] purchases =
    {
        new PurchaseData { id = 1, name = "coins1", androidId = "coins1", iosId = "coins1", price = 6, value = "600" },
        new PurchaseData { id = 2, name = "coins2", androidId = "coins2", iosId = "coins2", price = 12, value = "1300", offer = 10 },
        new PurchaseData { id = 3, name = "coins3", androidId = "coins3", iosId = "coins3", price = 30, value = "3500", offer = 20, isBestOffer = true },
        new PurchaseData { id = 4, name = "coins4", androidId = "coins4", iosId = "coins4", price = 68, value = "8500", offer = 30 },
        new PurchaseData { id = 5, name = "coins5", androidId = "coins5", iosId = "coins5", price = 128, value = "18000", offer = 40, isBestBuy = true },
        new PurchaseData { id = 6, name = "doubler", androidId = "coinsdoubler", iosId = "coinsdoubler", price = 10, value = "x2" },
    };

    public static readonly FreeCoinsData[] freeCoins =
    {
        new FreeCoinsData { id = 1, name = "facebook", coins = 100 },
        new FreeCoinsData { id = 2, name = "twitter", coins = 100 },
        new FreeCoinsData { id = 3, name = "youtube", coins = 100 },
        new FreeCoinsData { id = 4, name = "share", coins = 50 },
        new FreeCoinsData { id = 5, name = "rate", coins = 200 },
        new FreeCoinsData { id = 6, name = "video", coins = 0 },
    };

    // Hat ids index CharacterSkinController.prefabSkin (0..35). 0 is owned from the start, 29/30 come
    // with the MagicHat/SuperPanda packages, 31..35 unlock with the missions level, the rest cost coins.
    static CustomizationData[] CreateCustomizations()
    {
        // There are 36 hats, and each id equals its array index, 0..35.
        CustomizationData[] hats = new CustomizationData[36];
        for (int i = 0; i < hats.Length; i++)
        {
            // The coin price grows by 50 per id, so hat 0 costs 0 and hat 28 costs 1400.
            UnlockData unlock = new UnlockData { type = UnlockCustoType.coin, value = i * 50 };
            if (i == 29 || i == 30)
                unlock = new UnlockData { type = UnlockCustoType.pack };
            else if (i > 30)
                unlock = new UnlockData { type = UnlockCustoType.level, value = new[] { 10, 8, 6, 3, 2 }[i - 31] };
            // Asset and catalog names come from the id, so hat 7 uses "custo-preview-7",
            // "custo-icon-7" and "hat7".
            hats[i] = new CustomizationData { id = i, preview = "custo-preview-" + i, icon = "custo-icon-" + i, playfabID = "hat" + i, unlockData = unlock };
        }
        return hats;
    }
}

public class GameModeData
{
    public int modeID;
    public string modeName;
}

public class CustomizationData
{
    public int id;
    public string preview;
    public string icon;
    public string playfabID;
    public UnlockData unlockData;
}

public class UnlockData
{
    public UnlockCustoType type;
    /// <summary>
    /// This holds the coin price for coin hats and the required level for level hats. It stays 0
    /// for pack hats.
    /// </summary>
    public int value;
}

// Structs: the shop items read their data in OnEnable, before InitWithDatas has given it.
public struct PurchaseData
{
    public int id;
    public string name;
    public string androidId;
    public string iosId;
    public float price;
    public string value;
    public int offer;
    public bool isBestOffer;
    public bool isBestBuy;
}

public struct FreeCoinsData
{
    public int id;
    public string name;
    public int coins;
}
