/*
 * Drives the game from lines of text. Main reads the optional --data and --seed options, registers
 * the scenes, loads scene 0 and advances one step, then passes each standard-input line to Execute
 * until the engine has quit, input ends or Execute returns false. Execute turns a command into
 * input on the live objects (button clicks, control presses, scroll drags, key presses, pause and
 * resume), advances the engine after most input, and writes visible texts or error lines to the
 * writer it is given.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        // The i + 1 bound skips an option in last place that has no value after it; ++i in each
        // branch steps past the value it consumed.
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--data")
            {
                // The directory is created before the path is made absolute, so a folder that does
                // not exist yet works, and an existing one is left as it is.
                Directory.CreateDirectory(args[i + 1]);
                EngineHost.DataPath = Path.GetFullPath(args[++i]);
            }
            else if (args[i] == "--seed")
            {
                // Invariant culture keeps the parse the same on every machine locale; a
                // non-numeric seed makes int.Parse throw before any scene loads.
                EngineHost.Seed(int.Parse(args[++i], CultureInfo.InvariantCulture));
            }
        }
        Scenes.Register();
        EngineHost.LoadScene(0);
        EngineHost.Step();
        string line;
        while (!EngineHost.HasQuit && (line = Console.ReadLine()) != null)
        {
            if (!Execute(line, Console.Out))
            {
                break;
            }
        }
        // Skipped when a command already quit, so Quit is not called twice from here.
        if (!EngineHost.HasQuit)
        {
            EngineHost.Quit();
        }
        return 0;
    }

    public static bool Execute(string line, TextWriter output)
    {
        // Splits into at most two pieces, the command word and everything after it: "click
        // shop_item_coins 2" gives "click" and "shop_item_coins 2". A blank line gives no pieces
        // and is treated as a no-op that keeps the session going.
        string[] parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
        {
            return true;
        }
        string arg = parts.Length > 1 ? parts[1].Trim() : null;
        int index = 0;
        // A trailing integer after a space becomes index and is cut off: "shop_item_coins 2" gives
        // the name shop_item_coins and index 2. A single word is never split, so "wait 1.5" keeps
        // its whole argument, and index stays 0 when the last word is not an integer.
        if (arg != null && arg.Contains(' ') && int.TryParse(arg.Substring(arg.LastIndexOf(' ') + 1), out index))
        {
            arg = arg.Substring(0, arg.LastIndexOf(' '));
        }
        switch (parts[0])
        {
            case "wait":
                // wait needs its number; float.Parse rejects a missing argument.
                EngineHost.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                break;
            case "click":
                // Among the matching active objects only those with a Button count, and index
                // picks among them in AllObjects order. An index past the end, or a negative one,
                // yields null; that is reported and the session continues.
                Button button = Active(arg).Select(g => g.GetComponent<Button>()).Where(b => b != null).ElementAtOrDefault(index);
                if (button == null)
                {
                    output.WriteLine("error: no active button " + arg);
                    return true;
                }
                button.onClick.Invoke();
                EngineHost.Step();
                break;
            case "down":
            case "up":
                Controls controls = Active(arg).Select(g => g.GetComponent<Controls>()).Where(c => c != null).ElementAtOrDefault(index);
                if (controls == null)
                {
                    output.WriteLine("error: no active control " + arg);
                    return true;
                }
                // down sends enter then press and up sends release then exit, the order a pointer
                // goes through when it enters, presses, releases and leaves.
                if (parts[0] == "down")
                {
                    controls.OnMouseEnterAction();
                    controls.OnMouseDownAction();
                }
                else
                {
                    controls.OnMouseUpAction();
                    controls.OnMouseExitAction();
                }
                EngineHost.Step();
                break;
            case "drag":
                // Only the first matching scroll is used. Here index does not select a match: it
                // is the horizontal shift applied to the content, so "drag shop_panel_shopScroll
                // -800" moves it 800 units left.
                ScrollRectSnap snap = Active(arg).Select(g => g.GetComponent<ScrollRectSnap>()).FirstOrDefault(s => s != null);
                if (snap == null)
                {
                    output.WriteLine("error: no active scroll " + arg);
                    return true;
                }
                snap.StartDrag();
                snap.panel.anchoredPosition += new Vector2(index, 0);
                // Stepping between StartDrag and EndDrag lets one update run with the content
                // already moved and the drag still in progress.
                EngineHost.Step();
                snap.EndDrag();
                EngineHost.Step();
                break;
            case "key":
                // Enum.Parse<KeyCode> is case-sensitive and throws on a name that is not a KeyCode
                // member.
                EngineHost.PressKey(Enum.Parse<KeyCode>(arg));
                EngineHost.Step();
                break;
            case "pause":
                EngineHost.ApplicationPause(true);
                break;
            case "resume":
                EngineHost.ApplicationPause(false);
                break;
            case "show":
                // Collects every active object into a list first, then checks each for a Text.
                foreach (GameObject g in EngineHost.AllObjects().Where(g => g.activeInHierarchy).ToList())
                {
                    Text text = g.GetComponent<Text>();
                    string path = PathOf(g.transform);
                    // GetComponentsInParent includes the object itself, so any CanvasGroup at
                    // alpha 0 on it or an ancestor hides the text. Wrapping both sides in slashes
                    // makes arg match whole path segments: "shop_panel" matches
                    // canvas_ui_menu/shop_panel/shop_txt_title, but "shop" does not.
                    if (text != null && g.GetComponentsInParent<CanvasGroup>().All(c => c.alpha > 0) && (arg == null || ("/" + path + "/").Contains("/" + arg + "/")))
                    {
                        output.WriteLine(path + ": " + text.text);
                    }
                }
                break;
            case "quit":
                EngineHost.Quit();
                // Returning false ends the read loop in Main.
                return false;
            default:
                output.WriteLine("error: unknown command " + parts[0]);
                break;
        }
        return !EngineHost.HasQuit;
    }

    static System.Collections.Generic.IEnumerable<GameObject> Active(string name)
    {
        // The leading slash lets a root object match its bare name, and the "/" + name suffix
        // forces whole segments: "btn_play" does not match home_btn_play, but
        // "home_panel/home_btn_play" does. A null name matches nothing, so an argument-less click
        // reports an error.
        return EngineHost.AllObjects().Where(g => g.activeInHierarchy && name != null && ("/" + PathOf(g.transform)).EndsWith("/" + name)).ToList();
    }

    public static string PathOf(Transform t)
    {
        // Joins names from the root down, such as canvas_ui_menu/home_panel/home_btn_play; these
        // are the paths that show prints and that Active matches against.
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }
}
