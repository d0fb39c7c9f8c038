/*
 * When the first instance wakes, it loads the GUI sprites from two Resources atlases into one
 * dictionary keyed by name. It also loads one background sprite set at a time on request. Each
 * LoadAtlas method first unloads the sprites of the previous background set and then replaces the
 * background dictionary, so only one set stays loaded. Other code reaches both dictionaries
 * through the static instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelperAtlas : MonoBehaviour
{
    #region Properties

    private Dictionary<string, Sprite> _sprites;
    public Dictionary<string, Sprite> AllSprites {
        get {
            return _sprites;
        }
    }
    private Dictionary<string, Sprite> _bg;
    /// <summary>
    /// Null until one of the LoadAtlas methods has run.
    /// </summary>
    public Dictionary<string,Sprite> AllBG {
        get {
            return _bg;
        }
    }
    #endregion
    #region Singleton
    /// <summary>
    /// Set only by the first instance to wake. Later instances never load sprites, so their
    /// AllSprites stays null.
    /// </summary>
    public static HelperAtlas instance;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            Sprite[] loadedSprites = Resources.LoadAll<Sprite>("atlas/gui atlas");
            _sprites = new Dictionary<string, Sprite>();

            foreach (Sprite sprite in loadedSprites)
            {
                // Dictionary.Add throws on a repeated name, so sprite names must be unique across
                // both GUI atlases.
                _sprites.Add(sprite.name, sprite);
            }
            loadedSprites = Resources.LoadAll<Sprite>("atlas/gui atlas2");

            foreach (Sprite sprite in loadedSprites)
            {
                _sprites.Add(sprite.name, sprite);
            }

        }
    }
    #endregion
    #region 背景图加载

    /// <summary>
    /// 普通模式
    /// </summary>
    public void LoadAtlas1()
    {
        UnloadAtlasAsset();
        Sprite[] loadedSprites = Resources.LoadAll<Sprite>("game/images/backgrounds/normalBG/iles_base");
        _bg = new Dictionary<string, Sprite>();
        foreach (Sprite sprite in loadedSprites)
        {
            _bg.Add(sprite.name, sprite);
        }

    }
    /// <summary>
    /// 古墓
    /// </summary>
    public void LoadAtlas2()
    {
        UnloadAtlasAsset();
        Sprite[] loadedSprites = Resources.LoadAll<Sprite>("game/images/backgrounds/graveyardBG/iles_cimetiere");
        _bg = new Dictionary<string, Sprite>();
        foreach (Sprite sprite in loadedSprites)
        {
            _bg.Add(sprite.name, sprite);
        }

    }
    /// <summary>
    /// 维京
    /// </summary>
    public void LoadAtlas3()
    {
        UnloadAtlasAsset();
        Sprite[] loadedSprites = Resources.LoadAll<Sprite>("game/images/backgrounds/vikingBG/iles_viking");
        _bg = new Dictionary<string, Sprite>();
        foreach (Sprite sprite in loadedSprites)
        {
            _bg.Add(sprite.name, sprite);
        }

    }
    /// <summary>
    /// 糖果
    /// </summary>
    public void LoadAtlas4()
    {
        UnloadAtlasAsset();
        Sprite[] loadedSprites = Resources.LoadAll<Sprite>("game/images/backgrounds/candyBG/iles_candy");
        _bg = new Dictionary<string, Sprite>();
        foreach (Sprite sprite in loadedSprites)
        {
            _bg.Add(sprite.name, sprite);
        }
    }

    /// <summary>
    /// Unloads each sprite of the current background set. The caller replaces the dictionary itself
    /// right after.
    /// </summary>
    private void UnloadAtlasAsset()
    {
        if (_bg != null)
        {
            foreach (Sprite sprite in _bg.Values)
            {
                Resources.UnloadAsset(sprite);
            }
        }

    }
    #endregion

}
