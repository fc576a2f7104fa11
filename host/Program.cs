// The start: plays Unity's part on a phone. It builds the scene through the game's scene builder,
// runs the engine stand-in's player loop, and reads the player's actions from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Drarelin;
using HedgehogTeam.EasyTouch;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UTNotifications;

public static class Program
{
    public static int Main(string[] args)
    {
        string data = Path.GetFullPath("data"), server = null, scene = "Main", gameType = null;
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--data") data = args[++i];
            else if (args[i] == "--server") server = args[++i];
            else if (args[i] == "--scene") scene = args[++i];
            else if (args[i] == "--gametype") gameType = args[++i];
        }
        Start(data, server, scene, gameType);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Run(line)) break;
        }
        Engine.Quit();
        // what the game sent as it closed (its progression) leaves before the process ends
        SpinWait.SpinUntil(() => WWW.pending <= 0, 5000);
        return 0;
    }

    /// <summary>
    /// Builds the scene as Unity would at launch. The server setting points the game at the back
    /// office; the game type setting picks the build (DRARELIN, DRARELIN_PARK, DRARELIN_B2B).
    /// </summary>
    public static void Start(string dataFolder, string server, string scene = "Main", string gameType = null)
    {
        Directory.CreateDirectory(dataFolder);
        Engine.Reset(dataFolder, typeof(GameController).Assembly);
        if (server != null)
            Resources.Load<GameSettings>("GameSettings").server = server.EndsWith("/") ? server : server + "/";
        if (gameType != null)
            Resources.Load<GameSettings>("GameSettings").gameType = Enum.Parse<GameType>(gameType);
        SceneManager.LoadScene(scene);
        pushes = null;
        nextPushes = 0f;
        paused = false;
        Engine.Step();
    }

    /// <summary>Runs one action line; false on quit.</summary>
    public static bool Run(string line)
    {
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        string rest = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "wait":
                for (int n = (int)Math.Ceiling(float.Parse(rest, CultureInfo.InvariantCulture) / Engine.frameTime - 1e-4); n > 0; n--) Frame();
                return true;
            case "screen": Console.Write(Screen()); return true;
            case "click": Report(Click(rest), "click", rest); break;
            case "set":
                string[] nv = rest.Split(' ', 2);
                Report(Set(nv[0], nv.Length > 1 ? nv[1] : ""), "set", nv[0]);
                break;
            case "tap": Touch(rest, true, true); break;
            case "down": Touch(rest, true, false); break;
            case "up": EasyTouch.FeedTouchUp(); break;
            case "pause": Engine.SetApplicationPause(paused = true); break;
            case "resume": Engine.SetApplicationPause(paused = false); break;
            case "debug": DebugCommands.Instance.Execute(rest); break;
            case "quit": return false;
            default: Console.WriteLine("? unknown action: " + words[0]); return true;
        }
        Engine.Step();
        return true;
    }

    /// <summary>
    /// One frame, at least a millisecond long. While an HTTP request is under way, game time runs
    /// no faster than real time, so the back office's reply comes in when it would on a phone.
    /// </summary>
    public static void Frame()
    {
        SpinWait.SpinUntil(() => WWW.pending <= 0, (int)(Engine.frameTime * 1000));
        Thread.Sleep(1);
        Engine.Step();
        TakePushes();
    }

    static WWW pushes;
    static float nextPushes;
    static int pushId;
    static bool paused;

    /// <summary>
    /// Every few seconds of game time the phone asks the push provider (the back office's
    /// push/take) for the pushes queued for its token, and hands what comes to the app; while
    /// the app is in the background they wait until it comes back.
    /// </summary>
    static void TakePushes()
    {
        if (paused) return;
        if (pushes != null && pushes.isDone)
        {
            if (string.IsNullOrEmpty(pushes.error))
                foreach (JObject p in JArray.Parse(pushes.text))
                    Manager.Instance.FeedReceived(new ReceivedNotification((string)p["title"], (string)p["text"], ++pushId, p["userData"].ToObject<Dictionary<string, string>>()));
            pushes = null;
        }
        if (pushes != null || Time.time < nextPushes) return;
        string token = Manager.PushToken();
        if (token == null) return;
        nextPushes = Time.time + 3f;
        WWWForm form = new WWWForm();
        form.AddField("pushToken", token);
        pushes = new WWW(Resources.Load<GameSettings>("GameSettings").server + "push/take", form);
    }

    static void Report(bool done, string action, string name)
    {
        if (!done) Console.WriteLine("? nothing to " + action + " named " + name);
    }

    static bool OnCanvas(Component c)
    {
        return c.gameObject.activeInHierarchy && c.GetComponentInParent<Canvas>() != null;
    }

    static string Label(Component c)
    {
        var text = c.GetComponentInChildren<Text>();
        if (text != null) return text.text;
        var tmp = c.GetComponentInChildren<TMPro.TMP_Text>();
        return tmp != null ? tmp.text : "";
    }

    /// <summary>Every text that a button holds, its label first.</summary>
    static string Texts(Component c)
    {
        return string.Join(" | ", c.GetComponentsInChildren<Component>().Select(t => t is Text x ? x.text : t is TMPro.TMP_Text m ? m.text : null).Where(t => t != null));
    }

    /// <summary>
    /// An object's name; a part of a form element goes by the element's id: its input or only
    /// control by the id itself ("username"), its other parts by id.part ("username.Error"). An
    /// input of an element with no id goes by the field that holds the element in its screen ("notes").
    /// </summary>
    static string NameOf(Component c)
    {
        var element = c.GetComponentInParent<UIElementBase>();
        if (element == null || element.gameObject == c.gameObject) return c.name;
        string id = !string.IsNullOrEmpty(element.name) ? element.name : c is InputField ? FieldOf(element) : null;
        if (id == null) return c.name;
        bool main = c is InputField || c is Selectable && element.GetComponentsInChildren<Selectable>().Length == 1;
        return main ? id : id + "." + c.name;
    }

    static string FieldOf(UIElementBase element)
    {
        foreach (var owner in element.GetComponentsInParent<MonoBehaviour>())
            foreach (var f in owner.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
                if (ReferenceEquals(f.GetValue(owner), element)) return f.Name;
        return null;
    }

    /// <summary>A text that its button, input, toggle or dropdown shows (as its label or value).</summary>
    static bool IsLabel(Component text)
    {
        return text.GetComponent<Selectable>() != null || text.transform.parent != null && text.transform.parent.GetComponent<Selectable>() != null;
    }

    /// <summary>The current game state, then every active text, button, input and toggle on the canvases.</summary>
    public static string Screen()
    {
        var w = new StringWriter();
        var game = GameController.instance;
        w.WriteLine("state: " + (game != null && game.GetCurrentState() != null ? game.GetCurrentState().GetType().Name : "none"));
        foreach (var c in UnityEngine.Object.FindObjectsOfType<Component>().Where(OnCanvas))
        {
            if (c is Text t && !IsLabel(t)) w.WriteLine("text " + NameOf(c) + ": " + t.text);
            else if (c is TMPro.TMP_Text m && !IsLabel(m)) w.WriteLine("text " + NameOf(c) + ": " + m.text);
            else if (c is Button b) w.WriteLine("button " + NameOf(c) + (b.interactable ? "" : " (off)") + ": " + Texts(b));
            else if (c is InputField f) w.WriteLine("input " + NameOf(c) + ": " + f.text);
            else if (c is Toggle g) w.WriteLine("toggle " + NameOf(c) + ": " + (g.isOn ? "on" : "off") + " " + Label(g));
            else if (c is TMPro.TMP_Dropdown e) w.WriteLine("dropdown " + NameOf(c) + ": " + (e.options.Count > e.value ? e.options[e.value].text : "") + " [" + string.Join("|", e.options.Select(o => o.text)) + "]");
            else if (c is Slider s) w.WriteLine("slider " + NameOf(c) + ": " + s.value.ToString(CultureInfo.InvariantCulture));
            else if (c is IPointerClickHandler && !(c is Selectable)) w.WriteLine("item " + NameOf(c) + ": " + Label(c));
        }
        return w.ToString();
    }

    static T Find<T>(string name, Func<T, bool> usable = null) where T : Component
    {
        var all = UnityEngine.Object.FindObjectsOfType<T>().Where(c => OnCanvas(c) && (usable == null || usable(c))).ToList();
        return all.FirstOrDefault(c => NameOf(c) == name) ?? all.FirstOrDefault(c => c.name == name) ?? all.FirstOrDefault(c => Label(c) == name);
    }

    /// <summary>Clicks the active button, toggle or clickable item named or labelled NAME.</summary>
    public static bool Click(string name)
    {
        // a player can't click what doesn't take clicks (a hidden or fading popup, a greyed button)
        var target = (Component)Find<Selectable>(name, s => s.IsInteractable())
            ?? UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(OnCanvas)
                .FirstOrDefault(c => c is IPointerClickHandler && (c.name == name || Label(c) == name));
        if (target == null) return false;
        var click = new PointerEventData(EventSystem.current) { position = Vector2.zero };
        foreach (var handler in target.GetComponents<MonoBehaviour>().OfType<IPointerClickHandler>())
            handler.OnPointerClick(click);
        return true;
    }

    /// <summary>Enters a value into the input field, dropdown, slider or toggle named NAME.</summary>
    public static bool Set(string name, string value)
    {
        var target = Find<Selectable>(name);
        switch (target)
        {
            case InputField f:
                f.text = value;
                f.onEndEdit.Invoke(value);
                return true;
            case TMPro.TMP_Dropdown e:
                int option = e.options.FindIndex(o => o.text == value);
                if (option < 0 && !int.TryParse(value, out option)) return false;
                e.value = option;
                return true;
            case Slider s: s.value = float.Parse(value, CultureInfo.InvariantCulture); return true;
            case Toggle g: g.isOn = value == "on" || value == "true" || value == "1"; return true;
        }
        return false;
    }

    /// <summary>A touch at a world object's place on the screen, or at a point.</summary>
    static void Touch(string where, bool down, bool up)
    {
        string[] xy = where.Split(' ');
        Vector2 point;
        if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x))
            point = new Vector2(x, float.Parse(xy[1], CultureInfo.InvariantCulture));
        else
        {
            // a hit box of that name first, else any object of that name
            var collider = UnityEngine.Object.FindObjectsOfType<Collider>().FirstOrDefault(c => c.enabled && c.gameObject.activeInHierarchy && c.name == where);
            var target = collider != null ? collider.gameObject : GameObject.Find(where);
            if (target == null || Camera.main == null) { Console.WriteLine("? nothing to touch named " + where); return; }
            if (collider == null) collider = target.GetComponentInChildren<Collider>();
            Vector3 world = collider != null ? collider.bounds.center : target.transform.position;
            point = Camera.main.WorldToScreenPoint(world);
        }
        if (down) EasyTouch.FeedTouchDown(point);
        if (up)
        {
            Engine.Step();
            EasyTouch.FeedTouchUp();
        }
    }
}
