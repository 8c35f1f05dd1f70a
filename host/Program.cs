/*
 * Drives the game from standard input. Environment settings are applied first, then Boot loads
 * scene 0 and steps frames until scene 1 is running, and each later input line goes through
 * Execute. Execute takes a text snapshot from Show and hands the words to Run. It then reports the
 * command's reply plus the lines that vanished (-) or appeared (+) in a second snapshot. Touches,
 * clicks and waits each advance the engine by at least one frame, so a command's effects appear in
 * the second snapshot, which is built from the object names Scenes gives.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The console host: does the engine's part of starting the game (scene 0, then frames at 30 a
/// second) and turns typed commands into touches, keys, UI clicks and waits.
/// </summary>
public static class Host
{
    /// <summary>
    /// Screen size in pixels. Swipes start at its centre, and Show multiplies the camera's
    /// orthographic half height by Width/Height (800/600) to get the half width of the view.
    /// </summary>
    const int Width = 800, Height = 600;

    public static void Main(string[] args)
    {
        // Both variables are optional: an unset or empty value keeps the engine default, and
        // GAME_SEED must be an integer string for int.Parse.
        var dataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
        // Set before Boot, so the directory Boot creates uses this path.
        if (!string.IsNullOrEmpty(dataPath)) Application.persistentDataPath = dataPath;
        var seed = Environment.GetEnvironmentVariable("GAME_SEED");
        if (!string.IsNullOrEmpty(seed)) UnityEngine.Random.InitState(int.Parse(seed));
        Console.WriteLine(Boot());
        string line;
        // Reads until end of input. A quit line is executed first, pausing the application, and
        // only then ends the loop.
        while ((line = Console.ReadLine()) != null)
        {
            var output = Execute(line);
            // A command with no reply that changes nothing on screen prints nothing.
            if (output.Length > 0) Console.WriteLine(output);
            if (line.Trim() == "quit") break;
        }
    }

    /// <summary>Loads scene 0 and runs frames until the game scene has started.</summary>
    public static string Boot()
    {
        // Makes sure the save folder exists before any scene code reads or writes it.
        Directory.CreateDirectory(Application.persistentDataPath);
        Screen.width = Width;
        Screen.height = Height;
        Time.timeScale = 1f;
        // Scene 1's builder must be registered before loading starts, since the loop below waits
        // for scene 1 to become the loaded scene.
        Engine.RegisterScene(0, Scenes.BuildLoader);
        Engine.RegisterScene(1, Scenes.BuildGame);
        Engine.LoadScene(0);
        // The loader's screen is captured right after loading, before any frame has animated it.
        var loader = "scene 0 loaded\n" + Show() + "\n";
        // At most 900 frames (30 seconds at 30 frames a second) are spent waiting for scene 1. If
        // it never loads, the result still names whichever scene is loaded.
        for (int i = 0; i < 30 * 30 && Engine.LoadedScene != 1; i++) Engine.Step();
        // One more frame after the switch lets the new scene's objects run before the snapshot is
        // taken.
        Engine.Step();
        return loader + "scene " + Engine.LoadedScene + " loaded\n" + Show();
    }

    /// <summary>Runs one command and returns what changed on the screen (or what `show` shows).</summary>
    public static string Execute(string line)
    {
        // A null separator array splits on any whitespace, so extra spaces or tabs between words
        // do no harm.
        var words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        // show prints the whole screen rather than a difference, and runs no frames.
        if (words[0] == "show") return Show();
        var before = Show().Split('\n');
        string reply;
        // Missing words throw IndexOutOfRangeException and unparsable numbers throw
        // FormatException. Bad enum or conversion values throw ArgumentException, including its
        // ArgumentNull and ArgumentOutOfRange subclasses. Each becomes the command's usage text,
        // and the screen difference is still reported.
        try { reply = Run(words); }
        catch (FormatException) { reply = "usage: " + Usage(words[0]); }
        catch (IndexOutOfRangeException) { reply = "usage: " + Usage(words[0]); }
        catch (ArgumentException) { reply = "usage: " + Usage(words[0]); }
        var after = Show().Split('\n');
        var changes = new StringBuilder(reply);
        // Except compares distinct lines, so a line repeated on screen counts once. For example,
        // if two identical text lines become one, nothing is reported; reordered lines are never
        // reported either.
        foreach (var gone in before.Except(after)) changes.Append("\n- " + gone);
        foreach (var added in after.Except(before)) changes.Append("\n+ " + added);
        // With an empty reply the text would start with a newline, which is trimmed here.
        return changes.ToString().TrimStart('\n');
    }

    /// <summary>
    /// Any word other than the six listed commands falls to the default, which Run also uses for
    /// its unknown-command hint by passing an empty string.
    /// </summary>
    static string Usage(string command)
    {
        switch (command)
        {
            case "tap": return "tap X Y";
            case "hold": return "hold X1 Y1 X2 Y2 SECONDS";
            case "swipe": return "swipe up|down|left|right";
            case "key": return "key AXIS VALUE SECONDS";
            case "click": return "click Type.Method [ARG...]";
            case "wait": return "wait SECONDS";
            default: return "tap, hold, swipe, key, click, wait, show or quit";
        }
    }

    /// <summary>
    /// Invariant culture keeps the decimal point a dot whatever the machine's locale, so 0.5 parses
    /// as a half everywhere.
    /// </summary>
    static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

    static string Run(string[] w)
    {
        switch (w[0])
        {
            // A tap spans three frames: the press, the release, then one more frame for the game
            // to react to the release.
            case "tap":
                Touch(TouchPhase.Began, Number(w[1]), Number(w[2]));
                Touch(TouchPhase.Ended, Number(w[1]), Number(w[2]));
                Engine.Step();
                return "";
            case "hold":
            {
                float x1 = Number(w[1]), y1 = Number(w[2]), x2 = Number(w[3]), y2 = Number(w[4]);
                // The duration becomes the number of Moved touches, one frame each, so a hold
                // lasts that many frames plus two (one for the press, one for the release).
                int frames = Frames(Number(w[5]));
                Touch(TouchPhase.Began, x1, y1);
                // Because i runs from 1 to frames, the last move lands exactly on (X2, Y2).
                // Example: hold 100 100 200 100 0.1 at 1/30 s a frame gives 3 moves, to x 133.3,
                // 166.7 and 200.
                for (int i = 1; i <= frames; i++)
                    Touch(TouchPhase.Moved, x1 + (x2 - x1) * i / frames, y1 + (y2 - y1) * i / frames);
                Touch(TouchPhase.Ended, x2, y2);
                return "";
            }
            case "swipe":
            {
                var directions = new Dictionary<string, Vector2>
                {
                    { "up", new Vector2(0, 1) }, { "down", new Vector2(0, -1) },
                    { "left", new Vector2(-1, 0) }, { "right", new Vector2(1, 0) },
                };
                // An unknown or miscased direction throws FormatException, so Execute answers with
                // the swipe usage.
                if (!directions.ContainsKey(w[1])) throw new FormatException();
                // Every swipe covers 200 pixels from the screen centre (400, 300), with one move
                // at its midpoint. swipe up ends at (400, 500), with y growing upward.
                Vector2 d = directions[w[1]] * 200f;
                float x = Width / 2f, y = Height / 2f;
                Touch(TouchPhase.Began, x, y);
                Touch(TouchPhase.Moved, x + d.x / 2, y + d.y / 2);
                Touch(TouchPhase.Ended, x + d.x, y + d.y);
                return "";
            }
            case "key":
                Input.SetAxis(w[1], Number(w[2]));
                // The axis holds its value for the given time and is then set back to 0.
                Step(Frames(Number(w[3])));
                Input.SetAxis(w[1], 0f);
                return "";
            case "wait":
                // Even wait 0 runs one frame, because Frames never returns less than one.
                Step(Frames(Number(w[1])));
                return "";
            case "click":
                return Click(w[1], w.Skip(2).ToArray());
            case "quit":
                // quit only sends a pause to the game; Main ends the loop afterwards.
                Engine.SendApplicationPause(true);
                return "";
            default:
                return "unknown command: " + w[0] + " (" + Usage("") + ")";
        }
    }

    /// <summary>
    /// Seconds become a frame count rounded to the nearest whole number, with a minimum of 1. At
    /// 1/30 s a frame, 1 s is 30 frames and 0.01 s rounds to 0, which is raised to 1. An exact half
    /// such as 0.05 s (1.5 frames) rounds to the even count, 2.
    /// </summary>
    static int Frames(float seconds) { return Math.Max(1, (int)Math.Round(seconds / Engine.FrameTime)); }

    static void Step(int frames)
    {
        for (int i = 0; i < frames; i++) Engine.Step();
    }

    /// <summary>
    /// Each touch phase gets its own frame, so the game sees Began, Moved and Ended on separate
    /// frames.
    /// </summary>
    static void Touch(TouchPhase phase, float x, float y)
    {
        Input.SetTouch(phase, new Vector2(x, y));
        Engine.Step();
    }

    /// <summary>A UI button or event: the method of that component in the loaded scene, called by
    /// name as a persistent listener is. A button that is hidden or not interactable takes no click.
    /// Where several objects hold the component, the selected one (its Animator's "Selected") is used.</summary>
    static string Click(string target, string[] args)
    {
        var parts = target.Split('.');
        // A target without exactly one dot, such as a bare type name or a namespaced name, throws
        // FormatException and gets the click usage.
        if (parts.Length != 2) throw new FormatException();
        List<Button> buttons;
        // Visibility is checked only for methods some button is wired to; a method no button calls
        // is invoked without any screen check.
        if (Scenes.Listeners.TryGetValue(target, out buttons))
        {
            var onScreen = buttons.Where(b => b.gameObject.activeInHierarchy && Visible(b.transform)).ToList();
            if (onScreen.Count == 0) return "no button for " + target + " on the screen";
            // One visible interactable button is enough. Otherwise the first visible one is named
            // in the refusal.
            if (!onScreen.Any(b => b.interactable)) return onScreen[0].name + " is not interactable";
        }
        // The game's own types are looked up first, then UnityEngine types by their short name.
        var type = typeof(GameManager).Assembly.GetType(parts[0]) ?? typeof(Engine).Assembly.GetType("UnityEngine." + parts[0]);
        if (type == null) return "no type " + parts[0];
        // Overloads are told apart only by argument count. With several of the same count, the
        // first one GetMethods returns is used.
        var method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
            .FirstOrDefault(m => m.Name == parts[1] && m.GetParameters().Length == args.Length);
        if (method == null) return "no method " + target + " taking " + args.Length + " argument(s)";
        object instance = null;
        if (!method.IsStatic)
        {
            var found = UnityEngine.Object.FindObjectsOfType(type).Cast<Component>().ToList();
            if (found.Count == 0) return "no active " + parts[0] + " in the scene";
            // Without a selected object, the first one found is used.
            instance = found.FirstOrDefault(c => c.GetComponent<Animator>() != null && c.GetComponent<Animator>().GetBool("Selected")) ?? found[0];
        }
        // Each word is converted to its parameter's type, in order. A bad value throws, and
        // Execute answers with the usage.
        var values = method.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
        // An exception inside the called method is kept in Engine.Errors with its full text and
        // answered with its message. No frame is stepped in that case.
        try { method.Invoke(instance, values); }
        catch (TargetInvocationException e) { Engine.Errors.Add(e.InnerException.ToString()); return "error: " + e.InnerException.Message; }
        // On success one frame runs, so the click's effects show in Execute's second snapshot.
        Engine.Step();
        return "";
    }

    static object Convert(string value, Type type)
    {
        // Enums parse from their names or numbers, bools from true or false in any case, and
        // everything else through ChangeType with invariant culture.
        if (type.IsEnum) return Enum.Parse(type, value);
        if (type == typeof(bool)) return bool.Parse(value);
        return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    /// <summary>Shown unless a window above it (an Animator with a "Show" flag) is hidden.</summary>
    static bool Visible(Transform t)
    {
        // The walk starts at t itself, so an object's own hidden Show flag hides it too.
        for (; t != null; t = t.parent)
        {
            var animator = t.GetComponent<Animator>();
            // Animators without a Show parameter, such as the ones on plain buttons, never hide
            // anything.
            if (animator != null && animator.HasBool("Show") && !animator.GetBool("Show")) return false;
        }
        return true;
    }

    static IEnumerable<T> All<T>() where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>();
    }

    /// <summary>
    /// Scenes.Ui gives every UI object a RectTransform. This test keeps world objects' Animators
    /// and Images out of the window and image lines.
    /// </summary>
    static bool IsUi(Component c) { return c.transform is RectTransform; }

    /// <summary>
    /// Only x and z are kept, each rounded to a whole unit: (99.6, 0.5, 100.4) shows as (100, 100).
    /// </summary>
    static string Tile(Vector3 p) { return "(" + Mathf.RoundToInt(p.x) + ", " + Mathf.RoundToInt(p.z) + ")"; }

    /// <summary>What the screen shows: the UI's texts, windows, icons, bars and disabled buttons,
    /// then the world in the camera's view.</summary>
    public static string Show()
    {
        var lines = new List<string>();
        // The loader scene lists only its images: alpha to two decimals, and the tilt from upright
        // in whole degrees.
        if (Engine.LoadedScene == 0)
        {
            foreach (var image in All<Image>())
                lines.Add("loading: " + image.name + " alpha " + image.color.a.ToString("0.00", CultureInfo.InvariantCulture) +
                          " turned " + Math.Round(Vector3.Angle(image.transform.up, Vector3.up)) + " degrees");
            return string.Join("\n", lines);
        }
        // A window is listed only when its own Show flag is on and no window above it is hidden.
        foreach (var animator in All<Animator>())
            if (IsUi(animator) && animator.GetBool("Show") && Visible(animator.transform)) lines.Add("window " + animator.name);
        // Newlines become " | " so that each text stays on one line for Execute's line comparison.
        foreach (var text in All<Text>())
            if (IsUi(text) && Visible(text.transform)) lines.Add("text " + text.name + ": " + text.text.Replace("\n", " | "));
        foreach (var image in All<Image>())
        {
            if (!IsUi(image) || !Visible(image.transform)) continue;
            // Images are listed only when their names end in Bar (fill amount) or Icon (sprite
            // name). The Bar and Icon names given in Scenes depend on this.
            if (image.name.EndsWith("Bar")) lines.Add("bar " + image.name + ": " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
            else if (image.name.EndsWith("Icon")) lines.Add("icon " + image.name + (image.sprite != null ? ": " + image.sprite.name : ""));
        }
        // Interactable buttons are left out; only disabled ones that are visible are listed.
        foreach (var button in All<Button>())
            if (!button.interactable && Visible(button.transform)) lines.Add("button " + button.name + ": not interactable");

        var camera = Camera.main;
        // The player line adds "locked" while PlayerMovement is locked and "moving" until its
        // Movement reports finished.
        if (Player.Shared != null)
            lines.Add("player " + Tile(Player.Shared.transform.position) + (Player.PlayerMovement.Locked ? " locked" : "") +
                      (Player.Shared.GetComponent<Movement>().Finished ? "" : " moving"));
        if (camera != null) lines.Add("camera " + camera.transform.position);
        foreach (var building in All<Building>())
        {
            // Each building is named by its pool. The children Mesh, Warnings, Exclamation,
            // Upgrade and ProductionIcons come from Scenes.BuildingPrefab, and renaming any of
            // them makes these lookups fail.
            var flags = new StringBuilder("building " + building.PoolItem.MyPool.name + " " + Tile(building.transform.position));
            if (building.Animator.GetBool("Selected")) flags.Append(" selected");
            var mesh = building.transform.FindChild("Mesh").GetComponent<Animator>();
            if (mesh.GetBool("Working")) flags.Append(" working");
            if (building.GetComponent<Residence>() != null) flags.Append(" level " + building.GetComponent<Residence>().Level);
            var signs = building.transform.FindChild("Warnings");
            if (signs.FindChild("Exclamation").gameObject.activeSelf) flags.Append(" !");
            if (signs.FindChild("Upgrade").gameObject.activeSelf) flags.Append(" upgrade");
            var icon = building.transform.FindChild("ProductionIcons");
            // Production is the number of Show triggers recorded on the icon's Animator, printed
            // after the amount text, for example " 10 x2".
            int produced = icon.GetComponent<Animator>().Triggers.Count(t => t == "Show");
            if (produced > 0) flags.Append(" " + icon.GetComponent<ProductionIcon>().AmountProduce.text + " x" + produced);
            lines.Add(flags.ToString());
        }
        // The first child's first child is the Base renderer built by Scenes.Preview. A green
        // channel below 1, as in the red BlockedColor, marks the preview blocked.
        foreach (var preview in All<PreviewPoolLink>())
            lines.Add("preview " + preview.name + " " + Tile(preview.transform.position) +
                      (preview.transform.GetChild(0).GetChild(0).GetComponent<Renderer>().material.color.g < 1f ? " blocked" : ""));
        if (camera == null) return string.Join("\n", lines);
        // With orthographic size 15, the view reaches 20 units each side of the camera in x (15 ×
        // 800/600) and 15 in z. A camera at (100, 30, 100) sees x from 80 to 120 and z from 85 to
        // 115.
        float halfWidth = camera.orthographicSize * Width / Height, halfHeight = camera.orthographicSize;
        Func<Vector3, bool> inView = p => Math.Abs(p.x - camera.transform.position.x) <= halfWidth && Math.Abs(p.z - camera.transform.position.z) <= halfHeight;
        foreach (var kind in new[] { ResourceType.Green, ResourceType.Grey })
        {
            // Resources are sorted by x, then z. "*" marks a disabled collider and "spent" a
            // depleted resource. The line is written even when nothing is in view.
            var seen = All<Resource>().Where(r => r.ResourceType == kind && inView(r.transform.position)).OrderBy(r => r.transform.position.x).ThenBy(r => r.transform.position.z)
                .Select(r => Tile(r.transform.position) + (r.GetComponent<Collider>().enabled ? "" : "*") + (r.Depleted ? " spent" : ""));
            lines.Add((kind == ResourceType.Green ? "trees" : "stones") + " " + string.Join(" ", seen));
        }
        // Citizens count only when they are in view and their Mesh child is active; they are
        // sorted by their text.
        var citizens = All<Citizen>().Where(c => inView(c.transform.position) && c.transform.FindChild("Mesh").gameObject.activeSelf)
            .Select(c => Tile(c.transform.position)).OrderBy(s => s);
        lines.Add("citizens " + string.Join(" ", citizens));
        return string.Join("\n", lines);
    }
}
