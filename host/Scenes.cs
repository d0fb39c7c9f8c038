/*
 * Builds the game's scenes in code rather than from saved scene files. Register builds the prefabs
 * first and then hands EngineHost a builder for scene index 0 and one for index 1. Scene0 wires
 * the start screen: a transparent canvas that carries GameMain and its hidden intro pieces, a
 * camera, and a StartVideo whose loader fields point at objects made here. The small helpers chain
 * together: Obj makes a GameObject and its components, Ui adds a RectTransform, and Txt, Img and
 * Btn build on Ui. The other helpers attach animators, colliders, rigid bodies, GAF clips and
 * name-only sprites.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GAF.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Used as the gravityScale of every body made by Body, so those bodies fall 1000 times faster
    /// than plain project gravity.
    /// </summary>
    public const float Gravity = 1000f;

    public static void Register()
    {
        BuildPrefabs();
        EngineHost.RegisterScene(0, Scene0);
        EngineHost.RegisterScene(1, Scene1);
    }

    static void Scene0()
    {
        // The transition canvas starts fully transparent (alpha 0) and parents the health notice,
        // GameMain and the SDKManager object.
        GameObject health = Ui("CanvasTransition", null, typeof(CanvasGroup));
        health.GetComponent<CanvasGroup>().alpha = 0;
        Txt("health_txt", health.transform, "Play in moderation: gaming too long harms your health.");
        GameMain main = health.AddComponent<GameMain>();
        main.intro = Ui("intro", health.transform, typeof(Image));
        main.loadBird = Ui("loadBird", health.transform, typeof(Image));
        // GameMain receives intro and loadBird already inactive, so they stay hidden until
        // something turns them on.
        main.intro.SetActive(false);
        main.loadBird.SetActive(false);
        Obj("SDKManager", health.transform, typeof(SDKManager));
        GameObject camera = Obj("camera_start", null, typeof(Camera));
        StartVideo video = Obj("StartVideo", null, typeof(StartVideo)).GetComponent<StartVideo>();
        video.canvasTransition = Ui("canvas_start_transition", null, typeof(Image));
        // This loader gets only a RectTransform and no Image; the percent text and the loader
        // image below become its children.
        video.canvasLoader = Ui("canvas_start_loader", null);
        video.percentText = Txt("start_percent", video.canvasLoader.transform, "");
        video.loaderImage = Img("start_loader", video.canvasLoader.transform);
        video.cameraScene = camera;
        video.eventSystem = Obj("EventSystem", null);
    }

    static GameObject Obj(string name, Transform parent, params Type[] comps)
    {
        // RectTransform is passed to the constructor, and the loop below skips it, so it is
        // requested only once whatever its position in comps.
        GameObject go = comps.Contains(typeof(RectTransform)) ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent != null)
        {
            // SetParent keeps the default world-position behaviour; callers that need a place use
            // At afterwards.
            go.transform.SetParent(parent);
        }
        foreach (Type t in comps.Where(t => t != typeof(RectTransform)))
        {
            go.AddComponent(t);
        }
        return go;
    }

    static GameObject Ui(string name, Transform parent, params Type[] comps)
    {
        // Prepends RectTransform: Ui("x", p, typeof(Image)) calls Obj with [RectTransform, Image].
        return Obj(name, parent, new[] { typeof(RectTransform) }.Concat(comps).ToArray());
    }

    static GameObject At(GameObject go, float x, float y, float z = 0)
    {
        go.transform.position = new Vector3(x, y, z);
        return go;
    }

    static GameObject Off(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    static Text Txt(string name, Transform parent, string text = "")
    {
        Text t = Ui(name, parent, typeof(Text)).GetComponent<Text>();
        t.text = text;
        return t;
    }

    static Image Img(string name, Transform parent, string sprite = null)
    {
        Image i = Ui(name, parent, typeof(Image)).GetComponent<Image>();
        // The sprite name falls back to the object name, so Img("start_loader", ...) gets a sprite
        // named "start_loader".
        i.sprite = Spr(sprite ?? name);
        return i;
    }

    static Button Btn(string name, Transform parent, UnityAction onClick, string label = null, string sprite = null)
    {
        GameObject go = Ui(name, parent, typeof(Image), typeof(Button));
        go.GetComponent<Image>().sprite = Spr(sprite ?? name);
        if (label != null)
        {
            // The label is a child Text named after the button, for example "play" gets
            // "play_txt".
            Txt(name + "_txt", go.transform, label);
        }
        if (onClick != null)
        {
            go.GetComponent<Button>().onClick.AddListener(onClick);
        }
        return go.GetComponent<Button>();
    }

    static Sprite Spr(string name)
    {
        // Makes a sprite that carries only the given name; no texture or asset is loaded here.
        Sprite s = new Sprite();
        s.name = name;
        return s;
    }

    static T Asset<T>(string name) where T : UnityEngine.Object
    {
        // Loads from the "host/" folder under Resources, so Snd("jump") loads "host/sounds/jump".
        return Resources.Load<T>("host/" + name);
    }

    static AudioClip Snd(string name)
    {
        return Asset<AudioClip>("sounds/" + name);
    }

    static HelperTexts Texts(GameObject go, params Text[] texts)
    {
        // An existing HelperTexts is reused, and its texts array is replaced, not appended to.
        HelperTexts h = go.GetComponent<HelperTexts>() ?? go.AddComponent<HelperTexts>();
        h.texts = texts;
        return h;
    }

    static Animator Anim(GameObject go, string firstFrameEvent, params string[] triggers)
    {
        Animator a = go.GetComponent<Animator>() ?? go.AddComponent<Animator>();
        // Unscaled time keeps these animations running while Time.timeScale is 0, as during a
        // pause.
        a.updateMode = AnimatorUpdateMode.UnscaledTime;
        foreach (string trigger in triggers)
        {
            bool close = trigger.Contains("Close");
            // The state is the object name plus the trigger, for example "popup_shop" with "Open"
            // gives "popup_shop_Open". The one exception is PopupNotEnoughCoinsClose, which maps
            // to a fixed state name.
            string state = trigger == "PopupNotEnoughCoinsClose" ? "popup_panel_notEnoughCoins_close" : go.name + "_" + trigger;
            if (firstFrameEvent == null)
            {
                EngineHost.AddAnimatorClip(a, trigger, state, 0.5f);
            }
            else
            {
                // Each clip lasts 0.5 s. The event fires at 0.5 s, the clip's end, for triggers
                // containing "Close", and at 0 s for all others.
                EngineHost.AddAnimatorClip(a, trigger, state, 0.5f, (close ? 0.5f : 0f, firstFrameEvent));
            }
        }
        return a;
    }

    static BoxCollider2D Box(GameObject go, float w, float h, bool trigger = false)
    {
        BoxCollider2D b = go.AddComponent<BoxCollider2D>();
        b.size = new Vector2(w, h);
        b.isTrigger = trigger;
        return b;
    }

    static Rigidbody2D Body(GameObject go)
    {
        Rigidbody2D r = go.AddComponent<Rigidbody2D>();
        r.gravityScale = Gravity;
        // Rotation is frozen, so collisions can move the body but never spin it.
        r.constraints = RigidbodyConstraints2D.FreezeRotation;
        return r;
    }

    static GAFMovieClip GafChild(string name, Transform parent, uint frames, params (string name, uint start, uint end, bool loop)[] sequences)
    {
        GAFMovieClip clip = Obj(name, parent).AddComponent<GAFMovieClip>();
        clip.setTimeline(frames, sequences);
        return clip;
    }

    static (string, uint, uint, bool)[] Numbered(string prefix, int count, uint length, uint last = 0)
    {
        // Makes count non-looping sequences of length frames each, 1-based and inclusive. A
        // non-zero last replaces the end of the final one, so Numbered("idle", 3, 10, 25) gives
        // idle1 1–10, idle2 11–20 and idle3 21–25 instead of 21–30.
        return Enumerable.Range(1, count).Select(i => (prefix + i, (uint)((i - 1) * length + 1), i == count && last > 0 ? last : (uint)(i * length), false)).ToArray();
    }
}
