// The host's part of loading a scene: what the intro and game scene files would hold (objects,
// components, inspector values, prefabs, placeholder art and clips), built from the game's classes.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public static class SceneBuilder
{
    /// <summary>
    /// Stores the tutorial flag under tutorialCompleted before the scene wakes; StartScene runs
    /// Intro's Awake, and Start follows on the host's first frame.
    /// </summary>
    public static Intro Intro(bool tutorialCompleted)
    {
        Engine.Reset();
        PlayerPrefs.SetInt("tutorialCompleted", tutorialCompleted ? 1 : 0);
        Intro intro = new GameObject("Intro").AddComponent<Intro>();
        intro.time = 3;
        intro.gameScene = "game";
        intro.tutorialScene = "tutorial";
        intro.skipButton = new GameObject("Skip");
        intro.skipButton.SetActive(false);
        Engine.StartScene("intro");
        return intro;
    }

    /// <summary>
    /// The game scene on a portrait 1080x1920 phone at 420 dpi, the player signed in.
    /// </summary>
    public static GameController Game()
    {
        // Unlike Intro, this also empties the analytics, achievement and axis records, so the
        // host's counters start from nothing.
        Engine.Reset();
        Analytics.events.Clear();
        Achievement.reported.Clear();
        Input.axes.Clear();
        Screen.width = 1080;
        Screen.height = 1920;
        Screen.dpi = 420;
        Screen.orientation = ScreenOrientation.Portrait;
        // Signed in, so the achievement calls get recorded.
        Social.localUser.authenticated = true;

        GameObject cameraObject = new GameObject("Main Camera");
        cameraObject.AddComponent<Camera>();
        // The camera picks a new aim after a random 2 to 10 seconds each time and moves toward it
        // at 10 units a second.
        CameraFollow follow = cameraObject.AddComponent<CameraFollow>();
        follow.speed = 10;
        follow.changeDirectionRange = new Vector2(2, 10);

        Canvas canvas = new GameObject("Canvas").AddComponent<Canvas>();
        Interface ui = new GameObject("Interface").AddComponent<Interface>();
        // Portrait is built before Landscape; the two returned top bars are what moves down for
        // the banner.
        ui.needToMoveDownWhenBannerAppears = new[] { Layout(ui, "Portrait", canvas), Layout(ui, "Landscape", canvas) };

        // The holder is inactive, so its children are inactive in the hierarchy: their behaviours
        // never run and FindObjectOfType skips them. A copy made by Instantiate keeps the prefab's
        // own active flag, which is on, and has no parent, so it runs.
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        GameController game = new GameObject("GameController").AddComponent<GameController>();
        game.dayTime = 120;
        game.dayIncrease = 30;
        game.distance = 400;
        game.timeAcceleration = 20;
        game.canvas = canvas;
        game.startTextPrefab = Child("StartText", prefabs);
        game.startTextPrefab.AddComponent<Animator>();
        // Text is added before Shadow, so the first Text found below a copy is the one named Text.
        Child("Text", game.startTextPrefab).AddComponent<Text>();
        Child("Shadow", game.startTextPrefab).AddComponent<Text>();
        game.trackerPickUpPrefab = Child("TrackerPickUp", prefabs);
        game.whiteCamera = Child("White", cameraObject).AddComponent<Animator>();
        game.cameraObject = cameraObject;
        game.playerPrefab = Child("Player", prefabs);
        // With the host's 0.05 s frames this moves the player 0.25 units per frame at full stick.
        game.playerPrefab.AddComponent<Movement>().speed = 5;
        game.playerPrefab.AddComponent<Animator>();
        Child("Steps", game.playerPrefab).AddComponent<ParticleSystem>();
        game.startPos = new Vector3(0, 0, -2);
        game.carriagePrefab = Child("Carriage", prefabs);
        game.carriagePrefab.AddComponent<Animator>();
        game.startPos2 = Vector3.zero;
        game.deerPrefab = Child("Deer", prefabs);
        Deer deer = game.deerPrefab.AddComponent<Deer>();
        deer.speed = 6;
        deer.reach = 1.5f;
        game.deerPrefab.AddComponent<Animator>();
        game.allTogetherPrefab = Child("AllTogether", prefabs);
        game.allTogetherPrefab.AddComponent<Animator>();
        game.allTogetherPrefab.AddComponent<ParticleSystem>();
        game.chanceToLose = 30;
        game.otherObjects = new List<GameObject>();
        game.placedPoles = new List<GameObject>();
        // The blizzard is a scene object, not a prefab, and starts hidden.
        game.blizzard = new GameObject("Blizzard");
        game.blizzard.SetActive(false);
        game.poleCount = 5;
        game.treeCount = 20;
        game.treePrefab = new[] { Child("Pine", prefabs), Child("Fir", prefabs) };
        game.easterEggPrefab = Child("EasterEgg", prefabs);
        game.easterChance = 20;
        game.easterRadius = 15;

        new GameObject("Pool").AddComponent<PoolForPoles>().polePrefab = Child("Pole", prefabs);
        new GameObject("Ads").AddComponent<Ads>();
        GameObject audio = new GameObject("Audio");
        audio.AddComponent<AudioSource>();
        // Audio.LevelTheme takes (day - 1) % 2: day 1 plays theme1, day 2 theme2, day 3 theme1
        // again.
        audio.AddComponent<Audio>().themes = new[] { new AudioClip { name = "theme1" }, new AudioClip { name = "theme2" } };
        // LocalizationManager reads this file from the program's base directory while StartScene
        // wakes it, so the file must be there or starting the scene fails.
        new GameObject("Localization").AddComponent<LocalizationManager>().fileName = "localizedText_en.txt";

        // Awake runs on the active behaviours in the order they were created here, so Interface
        // wakes before GameController, and the pool, ads, audio and localization after it.
        Engine.StartScene("game");
        return game;
    }

    /// <summary>
    /// One layout under the canvas, hidden until Interface shows it: each of Interface's fields named
    /// for the side gets its object, five pole bars or an Image. Of the panels only the pause button
    /// shows at first; the trackers carry a Tracker. Returns the bar that moves down for the banner.
    /// </summary>
    private static RectTransform Layout(Interface ui, string side, Canvas canvas)
    {
        GameObject root = Child(side, canvas.gameObject);
        root.SetActive(false);
        // Takes Interface's public fields whose names end in the side, such as
        // pauseButtonPortrait, plus the field named for the side in lower case, which gets the
        // root itself.
        foreach (FieldInfo f in typeof(Interface).GetFields().Where(f => f.Name.EndsWith(side) || f.Name == side.ToLower()))
        {
            if (f.Name == side.ToLower())
            {
                f.SetValue(ui, root);
            }
            else if (f.FieldType == typeof(Image))
            {
                f.SetValue(ui, Child(f.Name, root).AddComponent<Image>());
            }
            else if (f.FieldType == typeof(GameObject[]))
            {
                // Five children named after the field with 0 to 4 appended, such as
                // poleBarPortrait0.
                f.SetValue(ui, Enumerable.Range(0, 5).Select(i => Child(f.Name + i, root)).ToArray());
            }
            else
            {
                // Any other matching field is taken to be a GameObject; SetValue throws for a
                // field of another type.
                GameObject panel = Child(f.Name, root);
                // Only panels whose names start with pauseButton show at first.
                panel.SetActive(f.Name.StartsWith("pauseButton"));
                if (f.Name.StartsWith("tracker"))
                {
                    panel.AddComponent<Tracker>();
                }
                f.SetValue(ui, panel);
            }
        }
        return Child("TopBar" + side, root).AddComponent<RectTransform>();
    }

    private static GameObject Child(string name, GameObject parent)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        // The child keeps its own active flag, on by default, and counts as active only while
        // every parent is.
        return child;
    }
}
