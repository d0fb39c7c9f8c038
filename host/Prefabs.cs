/*
 * Builds the named template objects that scene setup reads back later: the dead and collectible
 * item templates, the shield and magnet bonus effects, the score animation, one sprite per hat,
 * the shop item cells, the tutorial and navigation pieces, twenty-one numbered clip holders and
 * four weather effects. Every template goes through Prefab, which stores it in the shared Prefabs
 * dictionary under its name. BuildPrefabs empties that dictionary first, so a rebuild replaces
 * every entry. Scene1 reads templates back by these exact names, so renaming one here breaks those
 * lookups. The four weather templates are also handed to EngineHost.RegisterPrefab under path
 * strings.
 */
using System.Collections.Generic;
using System.Linq;
using GAF.Core;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Prefab writes here with the indexer, so building a second template under an existing name
    /// replaces the first one instead of failing.
    /// </summary>
    public static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();

    /// <summary>
    /// Gets a fresh object from EngineHost.NewPrefab, adds each requested component type in the
    /// order given, and records the object under name. With no types the object carries only what
    /// NewPrefab gives it, as with the gaf holders.
    /// </summary>
    static GameObject Prefab(string name, params System.Type[] comps)
    {
        GameObject go = EngineHost.NewPrefab(name);
        foreach (System.Type t in comps)
        {
            go.AddComponent(t);
        }
        Prefabs[name] = go;
        return go;
    }

    static void BuildPrefabs()
    {
        // Clearing first means a template from an earlier call cannot survive under a name that
        // this build no longer creates.
        Prefabs.Clear();
        // The single dead template is shared: all eleven items and both bonus effects get this
        // same object as prefabDead.
        GameObject dead = Prefab("dead", typeof(DeadController), typeof(SpriteRenderer));
        Body(dead);
        // Coins and bonuses take false and get the 150 by 150 box, pandas take true and get the
        // wider box; the last argument is the clip length that ItemPrefab cuts into four
        // sequences.
        ItemPrefab("item_coin", dead, false, 30);
        ItemPrefab("item_coinX2", dead, false, 30);
        ItemPrefab("item_coin2", dead, false, 30);
        ItemPrefab("item_panda", dead, true, 60);
        ItemPrefab("item_pandaDown", dead, true, 60);
        ItemPrefab("item_pandaBad", dead, true, 60);
        ItemPrefab("item_pandaFurry", dead, true, 60);
        ItemPrefab("item_bonusShield", dead, false, 60);
        ItemPrefab("item_bonusMagnet", dead, false, 60);
        ItemPrefab("item_bonusFever", dead, false, 60);
        ItemPrefab("item_bonusFurry", dead, false, 60);

        GameObject shield = Prefab("bonus_shield", typeof(BonusShieldController));
        shield.GetComponent<BonusShieldController>().prefabDead = dead;
        shield.GetComponent<BonusShieldController>().shieldOffSound = Snd("shieldOff");
        // 60 frames cut back to back into a one-shot collect (1-20), a looping idle (21-40) and a
        // one-shot broken (41-60); the magnet below has no collect and uses 70 frames.
        GafChild("clip", shield.transform, 60, ("collect", 1, 20, false), ("idle", 21, 40, true), ("broken", 41, 60, false));
        GameObject magnet = Prefab("bonus_magnet", typeof(BonusMagnetController));
        magnet.GetComponent<BonusMagnetController>().prefabDead = dead;
        magnet.GetComponent<BonusMagnetController>().magnetOffSound = Snd("magnetOff");
        GafChild("clip", magnet.transform, 70, ("idle", 1, 40, true), ("broken", 41, 70, false));

        GameObject score = Prefab("score_anim", typeof(ScoreAnimController));
        score.GetComponent<ScoreAnimController>().comboSound = Snd("combo");
        GafChild("points", score.transform, 440, Numbered("idle", 11, 40, 440));
        GafChild("combo", score.transform, 560, Numbered("idle", 14, 40));

        // One sprite template per hat id, from hat_0 up to the largest customization id; Scene1
        // gathers them in the same order for the character's skin list.
        for (int i = 0; i < HatCount(); i++)
        {
            Prefab("hat_" + i, typeof(SpriteRenderer));
        }

        // Shop cell for coin packs; each visual field of the controller is a child image or text,
        // and the cell's own button is wired to that controller's ItemClicked.
        GameObject coinsItem = Prefab("shop_item_coins", typeof(RectTransform), typeof(Image), typeof(Button), typeof(CoinsItemController));
        CoinsItemController ci = coinsItem.GetComponent<CoinsItemController>();
        ci.icon = Img("shop_item_icon", coinsItem.transform);
        ci.priceValue = Txt("shop_item_price", coinsItem.transform);
        ci.coinsValue = Txt("shop_item_value", coinsItem.transform);
        ci.priceTag = Img("shop_item_tag", coinsItem.transform);
        ci.priceTagValue = Txt("shop_item_tag_txt", coinsItem.transform);
        ci.bestOffer = Img("shop_item_best", coinsItem.transform);
        // The best-offer label is a child of the best-offer image, not of the cell.
        ci.bestOfferLabel = Txt("shop_item_best_txt", ci.bestOffer.transform);
        coinsItem.GetComponent<Button>().onClick.AddListener(ci.ItemClicked);

        GameObject freeItem = Prefab("shop_item_freeCoins", typeof(RectTransform), typeof(Image), typeof(Button), typeof(Animator), typeof(FreeCoinsItemController));
        FreeCoinsItemController fi = freeItem.GetComponent<FreeCoinsItemController>();
        fi.icon = Img("shop_item_icon", freeItem.transform);
        fi.coinsValue = Txt("shop_item_value", freeItem.transform);
        fi.actionValue = Txt("shop_item_action", freeItem.transform);
        freeItem.GetComponent<Animator>().enabled = false;
        freeItem.GetComponent<Button>().onClick.AddListener(fi.ItemClicked);

        GameObject custoItem = Prefab("shop_item_customization", typeof(RectTransform), typeof(Image), typeof(Button), typeof(CustomizationItemController));
        // The three names given to Anim belong to this cell; the component Anim returns is
        // disabled here, like the free-coins cell's Animator above.
        Anim(custoItem, "SetUnlocked", "CustomizationUnlocked", "CustomizationUnlockedDelay").enabled = false;
        CustomizationItemController cu = custoItem.GetComponent<CustomizationItemController>();
        cu.icon = Img("shop_item_icon", custoItem.transform);
        cu.lockIcon = Img("shop_item_lock", custoItem.transform).gameObject;
        cu.selectedFrame = Img("shop_item_selected", custoItem.transform).gameObject;
        cu.priceText = Txt("shop_item_price", custoItem.transform);
        custoItem.GetComponent<Button>().onClick.AddListener(cu.ItemClicked);

        GameObject tuto = Prefab("tuto_component", typeof(RectTransform));
        Img("tuto_image", tuto.transform);
        Txt("tuto_text", tuto.transform);
        Prefab("nav", typeof(RectTransform), typeof(Image)).GetComponent<Image>().sprite = Spr("nav-default");

        Prefab("gaf_container", typeof(RectTransform));
        // Twenty-one bare holders, gaf1 to gaf21, each with a 10-frame clip that has one looping
        // idle sequence; Scene1 assigns them to the resource manager's gaf1 to gaf21 fields in
        // this order.
        for (int i = 1; i <= 21; i++)
        {
            GafChild("clip", Prefab("gaf" + i).transform, 10, ("idle", 1, 10, true));
        }

        GameObject rain = Prefab("rain_env", typeof(GUITexture), typeof(RainController));
        Obj("Rain", rain.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>().emissionRate = 100;
        Obj("Cloud", rain.transform, typeof(ParticleSystem));
        // The thunder object is a child of the rain template and is also stored as the rain
        // controller's _thunderPrefab, so the rain template carries its own thunder reference.
        GameObject thunder = Off(Obj("thunder", rain.transform, typeof(GUITexture), typeof(ThunderAnimController)));
        thunder.GetComponent<ThunderAnimController>().thunder1 = Snd("thunder1");
        thunder.GetComponent<ThunderAnimController>().thunder2 = Snd("thunder2");
        GafChild("eclair", thunder.transform, 60, ("eclair1", 1, 30, false), ("eclair2", 31, 60, false));
        rain.GetComponent<RainController>()._thunderPrefab = thunder;
        EngineHost.RegisterPrefab("game/environnement/Rain/rain_env", rain);

        GameObject snow = Prefab("snow_env", typeof(GUITexture), typeof(SnowController));
        Obj("Snow", snow.transform, typeof(EllipsoidParticleEmitter), typeof(ParticleRenderer), typeof(ParticleAnimator));
        Obj("Cloud", snow.transform, typeof(ParticleSystem));
        Obj("WhiteFilter", snow.transform, typeof(GUITexture));
        EngineHost.RegisterPrefab("game/environnement/Snow/snow_env", snow);

        GameObject candy = Prefab("candy_env", typeof(GUITexture), typeof(CandyController));
        Obj("Candy", candy.transform, typeof(EllipsoidParticleEmitter), typeof(ParticleRenderer));
        Obj("Cloud", candy.transform, typeof(ParticleSystem));
        EngineHost.RegisterPrefab("game/environnement/Candy/candy_env", candy);
        // Color.clear has zero alpha, so all three precipitation templates start with a fully
        // transparent GUITexture tint.
        foreach (GameObject weather in new[] { rain, snow, candy })
        {
            weather.GetComponent<GUITexture>().color = Color.clear;
        }

        EngineHost.RegisterPrefab("game/environnement/Firefly/firefly_env", Prefab("firefly_env", typeof(ParticleRenderer), typeof(FireflyController)));
    }

    /// <summary>
    /// Builds one collectible: a box sized by the panda flag, the shared dead template, an
    /// item_tuto sprite child, and a clip whose ranges come from frames.
    /// </summary>
    static void ItemPrefab(string name, GameObject dead, bool panda, uint frames)
    {
        GameObject item = Prefab(name, typeof(ItemController));
        Box(item, panda ? 284.0729f : 150f, panda ? 152.4341f : 150f, true);
        ItemController ic = item.GetComponent<ItemController>();
        ic.prefabDead = dead;
        ic.itemTuto = Off(Obj("item_tuto", item.transform, typeof(SpriteRenderer)));
        // Ranges use unsigned integer division. For 60 frames: idle 1-10, collect 11-30, impact
        // 31-45, broken 46-60. For 30 frames: collect 11-15, impact 16-22 (90 / 4 rounds down to
        // 22), broken 23-30.
        GafChild("clip", item.transform, frames, ("idle", 1, 10, true), ("collect", 11, frames / 2, false), ("impact", frames / 2 + 1, frames * 3 / 4, false), ("broken", frames * 3 / 4 + 1, frames, false));
    }

    /// <summary>
    /// Sized by the largest customization id, not by the number of entries, so ids need not be
    /// contiguous: ids 0, 1 and 4 give 5 hat templates. Enumerable.Max throws on an empty
    /// customization list.
    /// </summary>
    static int HatCount()
    {
        return Constants.customizations.Max(c => c.id) + 1;
    }
}
