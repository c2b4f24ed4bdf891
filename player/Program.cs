// The start: opens the game as a phone would (scene 0, the logo, which loads scene 1) and takes typed
// device commands on standard input, one a line. Time passes only during `wait`.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Drives the game from a command script. It registers the scene builders and loads scene 0. Then
/// it runs each line read from standard input through Run, one at a time, on the main thread.
/// </summary>
static class Program
{
    /// <summary>
    /// Holds where each object was last dragged. Drag adds the entry and Up removes it, so that Up
    /// releases the pointer where the drag left it rather than at the object's centre.
    /// </summary>
    static readonly Dictionary<GameObject, Vector2> s_Pointers = new Dictionary<GameObject, Vector2>();

    static void Main(string[] args)
    {
        // AutoFlush makes each echoed command and its result reach a piped reader straight away,
        // in order, instead of waiting in a buffer.
        Console.SetOut(new System.IO.StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        // This is set before LoadScene(0), so scripts that read the version while scene 0 starts
        // already see it.
        Application.version = "1.1.9";
        // `spawn-tool MAP` opens that map with SpawnPositionMaker, as the editor would.
        if (args.Length == 2 && args[0] == "spawn-tool") Engine.RegisterScene(0, () => Scenes.BuildSpawnTool(args[1]));
        else Engine.RegisterScene(0, Scenes.BuildLogo);
        // Registration only pairs an index with a builder delegate; nothing is built until
        // LoadScene asks for that index.
        Engine.RegisterScene(1, Scenes.BuildGame);
        Engine.LoadScene(0);

        // ReadLine blocks, so a separate thread feeds this queue. That keeps the main thread as
        // the only one that touches the engine.
        BlockingCollection<string> lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            // At end of input the queue is closed, which ends the consuming loop below once the
            // lines already queued have run.
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        // This blocks until a line arrives. No frames run between commands, so the game stands
        // still while it waits here.
        foreach (string line in lines.GetConsumingEnumerable())
        {
            // A failing command prints its exception and the loop goes on. For example, "wait abc"
            // fails in float.Parse, and "click" with no path fails on w[1].
            try { Run(line.Trim()); }
            catch (Exception e) { Console.WriteLine("error: " + e); }
        }
        Application.Quit();
    }

    static void Run(string line)
    {
        // Blank lines and lines starting with # return before the echo, so they leave nothing in
        // the output.
        if (line.Length == 0 || line.StartsWith("#")) return;
        Console.WriteLine("> " + line);
        // RemoveEmptyEntries drops the gaps left by repeated spaces. Because the trimmed line is
        // not empty, w[0] always exists.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Rejoins the words from index `from` onward with single spaces. For "type NickName  Ann
        // Lee", rest(2) gives "Ann Lee".
        string rest(int from) => string.Join(" ", w.Skip(from));
        // InvariantCulture makes "0.5" parse the same way whatever the machine's locale is.
        float num(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        switch (w[0])
        {
            case "wait": RunFrames(num(1)); break;
            case "click": Click(w[1]); break;
            case "type":
                InputField field = Find(w[1])?.GetComponent<InputField>();
                if (field == null) { Console.WriteLine("no input field " + w[1]); break; }
                // Sets the text and then raises onEndEdit by hand, as if editing had just
                // finished. For the nickname field, that event is what passes the text to
                // PlayerInfo.
                field.text = rest(2);
                field.onEndEdit.Invoke(field.text);
                break;
            case "drag": Drag(w[1], new Vector2(num(2), num(3))); break;
            case "up": Up(w[1]); break;
            // The key name is matched without regard to case, so "escape" works. The optional
            // third word is parsed as a number and defaults to 0.
            case "key": Input.Press(Enum.Parse<KeyCode>(w[1], true), w.Length > 2 ? num(2) : 0); break;
            case "send":
                GameObject target = Find(w[1]);
                if (target == null) { Console.WriteLine("no active object " + w[1]); break; }
                // Every MonoBehaviour on the object receives the call, with the remaining words as
                // a single string argument. Each non-null result is printed.
                foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>())
                {
                    object result = Engine.Call(mb, w[2], rest(3));
                    if (result != null) Console.WriteLine(w[2] + " returned " + result);
                }
                break;
            case "clipboard": AndroidJavaObject.Clipboard = rest(1); break;
            // Handlers are notified before Paused is set, and on resume Paused is cleared before
            // they are notified. So OnApplicationPause always runs while the engine is unpaused.
            case "pause": Engine.SendToAll("OnApplicationPause", true); Engine.Paused = true; break;
            case "resume": Engine.Paused = false; Engine.SendToAll("OnApplicationPause", false); break;
            case "show": Show(); break;
            case "quit": Application.Quit(); break;
            default: Console.WriteLine("unknown command " + w[0]); break;
        }
    }

    // About 60 frames a second, each with the real time since the last one.
    static void RunFrames(float seconds)
    {
        // Frames follow a fixed schedule of frame/60 seconds from the start, so they do not drift.
        // A "wait 1" runs about 60 frames, and "wait 0" runs none because the loop condition fails
        // at once.
        Stopwatch clock = Stopwatch.StartNew();
        double last = 0;
        for (int frame = 1; clock.Elapsed.TotalSeconds < seconds; frame++)
        {
            double now = clock.Elapsed.TotalSeconds;
            // The first frame has no earlier frame to measure against, so it is given 1/60 s. Each
            // later frame gets the real time measured since the one before.
            Engine.Frame(frame == 1 ? 1f / 60 : (float)(now - last));
            last = now;
            // Sleeps until this frame's slot ends. Frame 3, for example, sleeps until 0.05 s. When
            // a frame runs late the sleep is negative and is skipped, so the next frame starts at
            // once.
            double sleep = frame / 60.0 - clock.Elapsed.TotalSeconds;
            if (sleep > 0) Thread.Sleep(TimeSpan.FromSeconds(sleep));
        }
    }

    static string PathOf(GameObject go)
    {
        // Recurses up through the parents. A child "Yes" under "UpdateUI" under "LogoScene" gives
        // "LogoScene/UpdateUI/Yes".
        return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
    }

    // A slash path of names from a root, or its tail.
    static GameObject Find(string path)
    {
        // The first active object in Engine.Objects order wins. Matching works on whole name
        // segments: "UpdateUI/Yes" or "Yes" finds the path above, but "es" does not, because the
        // test is for "/es".
        return Engine.Objects.Where(g => g.activeInHierarchy)
            .FirstOrDefault(g => { string p = PathOf(g); return p == path || p.EndsWith("/" + path); });
    }

    /// <summary>
    /// Returns the first reason a real touch would not reach the object, or null when it would. Any
    /// ancestor CanvasGroup that does not block raycasts stops it, and so does a graphic that is
    /// not a raycast target. A non-interactable Selectable stops it only when the object has no
    /// EventTrigger.
    /// </summary>
    static string Refusal(GameObject go)
    {
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group != null && !group.blocksRaycasts) return "blocked by " + t.name;
        }
        Graphic graphic = go.GetComponent<Graphic>();
        if (graphic != null && !graphic.raycastTarget) return "not a raycast target";
        Selectable selectable = go.GetComponent<Selectable>();
        if (selectable != null && !selectable.interactable && go.GetComponent<EventTrigger>() == null) return "not interactable";
        return null;
    }

    static GameObject Touchable(string path)
    {
        GameObject go = Find(path);
        // A missing object and a refused one are both reported here, so callers only need to
        // return when they get null.
        if (go == null) { Console.WriteLine("no active object " + path); return null; }
        string refusal = Refusal(go);
        if (refusal != null) { Console.WriteLine("refused " + path + ": " + refusal); return null; }
        return go;
    }

    static PointerEventData Pointer(Vector2 position) { return new PointerEventData(EventSystem.current) { position = position }; }

    static Vector2 Center(GameObject go)
    {
        // Treats the transform position as the lower-left corner. Position (100,50) with size
        // (200,60) gives (200,80). The cast requires a RectTransform.
        return (Vector2)go.transform.position + ((RectTransform)go.transform).sizeDelta * 0.5f;
    }

    static void Click(string path)
    {
        GameObject go = Touchable(path);
        if (go == null) return;
        // The first match decides the tap: EventTrigger, then Button, then Toggle, then
        // InputField. A trigger gets a down and then an up at the centre.
        EventTrigger trigger = go.GetComponent<EventTrigger>();
        if (trigger != null)
        {
            trigger.Fire(EventTriggerType.PointerDown, Pointer(Center(go)));
            trigger.Fire(EventTriggerType.PointerUp, Pointer(Center(go)));
        }
        else if (go.GetComponent<Button>() != null) go.GetComponent<Button>().onClick.Invoke();
        else if (go.GetComponent<Toggle>() != null) go.GetComponent<Toggle>().isOn = !go.GetComponent<Toggle>().isOn;
        else if (go.GetComponent<InputField>() != null) go.GetComponent<InputField>().Select();
        else { Console.WriteLine("nothing to tap on " + path); return; }
        // "clicked" is printed only when one of the branches above handled the tap.
        Console.WriteLine("clicked " + path);
    }

    static void Drag(string path, Vector2 to)
    {
        GameObject go = Touchable(path);
        // A null result from Touchable has already printed its message. It then also leads to
        // "nothing to drag", because both slider and trigger stay null.
        Slider slider = go == null ? null : go.GetComponent<Slider>();
        if (slider != null)
        {
            // A slider takes the value under the pointer along its width.
            float left = go.transform.position.x, width = ((RectTransform)go.transform).sizeDelta.x;
            // A linear map from x to value. With left 400, width 400, min 0 and max 1, a drag to x
            // 600 gives 0.5. This path leaves s_Pointers untouched, so a slider needs no "up".
            slider.value = slider.minValue + (to.x - left) / width * (slider.maxValue - slider.minValue);
            return;
        }
        EventTrigger trigger = go == null ? null : go.GetComponent<EventTrigger>();
        if (trigger == null) { Console.WriteLine("nothing to drag on " + path); return; }
        // The press starts at the centre and moves to the target. The pointer stays held until an
        // "up" command releases it at the remembered point.
        trigger.Fire(EventTriggerType.PointerDown, Pointer(Center(go)));
        trigger.Fire(EventTriggerType.Drag, Pointer(to));
        s_Pointers[go] = to;
    }

    static void Up(string path)
    {
        // Uses Find rather than Touchable, so a held pointer can still be released after the
        // object has become blocked.
        GameObject go = Find(path);
        EventTrigger trigger = go == null ? null : go.GetComponent<EventTrigger>();
        if (trigger == null) { Console.WriteLine("nothing held on " + path); return; }
        trigger.Fire(EventTriggerType.PointerUp, Pointer(s_Pointers.TryGetValue(go, out Vector2 p) ? p : Center(go)));
        s_Pointers.Remove(go);
    }

    /// <summary>
    /// Null becomes "". Carriage returns are dropped and newlines are written as \n, so each object
    /// stays on one output line.
    /// </summary>
    static string Quote(string s) { return "\"" + (s ?? "").Replace("\r", "").Replace("\n", "\\n") + "\""; }

    // Prints the active screen: texts, fields, sprites, toggles, sliders and fills.
    static void Show()
    {
        CustomSceneManager scenes = CustomSceneManager.getInstance();
        // When getInstance gives null, the screen is reported as LogoScene.
        Console.WriteLine("[screen] " + (scenes == null ? "LogoScene" : scenes.GetCurrentSceneName()));
        foreach (GameObject go in Engine.Objects.Where(g => g.activeInHierarchy))
        {
            string path = PathOf(go);
            List<string> parts = new List<string>();
            InputField field = go.GetComponent<InputField>();
            if (field != null)
                parts.Add("input " + Quote(field.text) + (EventSystem.current.currentSelectedGameObject == go ? " (focused)" : ""));
            Text text = go.GetComponent<Text>();
            if (text != null && text.text.Length > 0) parts.Add("text " + Quote(text.text));
            Image image = go.GetComponent<Image>();
            // An image is listed only when it has a sprite or is partly filled. Its rectangle is
            // added only when its width is positive, so images placed with no size show no
            // coordinates.
            if (image != null && (image.sprite != null || image.fillAmount < 1))
                parts.Add("image " + (image.sprite == null ? "-" : image.sprite.name)
                    + (image.fillAmount < 1 ? string.Format(CultureInfo.InvariantCulture, " fill {0:F2}", image.fillAmount) : "")
                    + (image.color.a < 1 ? string.Format(CultureInfo.InvariantCulture, " alpha {0:F2}", image.color.a) : "")
                    + (image.rectTransform.sizeDelta.x > 0 ? " at " + image.rectTransform.anchoredPosition + " size " + image.rectTransform.sizeDelta : ""));
            CanvasGroup group = go.GetComponent<CanvasGroup>();
            if (group != null && group.alpha < 1) parts.Add(string.Format(CultureInfo.InvariantCulture, "group alpha {0:F2}", group.alpha));
            Toggle toggle = go.GetComponent<Toggle>();
            if (toggle != null) parts.Add("toggle " + (toggle.isOn ? "on" : "off"));
            Slider slider = go.GetComponent<Slider>();
            if (slider != null) parts.Add(string.Format(CultureInfo.InvariantCulture, "slider {0:F0}", slider.value));
            SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
            // Sprites named "tile" are left out, which keeps the map's tile copies from flooding
            // the listing. "tinted" is added when the green channel is below 1.
            if (sprite != null && sprite.sprite != null && sprite.sprite.name != "tile")
                parts.Add("sprite " + sprite.sprite.name + " at " + go.transform.position
                    + (sprite.color.a < 1 ? string.Format(CultureInfo.InvariantCulture, " alpha {0:F2}", sprite.color.a) : "")
                    + (sprite.color.g < 1 ? " tinted " + sprite.color : ""));
            Camera camera = go.GetComponent<Camera>();
            // Only cameras under GameScene are listed, which leaves out the top-level MainCamera.
            if (camera != null && path.StartsWith("GameScene")) parts.Add(string.Format(CultureInfo.InvariantCulture, "camera size {0} at {1}", camera.orthographicSize, go.transform.position));
            // Objects that contribute nothing are not printed at all.
            if (parts.Count > 0) Console.WriteLine(path + ": " + string.Join(", ", parts));
        }
    }
}
