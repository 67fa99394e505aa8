// The host: starts the intro or the game scene, then turns each typed line into what a user or the
// device does, runs frames of a fixed length, and prints what the scene shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

const float FrameLength = 0.05f;
string mode = args.FirstOrDefault();
// Only "intro" or "game" as the first argument is accepted; any other, or none, prints the usage
// and exits with code 1.
if (mode != "intro" && mode != "game")
{
    Console.WriteLine("usage: dotnet run --project example -- intro [--tutorial-done] | game");
    return 1;
}

// Exactly one of intro and game is set, and later branches test which is non-null to know the
// mode; "--tutorial-done" may appear anywhere among the arguments.
Intro intro = mode == "intro" ? SceneBuilder.Intro(args.Contains("--tutorial-done")) : null;
GameController game = mode == "game" ? SceneBuilder.Game() : null;
string usage = intro != null ? "commands: wait S, skip"
    : "commands: wait S, tap, walk deer|carriage, pole, take, tracker, pause, resume, menu, yes, no, restart, reward, rotate portrait|landscape";
// Each button with the panel it sits on: as in Unity, a button can be pressed only while it shows.
var buttons = new Dictionary<string, (Action press, GameObject on)>();
if (intro != null)
{
    // SceneBuilder creates the skip button hidden, so skip is refused while it stays hidden.
    buttons["skip"] = (intro.StartGame, intro.skipButton);
}
else
{
    Interface ui = Interface.instance;
    // A null panel leaves the button always pressable: the test below compares on?.activeSelf with
    // false, and null is not equal to false.
    buttons["tap"] = (game.StartDay, null);
    buttons["pole"] = (game.PlacePole, null);
    buttons["take"] = (game.TakePole, null);
    buttons["tracker"] = (game.CreateTracker, null);
    buttons["pause"] = (game.Pause, ui.pauseButtonPortrait);
    buttons["resume"] = (game.UnPause, ui.unPauseButtonPortrait);
    buttons["menu"] = (game.MainMenu, ui.pauseMenuPortrait);
    buttons["yes"] = (game.YesMenu, ui.surePortrait);
    buttons["no"] = (game.NoMenu, ui.surePortrait);
    buttons["restart"] = (game.WhiteRestart, ui.restartPortrait);
    // Raises game.reward directly; like restart, it is accepted only while the restart panel
    // shows.
    buttons["reward"] = (() => game.reward = true, ui.restartPortrait);
}
// How many analytics events, reported achievements and shown ads Status has already printed, so
// each call prints only what is new.
int events = 0;
int achievements = 0;
int ads = 0;
// This first frame runs Start on every active behaviour before the first report.
Engine.Frame(FrameLength);
Status();

string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // Splitting without empty entries and joining with single spaces lets "walk   deer" match the
    // command texts.
    string command = string.Join(" ", words);
    try
    {
        // The invariant culture parses "0.5" the same under any locale; a negative or unparsable
        // time falls through to the usage text.
        if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) && seconds >= 0)
        {
            // The count is seconds / FrameLength rounded to a whole number: wait 0.12 gives 2.4,
            // so 2 frames, and wait 0.02 gives none.
            for (int i = 0; i < Math.Round(seconds / FrameLength); i++)
            {
                Engine.Frame(FrameLength);
            }
        }
        else if (words.Length == 1 && buttons.ContainsKey(command) && buttons[command].on?.activeSelf == false)
        {
            Console.WriteLine("the " + command + " button isn't showing");
        }
        else if (words.Length == 1 && buttons.ContainsKey(command))
        {
            buttons[command].press();
            Engine.Frame(FrameLength);
        }
        else if (game != null && (command == "walk deer" || command == "walk carriage"))
        {
            Walk(words[1] == "deer");
        }
        else if (game != null && (command == "rotate portrait" || command == "rotate landscape"))
        {
            Screen.orientation = words[1] == "portrait" ? ScreenOrientation.Portrait : ScreenOrientation.LandscapeLeft;
            Engine.Frame(FrameLength);
        }
        else
        {
            // continue skips Status, so an unknown command prints only the usage.
            Console.WriteLine(usage);
            continue;
        }
    }
    catch (Exception e)
    {
        // As Unity's console would log it; the game goes on.
        Console.WriteLine("error: " + e.Message);
    }
    Status();
}
return 0;

// Holds the stick toward the deer or the carriage until it is reached or the day stops.
void Walk(bool toDeer)
{
    // A destroyed player compares equal to null here, so the walk ends if the player is removed.
    Movement player = UnityEngine.Object.FindObjectOfType<Movement>();
    while (player != null && game.gameInProgress && (!toDeer || game.alone))
    {
        GameObject target = toDeer ? UnityEngine.Object.FindObjectOfType<Deer>().gameObject : game.carriage;
        Vector3 to = target.transform.position - player.transform.position;
        // 0.3 exceeds one step at the player speed 5 set in SceneBuilder (5 × 0.05 = 0.25), so a
        // straight approach to a still target stops inside it.
        if (to.magnitude < 0.3f)
        {
            break;
        }
        // Each axis is the offset divided by the full distance: an offset of (3, 0, 4) gives 0.6
        // and 0.8.
        Input.axes["Horizontal"] = to.x / to.magnitude;
        Input.axes["Vertical"] = to.z / to.magnitude;
        Engine.Frame(FrameLength);
    }
    // Releases the stick on every way out, so later frames don't keep moving the player.
    Input.axes.Clear();
}

void Status()
{
    string scene = SceneManager.GetActiveScene().name;
    // Checks the scene name too: once another scene is active, intro is still set but only the
    // scene name is printed.
    if (intro != null && scene == "intro")
    {
        Console.WriteLine("scene: intro | skip button: " + (intro.skipButton.activeSelf ? "shown" : "hidden"));
    }
    else if (game != null && scene == "game")
    {
        Interface ui = Interface.instance;
        var panels = new (string name, GameObject panel)[]
        {
            ("restart", ui.restartPortrait), ("pause menu", ui.pauseMenuPortrait), ("confirmation", ui.surePortrait),
            ("tracker", ui.trackerPortrait), ("blizzard", game.blizzard), ("loading", ui.loadingPortrait)
        };
        // The first field is the first Text found under the canvas, its own components before its
        // children in order; poles counts the pole bars showing, and the orientation comes from
        // whether the portrait layout is active.
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
            "scene: game | {0} | time {1:0.00} | distance {2:0.00} | poles {3} | {4}, camera {5:0.00} | banner {6} | showing: {7}",
            game.canvas.gameObject.GetComponentsInChildren<UnityEngine.UI.Text>()[0].text, ui.TimeBarGet(), ui.DistanceBarGet(),
            ui.poleBarPortrait.Count(b => b.activeSelf), ui.portrait.activeSelf ? "portrait" : "landscape",
            Camera.main.orthographicSize, Ads.instance.bannerShown ? "on" : "off",
            string.Join(", ", panels.Where(p => p.panel.activeSelf).Select(p => p.name).DefaultIfEmpty("-"))));
    }
    else
    {
        Console.WriteLine("scene: " + scene);
    }
    foreach (var e in Analytics.events.Skip(events))
    {
        Console.WriteLine("  event " + e.name + " " + string.Join(", ", e.data.Select(d => d.Key + "=" + d.Value)));
    }
    foreach (string a in Achievement.reported.Skip(achievements))
    {
        Console.WriteLine("  achievement " + a);
    }
    // One line is printed however many ads were shown since the last status.
    if (Ads.instance != null && Ads.instance.adsShown > ads)
    {
        Console.WriteLine("  ad shown");
    }
    events = Analytics.events.Count;
    achievements = Achievement.reported.Count;
    // In intro mode there is no Ads object, so the counter stays 0.
    ads = Ads.instance != null ? Ads.instance.adsShown : 0;
}
