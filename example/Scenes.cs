/*
 * Registers the seven scene builders with Host under their scene names and holds the builders for
 * Splashscreen, Hub and ImageTracking, together with the EventSystem and HubButton helpers the
 * other scene files call. SplashAnimation, defined at the end, sends a named message to its object
 * once its timer reaches the set length.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Build;

/// <summary>The scenes, in build order; each builder lays out what the scene file would hold.</summary>
public static partial class Scenes
{
    /// <summary>
    /// These names are the ones LoadScene and Host.LoadNow use; Main loads "Splashscreen" although
    /// it is registered last.
    /// </summary>
    public static void Register()
    {
        Host.AddScene("Hub", Hub);
        Host.AddScene("PuzzleGame", PuzzleGame);
        Host.AddScene("CustomizationMenu", CustomizationMenu);
        Host.AddScene("Gallery", Gallery);
        Host.AddScene("GridPuzzle", GridPuzzle);
        Host.AddScene("ImageTracking", ImageTracking);
        Host.AddScene("Splashscreen", Splashscreen);
    }

    /// <summary>
    /// Every builder calls this once at its end; Gallery also keeps the returned component.
    /// </summary>
    public static EventSystem EventSystem() => Obj("EventSystem").AddComponent<EventSystem>();

    private static void Splashscreen()
    {
        var splash = Obj("Splashscreen");
        Image(splash, GameAssets.Placeholder("SplashLogo", Color.white));
        splash.AddComponent<Splashscreen>();
        Add<AudioBanksAsyncLoader>(splash, ("banks", new List<string> { "Master", "Master.strings", "Music", "SFX" }));
        // After 1 second SendMessage delivers "AnimationFinished" to every component on the splash
        // object, including Splashscreen and AudioBanksAsyncLoader.
        Add<SplashAnimation>(splash, ("length", 1f), ("eventName", "AnimationFinished"));

        var loading = Obj("LoadingManager");
        var screen = Obj("LoadingScreen", loading.transform);
        Image(screen, GameAssets.Blank);
        Text("LoadingText", screen.transform, "Loading...");
        // The loading screen is a child of LoadingManager, with a 0.5 second minimum load time.
        Add<LoadingManager>(loading, ("loadingScreen", screen), ("minLoadTime", 0.5f));

        Obj("AudioManager").AddComponent<AudioManager>();
        EventSystem();
    }

    private static void Hub()
    {
        var canvas = Obj("HubCanvas");
        // Only Puzzle is made with enlarge set to true.
        HubButton("Puzzle", canvas.transform, true, n => n.LoadScene("PuzzleGame"));
        HubButton("Create", canvas.transform, false, n => n.LoadScene("CustomizationMenu"));
        HubButton("Gallery", canvas.transform, false, n => n.LoadScene("Gallery"));
        HubButton("GridLevel", canvas.transform, false, n => n.LoadScene("GridPuzzle"));
        HubButton("ARTracker", canvas.transform, false, n => n.LoadScene("ImageTracking"));
        // The Quick buttons call HubNavigation methods directly instead of naming a scene.
        HubButton("QuickPuzzle", canvas.transform, false, n => n.PuzzleGame());
        HubButton("QuickCreate", canvas.transform, false, n => n.CreatePot());
        HubButton("Exit", canvas.transform, false, n => n.Exit());

        // btnMusica and btnSounds are children of btnOptions, and each has its own Animator; Show
        // prints every Animator's bools.
        var options = Obj("btnOptions", canvas.transform);
        Image(options, GameAssets.Blank);
        var optionsAnimator = options.AddComponent<Animator>();
        Add<btnOptions>(options, ("anim", optionsAnimator), ("_buttonScaleValue", 1.1f), ("clickSound", Sound("UI/Click")));
        var music = Obj("btnMusica", options.transform);
        Image(music, GameAssets.Blank);
        Add<btnMusica>(music, ("anim", music.AddComponent<Animator>()), ("_buttonScaleValue", 1.1f), ("clickSound", Sound("UI/Click")));
        var sounds = Obj("btnSounds", options.transform);
        Image(sounds, GameAssets.Blank);
        Add<btnSounds>(sounds, ("anim", sounds.AddComponent<Animator>()), ("_buttonScaleValue", 1.1f), ("clickSound", Sound("UI/Click")));
        EventSystem();
    }

    /// <summary>A hub button whose click calls its HubNavigation.</summary>
    public static HubNavigation HubButton(string name, Transform parent, bool enlarge, System.Action<HubNavigation> onClick)
    {
        var button = Button(name, parent);
        // The HubNavigation sits on the button's own object, and the listener passes it to
        // onClick.
        var navigation = Add<HubNavigation>(button.gameObject, ("_buttonScaleValue", 1.2f), ("enlarge", enlarge),
            ("gameSelectionSound", Sound("UI/GameSelection")));
        button.onClick.AddListener(() => onClick(navigation));
        return navigation;
    }

    private static void ImageTracking()
    {
        var target = Obj("ImageTarget");
        target.AddComponent<NYImageTracker>();
        target.AddComponent<NYImageTrackerEventHandler>();
        HubButton("Back", Obj("TrackingCanvas").transform, false, n => n.ReturnHub());
        Obj("EmergencyExit").AddComponent<EmergencyExit>();
        EventSystem();
    }
}

/// <summary>The splash animation clip: its end event calls the named method after its length.</summary>
public class SplashAnimation : MonoBehaviour
{
    [SerializeField] private float length = 1f;
    [SerializeField] private string eventName;
    private float timer;
    private bool fired;

    /// <summary>
    /// The timer counts every frame, and fired makes the message go only once: with a length of 1
    /// and 0.4 second frames it fires on the third frame, at 1.2 seconds.
    /// </summary>
    private void Update()
    {
        timer += Time.deltaTime;
        if (fired || timer < length) return;
        fired = true;
        gameObject.SendMessage(eventName);
    }
}
