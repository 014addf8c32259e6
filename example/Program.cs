/*
 * Main builds the assets and registers the scenes, loads Splashscreen, then reads commands from
 * standard input; it skips blank and # lines, echoes each command with "> ", and turns a failing
 * command into one "error:" line before reading on. Run splits the command word from its argument,
 * sends selection, pointer, drag and tracking events, and advances one frame; wait and show return
 * before that frame, and press advances its own. Find resolves names only among active objects, in
 * the same depth-first order Show prints them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// The engine's part: builds the assets and scenes, starts at the Splashscreen, and reads the
/// player's commands from standard input, one a line, until quit or the end of input.
/// </summary>
public static class Program
{
    /// <summary>
    /// True when any argument equals "touch"; PuzzleGame reads it to choose the touch level
    /// controller.
    /// </summary>
    public static bool Touch { get; private set; }

    public static int Main(string[] args)
    {
        Touch = args.Contains("touch");
        GameAssets.Create();
        Scenes.Register();
        Host.LoadNow("Splashscreen");

        string line;
        // QuitRequested is checked before each read, so a quit asked for by the game ends the loop
        // without waiting for another line.
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            // "quit" ends the loop before it is echoed.
            if (line == "quit") break;
            Console.WriteLine("> " + line);
            try { Run(line); }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        }
        return 0;
    }

    private static void Run(string line)
    {
        // Split(' ', 2) keeps the rest of the line together: "drag A B" gives "drag" and "A B".
        var parts = line.Split(' ', 2);
        var arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "wait":
                // The invariant culture makes "0.5" parse the same under every locale.
                Host.Wait(float.Parse(arg, CultureInfo.InvariantCulture));
                return;
            case "press":
                Host.Press(arg);
                Host.Frame();
                return;
            case "show":
                Console.Write(Show());
                return;
            case "select":
                EventSystem.current.SetSelectedGameObject(Find(arg));
                // These cases break instead of returning, so they reach the Host.Frame call after
                // the switch.
                break;
            case "click":
                Pointer<IPointerClickHandler>(arg, (h, e) => h.OnPointerClick(e));
                break;
            case "enter":
                Pointer<IPointerEnterHandler>(arg, (h, e) => h.OnPointerEnter(e));
                break;
            case "exit":
                Pointer<IPointerExitHandler>(arg, (h, e) => h.OnPointerExit(e));
                break;
            case "drag":
                // With only one name, names[1] throws, and Main prints it as an error.
                var names = arg.Split(' ');
                var from = Find(names[0]);
                var to = Find(names[1]);
                // The drag must be started by some handler or the command fails; after that the
                // source gets OnDrag at its own position, the mouse moves to the target, the
                // source gets OnDrag again, the target gets OnDrop, and the source gets OnEndDrag.
                if (!EventSystem.Pointer<IBeginDragHandler>(from, (h, e) => h.OnBeginDrag(e)))
                    throw new ArgumentException("nothing to drag at " + names[0]);
                EventSystem.Pointer<IDragHandler>(from, (h, e) => h.OnDrag(e), true);
                Input.mousePosition = to.transform.position;
                EventSystem.Pointer<IDragHandler>(from, (h, e) => h.OnDrag(e), true);
                EventSystem.Pointer<IDropHandler>(to, (h, e) => h.OnDrop(e));
                EventSystem.Pointer<IEndDragHandler>(from, (h, e) => h.OnEndDrag(e), true);
                break;
            case "track":
                var words = arg.Split(' ');
                // "found" reports true and any other second word reports false.
                Find(words[0]).GetComponent<NYImageTracker>().Report(words[1] == "found");
                break;
            default:
                throw new ArgumentException("unknown command " + parts[0]);
        }
        Host.Frame();
    }

    private static void Pointer<T>(string name, Action<T, PointerEventData> call) where T : class
    {
        // A pointer event that nothing takes is printed but is not an error, so the frame still
        // advances.
        if (!EventSystem.Pointer(Find(name), call))
            Console.WriteLine("(nothing at " + name + " takes it)");
    }

    /// <summary>The active object so named; NAME#K is the K-th of that name.</summary>
    public static GameObject Find(string name)
    {
        // "Tile#3" gives k = 3 and name "Tile", the third active Tile in walk order; hash > 0
        // leaves a name starting with # as it is, and a non-numeric K throws.
        int k = 1;
        var hash = name.LastIndexOf('#');
        if (hash > 0)
        {
            k = int.Parse(name.Substring(hash + 1));
            name = name.Substring(0, hash);
        }
        var found = Active().Where(g => g.name == name).Skip(k - 1).FirstOrDefault();
        return found ?? throw new ArgumentException("no active object " + name + (k > 1 ? "#" + k : ""));
    }

    private static IEnumerable<GameObject> Active()
    {
        // Pre-order and depth-first: an object comes before its children, and inactive children
        // are skipped together with their subtree.
        IEnumerable<GameObject> Walk(Transform t) =>
            new[] { t.gameObject }.Concat(Enumerable.Range(0, t.childCount).SelectMany(i => t.GetChild(i).gameObject.activeSelf ? Walk(t.GetChild(i)) : Enumerable.Empty<GameObject>()));
        // The active roots are collected when Active is called; the walk beneath them runs lazily
        // as Find enumerates it.
        return Host.Objects.Where(g => g.transform.parent == null && g.activeSelf).ToList().SelectMany(g => Walk(g.transform));
    }

    /// <summary>The renderer's stand-in: the active hierarchy with what each object shows.</summary>
    public static string Show()
    {
        // The first line is the scene name in brackets, then one line per active object, indented
        // two spaces per depth, with markers for what it shows.
        var text = new StringBuilder();
        void Write(Transform t, int depth)
        {
            var go = t.gameObject;
            var line = new StringBuilder(new string(' ', depth * 2) + go.name);
            var label = go.GetComponent<TMP_Text>();
            if (label != null) line.Append($" text=\"{label.text}\"");
            var image = go.GetComponent<Image>();
            // The sprite's name is printed, or its texture's size, such as 4x4, when the name is
            // null.
            if (image != null && image.enabled && image.sprite != null) line.Append($" sprite={image.sprite.name ?? image.sprite.texture.width + "x" + image.sprite.texture.height}");
            if (image != null && !image.enabled) line.Append(" hidden");
            if (image != null && image.color.a < 1f) line.Append($" alpha={image.color.a:0.##}");
            // "black" means red, green and blue sum to zero while alpha is above zero.
            if (image != null && image.color.r + image.color.g + image.color.b == 0f && image.color.a > 0f) line.Append(" black");
            if (image != null && image.material != null && image.material.GetFloat("_Saturation") == 0f && !image.raycastTarget) line.Append(" grey");
            var button = go.GetComponent<Button>();
            if (button != null && !button.interactable) line.Append(" disabled");
            var scale = t.localScale;
            // Only x is printed, though a change in x or y beyond 1e-4 triggers it.
            if (Math.Abs(scale.x - 1f) > 1e-4 || Math.Abs(scale.y - 1f) > 1e-4) line.Append($" scale={scale.x:0.###}");
            var animator = go.GetComponent<Animator>();
            if (animator != null)
                foreach (var pair in animator.Bools) line.Append($" {pair.Key}={pair.Value.ToString().ToLowerInvariant()}");
            var snap = go.GetComponent<HorizontalScrollSnap>();
            // CurrentPage is zero-based: page 0 of three children prints page=1/3.
            if (snap != null) line.Append($" page={snap.CurrentPage + 1}/{snap.ChildObjects.Length}");
            if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject == go) line.Append(" [selected]");
            text.AppendLine(line.ToString());
            for (int i = 0; i < t.childCount; i++)
                if (t.GetChild(i).gameObject.activeSelf) Write(t.GetChild(i), depth + 1);
        }
        text.AppendLine("[" + Host.SceneName + "]");
        foreach (var root in Host.Objects.Where(g => g.transform.parent == null && g.activeSelf).ToList())
            Write(root.transform, 0);
        return text.ToString();
    }
}
