/*
 * Drives the game scene frame by frame and checks several areas: day setup, the day clock, the
 * journey home and its difficulty scaling, winning, restarts and rewards. It also covers poles,
 * the tracker, pause, menus, screen orientation and the ad banner. Each test builds a fresh scene
 * with Play.Game, which applies inspector overrides before the first frame, then moves time
 * forward with Play.Run in fixed 0.05 second frames. Results are read back through the Interface
 * and Ads singletons, Achievement.reported, Analytics.events and the active scene name, so each
 * assertion depends on the calls and frames before it happening in the order written.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>What the host does between frames: time passing, taps, the player's walks.</summary>
public static class Play
{
    public static void Run(float seconds)
    {
        // The frame count is seconds / 0.05 rounded, so Run(0.6f) steps 12 frames and Run(121)
        // steps 2420, while a duration under half a frame steps none.
        for (int i = 0; i < System.Math.Round(seconds / 0.05f); i++)
        {
            Engine.Frame(0.05f);
        }
    }

    /// <summary>The game scene after its first frame; setup sets inspector values before Start.</summary>
    public static GameController Game(System.Action<GameController> setup = null)
    {
        GameController game = SceneBuilder.Game();
        setup?.Invoke(game);
        // One 0.05 second frame lets Start run with whatever setup changed before the test
        // inspects the scene.
        Run(0.05f);
        return game;
    }

    /// <summary>The player steps onto the deer, then both onto the carriage; the journey starts.</summary>
    public static void LeadDeerHome(GameController game)
    {
        Transform player = Object.FindObjectOfType<Movement>().transform;
        Transform deer = Object.FindObjectOfType<Deer>().transform;
        player.position = deer.position;
        // Two frames standing on the deer come before moving both to the carriage, and the twelve
        // frames after that let the journey begin.
        Run(0.1f);
        player.position = deer.position = game.carriage.transform.position;
        Run(0.6f);
    }

    /// <summary>
    /// About seven seconds of travel after the deer reaches the carriage; JourneyDrainsTheDistance
    /// expects this to leave 270 to 290 of the starting 400 and to advance to the next day.
    /// </summary>
    public static void SurviveDay(GameController game)
    {
        game.StartDay();
        LeadDeerHome(game);
        Run(7);
    }

    public static void LoseDay(GameController game)
    {
        game.StartDay();
        // 121 seconds runs past the 120-second day clock that StartedDayDrainsTheClock measures,
        // so the day ends in game over.
        Run(121);
    }

    public static string DayText(GameController game)
    {
        // Takes the first Text under the canvas, which the tests expect to hold the day label such
        // as "Day 1".
        return game.canvas.gameObject.GetComponentsInChildren<UnityEngine.UI.Text>()[0].text;
    }

    public static float LastEvent(string name, string key)
    {
        // Uses the newest event with that name and casts its value for key to float; Last throws
        // if no such event was recorded.
        return (float)Analytics.events.Last(e => e.name == name).data[key];
    }
}

/// <summary>
/// Tests share singletons and recorded lists between them, so they depend on running one at a time,
/// as the assembly setting in IntroTests arranges.
/// </summary>
public class GameTests
{
    [Fact]
    public void DaySetupPlacesTheDayAndRequestsAdsBannerAndTheme()
    {
        // An easterChance of 100 makes the easter egg certain, so the Find below does not depend
        // on chance.
        GameController game = Play.Game(g => g.easterChance = 100);
        Vector3 deer = Object.FindObjectOfType<Deer>().transform.position;
        // The larger of |x| and |z| being 10 puts the deer on the edge of a square 10 units out,
        // whichever side it lands on.
        Assert.Equal(10, System.Math.Max(System.Math.Abs(deer.x), System.Math.Abs(deer.z)), 3);
        Assert.Equal(21, game.otherObjects.Count);
        Assert.NotNull(GameObject.Find("EasterEgg(Clone)"));
        Assert.NotNull(GameObject.Find("TrackerPickUp(Clone)"));
        Assert.Equal("Day 1", Play.DayText(game));
        Assert.True(Ads.instance.adLoaded && Ads.instance.bannerShown);
        // With the default dpi the banner pushes the bars down 100; BannerMovesTheBarsDown covers
        // other dpi values.
        Assert.Equal(-100, Interface.instance.needToMoveDownWhenBannerAppears[0].anchoredPosition.y);
        Assert.Equal("theme1", Object.FindObjectOfType<AudioSource>().clip.name);
        Play.Run(1);
        Assert.Equal(-2, Camera.main.transform.position.z);
    }

    [Fact]
    public void StartedDayDrainsTheClockThenBlizzardThenGameOver()
    {
        GameController game = Play.Game();
        game.StartDay();
        Assert.Equal("deerNeeded", game.carriage.GetComponent<Animator>().triggers.Single());
        // After 100 of 120 seconds the bar reads 20/120, about 0.17; the blizzard follows by 111
        // seconds and game over by 121.
        Play.Run(100);
        Assert.Equal(20f / 120, Interface.instance.TimeBarGet(), 2);
        Assert.False(game.blizzard.activeSelf);
        Play.Run(11);
        Assert.True(game.blizzard.activeSelf);
        Assert.False(Interface.instance.restartPortrait.activeSelf);
        Play.Run(10);
        Assert.True(game.gameOver);
        Assert.True(Interface.instance.restartPortrait.activeSelf && Interface.instance.restartLandscape.activeSelf);
        // Losing without having touched the deer reports only TERRIBLE;
        // TimeOutWhileLeadingTheDeerIsClumsy gets CLUMSY instead.
        Assert.Equal(new[] { "ACHIEVEMENT_ID_TERRIBLE" }, Achievement.reported);
    }

    [Fact]
    public void TimeOutWhileLeadingTheDeerIsClumsy()
    {
        GameController game = Play.Game();
        game.StartDay();
        Transform player = Object.FindObjectOfType<Movement>().transform;
        // Standing on the deer without reaching the carriage turns the timeout into the clumsy
        // case.
        player.position = Object.FindObjectOfType<Deer>().transform.position;
        Play.Run(121);
        Assert.Equal(new[] { "ACHIEVEMENT_ID_CLUMSY" }, Achievement.reported);
    }

    [Fact]
    public void JourneyDrainsTheDistanceAndTheNextDayIsHarder()
    {
        GameController game = Play.Game();
        Play.SurviveDay(game);
        float left = Play.LastEvent("nextDay", "distanceTillEnd");
        // The start distance is 400, since the bar reads left / 400, and about seven seconds of
        // travel leave 270 to 290.
        Assert.InRange(left, 270, 290);
        Assert.Equal(left / 400, Interface.instance.DistanceBarGet(), 4);
        Assert.StartsWith("ACHIEVEMENT_ID_SPRINTER +", Achievement.reported.Single());
        // The number after '+' is the distance covered this day, 400 - left, allowed to fall up to
        // 2 short of it.
        Assert.InRange(int.Parse(Achievement.reported.Single().Split('+')[1]), 400 - left - 2, 400 - left);
        Assert.Equal("Day 2", Play.DayText(game));
        // Difficulty rises as the distance left shrinks: with left = 280, deerRadius = 2000/280 +
        // 5 ≈ 12.14, up from 10 at left = 400.
        Assert.Equal(2000 / left + 5, game.deerRadius, 3);
        CameraFollow follow = Camera.main.GetComponent<CameraFollow>();
        // Camera speed, the direction-change range and the tracker radius follow the same 1/left
        // form; at left = 400 the speed is 666.67/400 + 8.33 = 10.
        Assert.Equal(666.6667f / left + 8.333333f, follow.speed, 3);
        Assert.Equal(1066.6666f / left - 0.6666667f, follow.changeDirectionRange.x, 3);
        Assert.Equal(2666.6667f / left + 3.3333333f, follow.changeDirectionRange.y, 3);
        game.StartDay();
        game.CreateTracker();
        // The radius is read from the foundTracker event that CreateTracker logs.
        Assert.Equal(1333.3333f / left + 1.6666667f, Play.LastEvent("foundTracker", "trackerRadius"), 3);
    }

    [Fact]
    public void DifficultyIsCappedOnceTheDistanceLeftIsShort()
    {
        // Starting at 150 leaves at most 100 after the day's travel, where the difficulty values
        // are expected to stop rising.
        GameController game = Play.Game(g => g.distance = 150);
        Play.SurviveDay(game);
        Assert.InRange(Play.LastEvent("nextDay", "distanceTillEnd"), 1, 100);
        // Each capped value equals its formula at left = 100: 2000/100 + 5 = 25, 666.67/100 + 8.33
        // = 15, 1066.67/100 - 0.67 = 10, 2666.67/100 + 3.33 = 30 and 1333.33/100 + 1.67 = 15.
        Assert.Equal(25, game.deerRadius);
        CameraFollow follow = Camera.main.GetComponent<CameraFollow>();
        Assert.Equal(15, follow.speed);
        Assert.Equal(new Vector2(10, 30), follow.changeDirectionRange);
        game.CreateTracker();
        Assert.Equal(15, Play.LastEvent("foundTracker", "trackerRadius"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void WinningUnlocksByLayoutAndPolesThenFadesToTheCutscene(bool landscapeWithPole)
    {
        // A distance of 20 is covered within the 2.1 seconds after the deer reaches the carriage,
        // so the journey ends in a win.
        GameController game = Play.Game(g => g.distance = 20);
        if (landscapeWithPole)
        {
            Screen.orientation = ScreenOrientation.LandscapeLeft;
            // Landscape with a placed pole expects FULLHD_GAMER in place of SMARTPHONE_GAMER and
            // NINJA, which the portrait run without poles expects.
            game.PlacePole();
        }
        game.StartDay();
        Play.LeadDeerHome(game);
        Play.Run(1.5f);
        string[] expected = landscapeWithPole
            ? new[] { "ACHIEVEMENT_ID_WINNER", "ACHIEVEMENT_ID_IM_FAST +1", "ACHIEVEMENT_ID_FULLHD_GAMER" }
            : new[] { "ACHIEVEMENT_ID_WINNER", "ACHIEVEMENT_ID_IM_FAST +1", "ACHIEVEMENT_ID_SMARTPHONE_GAMER", "ACHIEVEMENT_ID_NINJA" };
        Assert.Equal(expected, Achievement.reported);
        // The win fires WhiteIn twice and hides the banner by the time the cutscene scene is
        // active.
        Assert.Equal(new[] { "WhiteIn", "WhiteIn" }, game.whiteCamera.triggers);
        Assert.False(Ads.instance.bannerShown);
        Assert.Equal("cutscene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void RestartAfterGameOverGoesBackToDayOneWithAnAd()
    {
        GameController game = Play.Game();
        Play.SurviveDay(game);
        game.CreateTracker();
        game.PlacePole();
        // The pole object is kept so it can still be checked after the restart empties
        // placedPoles.
        GameObject pole = game.placedPoles[0];
        Play.LoseDay(game);
        game.WhiteRestart();
        Play.Run(0.6f);
        Assert.False(game.gameOver);
        Assert.Equal("Day 1", Play.DayText(game));
        Assert.Equal(1, Interface.instance.DistanceBarGet());
        // Day-one difficulty at the full 400 distance: 2000/400 + 5 = 10 and 666.67/400 + 8.33 =
        // 10.
        Assert.Equal(10, game.deerRadius);
        Assert.Equal(10, Camera.main.GetComponent<CameraFollow>().speed);
        // Restarting after game over shows one ad, whereas the reward continue in
        // RewardContinuesTheDay shows none.
        Assert.Equal(1, Ads.instance.adsShown);
        Assert.Equal(5, game.poleCount);
        Assert.True(Interface.instance.poleBarPortrait.All(b => b.activeSelf));
        Assert.False(pole.activeSelf);
        Assert.Empty(game.placedPoles);
        // The tracker picked up on day one is gone after the restart, and a new pickup is placed.
        Assert.False(Interface.instance.trackerPortrait.activeSelf);
        Assert.NotNull(GameObject.Find("TrackerPickUp(Clone)"));
        Assert.False(Interface.instance.restartPortrait.activeSelf);
    }

    [Fact]
    public void WhiteRestartIsRefusedWhileLoadingOrAlreadyPending()
    {
        GameController game = Play.Game();
        Play.LoseDay(game);
        Interface.instance.Loading(true);
        Assert.True(Interface.instance.loadingPortrait.activeSelf);
        // While the loading panel is up WhiteRestart does nothing, so a second later the game is
        // still over.
        game.WhiteRestart();
        Play.Run(1);
        Assert.True(game.gameOver);
        Interface.instance.Loading(false);
        game.WhiteRestart();
        game.WhiteRestart();
        Play.Run(1);
        // Two calls in a row still give one WhiteIn trigger, and gameOver is logged only once
        // across the loss and all restart attempts.
        Assert.Single(game.whiteCamera.triggers);
        Assert.Single(Analytics.events, e => e.name == "gameOver");
    }

    [Fact]
    public void RewardContinuesTheDayWithMoreTimeAndNoAd()
    {
        GameController game = Play.Game();
        Play.SurviveDay(game);
        float distance = Interface.instance.DistanceBarGet();
        Play.LoseDay(game);
        // Setting reward after game over continues the same day one frame later, with the same
        // distance and no ad.
        game.reward = true;
        Play.Run(0.05f);
        Assert.False(game.gameOver);
        Assert.Equal("Day 2", Play.DayText(game));
        Assert.Equal(distance, Interface.instance.DistanceBarGet());
        // The continued day gets 150 seconds on the clock, 30 more than the 120 of a normal day.
        Assert.Equal(150, game.cDayTime);
        Assert.Equal(0, Ads.instance.adsShown);
        Assert.Equal("gameOverWithAd", Analytics.events.Last().name);
    }

    [Fact]
    public void PolesTurnTheirBarsOffAndOnAndGoBackToThePoolAfterTheDay()
    {
        GameController game = Play.Game();
        game.PlacePole();
        game.PlacePole();
        game.TakePole();
        // Five poles start in the pool, and two placed with one taken back leaves four, so only
        // the last landscape bar is off.
        Assert.Equal(new[] { true, true, true, true, false }, Interface.instance.poleBarLandscape.Select(b => b.activeSelf));
        GameObject[] placed = game.placedPoles.ToArray();
        Assert.Equal(2, placed.Count(p => p.activeSelf));
        Play.SurviveDay(game);
        Assert.Empty(game.placedPoles);
        Assert.DoesNotContain(placed, p => p.activeSelf);
        game.PlacePole();
        // Clearing the placed poles at the end of the day does not add them back to the count, so
        // it goes from four to three, and the active pole is one of the earlier objects reused.
        Assert.Equal(3, game.poleCount);
        Assert.Contains(game.placedPoles.Single(p => p.activeSelf), placed);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(100)]
    public void TrackerPointsToTheDeerAndMayBeLostOnALaterDay(int chanceToLose)
    {
        // Values of 0 and 100 make keeping or losing the tracker at the next day certain.
        GameController game = Play.Game(g => g.chanceToLose = chanceToLose);
        game.CreateTracker();
        Play.Run(0.05f);
        Assert.Null(GameObject.Find("TrackerPickUp(Clone)"));
        Vector3 d = Object.FindObjectOfType<Deer>().transform.position - Object.FindObjectOfType<Movement>().transform.position;
        // The arrow's z rotation is the angle of the player-to-deer vector on the ground plane,
        // atan2(dz, dx) in degrees, so a deer straight along +z from the player gives 90.
        Assert.Equal(Mathf.Atan2(d.z, d.x) * Mathf.Rad2Deg, Interface.instance.trackerPortrait.transform.eulerAngles.z, 3);
        Assert.True(Interface.instance.trackerLandscape.activeSelf);
        Play.SurviveDay(game);
        bool lost = chanceToLose == 100;
        // When lost, the arrow hides and a new pickup spawns; when kept, the arrow stays and no
        // pickup appears.
        Assert.Equal(!lost, Interface.instance.trackerPortrait.activeSelf);
        Assert.Equal(lost, GameObject.Find("TrackerPickUp(Clone)") != null);
    }

    [Fact]
    public void PauseFreezesClockAnimatorsAndParticlesUntilResumed()
    {
        GameController game = Play.Game();
        game.Pause();
        game.UnPause();
        Play.Run(1);
        // The clock only runs once a day is started, so pausing and resuming before StartDay
        // leaves the bar full.
        Assert.Equal(1, Interface.instance.TimeBarGet());
        game.StartDay();
        Play.Run(1);
        game.Pause();
        float time = Interface.instance.TimeBarGet();
        Play.Run(5);
        // Five paused seconds leave the time bar exactly where it was.
        Assert.Equal(time, Interface.instance.TimeBarGet());
        Assert.True(Interface.instance.pauseMenuPortrait.activeSelf && Interface.instance.unPauseButtonLandscape.activeSelf);
        Animator animator = Object.FindObjectOfType<Movement>().GetComponent<Animator>();
        ParticleSystem particles = Object.FindObjectOfType<ParticleSystem>();
        Assert.False(animator.enabled);
        Assert.True(particles.isPaused);
        game.UnPause();
        Play.Run(1);
        Assert.True(Interface.instance.TimeBarGet() < time);
        Assert.True(animator.enabled && !particles.isPaused);
        Assert.False(Interface.instance.pauseMenuPortrait.activeSelf);
        // AllTogether starts the journey without walking the deer; the distance bar still drops
        // below 1 after a pause and resume, so resuming restarts travel.
        game.AllTogether();
        game.Pause();
        Play.Run(1);
        game.UnPause();
        Play.Run(1);
        Assert.True(Interface.instance.DistanceBarGet() < 1);
    }

    [Fact]
    public void PauseIsRefusedAtGameOver()
    {
        GameController game = Play.Game();
        Play.LoseDay(game);
        game.Pause();
        // Pause has no effect once the game is over: the flag stays false and no menu opens.
        Assert.False(game.pause);
        Assert.False(Interface.instance.pauseMenuPortrait.activeSelf);
    }

    [Fact]
    public void MainMenuAsksFirstNoGoesBackYesLoadsTheMenu()
    {
        GameController game = Play.Game();
        game.Pause();
        game.MainMenu();
        Assert.True(Interface.instance.surePortrait.activeSelf);
        Assert.False(Interface.instance.pauseMenuLandscape.activeSelf);
        // MainMenu swaps the pause menu for a confirmation panel in both layouts, and NoMenu swaps
        // back.
        game.NoMenu();
        Assert.False(Interface.instance.sureLandscape.activeSelf);
        Assert.True(Interface.instance.pauseMenuPortrait.activeSelf);
        game.MainMenu();
        game.YesMenu();
        Assert.Equal("menu", SceneManager.GetActiveScene().name);
        Assert.False(Ads.instance.bannerShown);
    }

    [Fact]
    public void TurningTheDeviceSwapsTheLayoutAndCameraSize()
    {
        Play.Game();
        Interface ui = Interface.instance;
        Assert.True(ui.portrait.activeSelf && !ui.landscape.activeSelf);
        // Portrait sizes the camera so 8 units span the 1080-pixel width: 8/1080 × 1920/2 ≈ 7.11,
        // giving 2 × 7.11 / 1920 ≈ 0.0074 units per pixel.
        Assert.Equal(8f / 1080 * 1920 / 2, Camera.main.orthographicSize, 4);
        Assert.Equal(2 * Camera.main.orthographicSize / 1920, ui.UnitsPerPixel(Camera.main), 5);
        Screen.orientation = ScreenOrientation.LandscapeRight;
        // One frame after the orientation changes, the layouts swap and landscape uses a fixed
        // size of 5.
        Play.Run(0.05f);
        Assert.True(ui.landscape.activeSelf && !ui.portrait.activeSelf);
        Assert.Equal(5, Camera.main.orthographicSize);
    }

    [Theory]
    [InlineData(100, 50)]
    [InlineData(700, 200)]
    public void BannerMovesTheBarsDownOnceByTheDpiBucket(float dpi, float height)
    {
        // Screen.dpi is set in setup so it is in place before the first frame; a dpi of 100 moves
        // the bars down 50, and 700 moves them down 200.
        Play.Game(g => Screen.dpi = dpi);
        Ads.instance.RequestBanner();
        Play.Run(0.05f);
        Assert.All(Interface.instance.needToMoveDownWhenBannerAppears, rt => Assert.Equal(-height, rt.anchoredPosition.y));
    }
}
