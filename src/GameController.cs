/*
 * Runs one game scene as a single shared instance. It spawns the player, carriage, deer, trees, an
 * optional bonus object and a tracker pickup, runs the day countdown, and decides what happens
 * when the day ends. StartGame builds a level, Update drives the countdown, and Restart destroys
 * every object it tracks before calling StartGame again. After AllTogether spawns the combined
 * group, Update runs a faster clock that also uses up the remaining distance, until Win loads the
 * cutscene. Difficulty, camera settings and day number carry over between days and are reset only
 * when a game over is restarted without a reward.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake. Any later GameController destroys its own GameObject, so other
    /// scripts reach the live one through this field.
    /// </summary>
    public static GameController instance = null;
    public static GameController Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Length of a day in seconds of countdown. cDayTime holds what is left, and the time bar shows
    /// cDayTime / dayTime, so 45 of 60 seconds left gives 0.75.
    /// </summary>
    public float dayTime;
    [HideInInspector]
    public float cDayTime;
    /// <summary>
    /// Extra seconds added only on a rewarded restart, so the ratio cDayTime / dayTime starts above
    /// 1 on that day.
    /// </summary>
    public int dayIncrease;
    /// <summary>
    /// Full journey length. cDistance is what remains and carries over between days; pDistance
    /// keeps the last value seen before the group started moving.
    /// </summary>
    public float distance;
    private float cDistance;
    private float pDistance;
    /// <summary>
    /// Multiplier used during the journey: both the clock and the remaining distance drop by
    /// timeAcceleration per second.
    /// </summary>
    public float timeAcceleration;

    public float increaseSpeedTime;

    public GameObject restartButton;

    public Canvas canvas;
    public GameObject startTextPrefab;
    private Animator startTextAnimator;

    public GameObject trackerPickUpPrefab;
    private GameObject tracker;
    private bool hasTracker;

    public Animator whiteCamera;

    public GameObject cameraObject;
    public GameObject playerPrefab;
    public Vector3 startPos;
    public GameObject carriagePrefab;
    public Vector3 startPos2;
    public GameObject deerPrefab;
    public GameObject allTogetherPrefab;
    private GameObject allTogether;
    [HideInInspector]
    public float deerRadius;

    /// <summary>
    /// Percent chance, compared against a draw from 0 to 99, that a tracker held from the previous
    /// day is lost.
    /// </summary>
    public int chanceToLose;

    private float trackerRadius;

    private float cameraSpeed;
    private Vector2 cameraDelay;
    private CameraFollow cameraFollow;

    /// <summary>
    /// Coefficients for the camera speed and direction-change range that Restart derives from the
    /// remaining distance.
    /// </summary>
    private const float cA = 666.6667f;
    private const float cB = 8.333333f;

    private const float cdlA = 1066.6666f;
    private const float cdlB = -0.6666667f;

    private const float cduA = 2666.6667f;
    private const float cduB = 3.3333333f;

    [HideInInspector]
    public bool gameOver;
    /// <summary>
    /// Set by GameOver. It blocks Pause and selects the losing branch in Restart.
    /// </summary>
    [HideInInspector]
    public bool gameInProgress;
    [HideInInspector]
    public bool reward;
    private bool rewardedRestart;
    /// <summary>
    /// Cleared by FoundDeer and set back on every Restart.
    /// </summary>
    [HideInInspector]
    public bool alone = true;
    /// <summary>
    /// Guards against queuing a second Restart while the fade is running.
    /// </summary>
    private bool restart;
    [HideInInspector]
    public bool pause;
    /// <summary>
    /// Value of gameInProgress saved by Pause and restored by UnPause.
    /// </summary>
    private bool inProgressBeforePause;

    private GameObject player;
    [HideInInspector]
    public GameObject carriage;
    private GameObject deer;
    [HideInInspector]
    public List<GameObject> otherObjects;
    [HideInInspector]
    public List<GameObject> placedPoles;
    private Movement playerScript;
    /// <summary>
    /// Filled as objects spawn, so Pause can freeze everything at once. Entries of destroyed
    /// objects stay here until Restart clears the lists.
    /// </summary>
    private List<Animator> animators = new List<Animator>();
    private List<ParticleSystem> particleSystems = new List<ParticleSystem>();
    public GameObject blizzard;

    /// <summary>
    /// Poles in hand. Interface uses this number directly as an index into its pole icon arrays.
    /// </summary>
    public int poleCount;
    private bool polesPlaced;

    public int treeCount;
    public GameObject[] treePrefab;

    public GameObject easterEggPrefab;
    public int easterChance;
    public float easterRadius;

    private float levelStart;

    /// <summary>
    /// Counts days within one run. Only a game over without a reward resets it to 1.
    /// </summary>
    private int dayNumber = 1;

    private void Awake()
    {
        // Refreshed before Start reads the RemoteTuning minimum radii.
        RemoteTuning.UpdateSettings();

        //Making GameController as a Singleton
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
        }
    }

    /// <summary>
    /// Marks the run lost and shows the restart button; the level stays as it is until Restart
    /// runs. Which achievement unlocks depends on whether the player's Movement still holds a deer
    /// reference.
    /// </summary>
    private void GameOver()
    {
        if (playerScript.deer != null)
        {
            Achievement.unlockAchievement("ACHIEVEMENT_ID_CLUMSY", Social.localUser.authenticated);
        }
        else
        {
            Achievement.unlockAchievement("ACHIEVEMENT_ID_TERRIBLE", Social.localUser.authenticated);
        }

        gameOver = true;
        Interface.instance.RestartButton(true);
    }

    private void Restart()
    {
        // The way to clean up everything in this game

        if (allTogether != null)
        {
            // When the group exists, SpawnAllTogether has already destroyed the player, deer and
            // carriage, so only the group object needs removing.
            Destroy(allTogether);
            allTogether = null;
        }
        else
        {
            Destroy(player);
            Destroy(deer);
            Destroy(carriage);
        }

        for (int i = 0; i < otherObjects.Count; i++)
        {
            Destroy(otherObjects[i]);
        }

        for (int i = 0; i < placedPoles.Count; i++)
        {
            // Poles go back to the pool instead of being destroyed.
            PoolForPoles.instance.Destroy(placedPoles[i]);
        }

        placedPoles.Clear();
        animators.Clear();
        particleSystems.Clear();

        otherObjects.Clear();

        // Every restart begins with a full day. The rewarded branch below overrides this with a
        // longer one.
        cDayTime = dayTime;

        // Here we control the difficulty settings

        if (!gameOver)
        {
            //Calculating the difficulty
            deerRadius = RemoteTuning.dA / cDistance + RemoteTuning.dB;
            // The radius grows as cDistance shrinks, because cDistance is the divisor, and is
            // capped at the tuned maximum. The tracker radius below follows the same rule.
            deerRadius = deerRadius > RemoteTuning.maxDeerRadius ? RemoteTuning.maxDeerRadius : deerRadius;

            // Only a completed day advances the counter.
            dayNumber++;

            //Analytics - the way to collect all data from the game  
            Analytics.CustomEvent("nextDay", new Dictionary<string, object>
        {
            {"day", "Day " + dayNumber},
            {"distanceTillEnd", cDistance},
            {"inGameTime", Time.time - levelStart}
        });

            trackerRadius = RemoteTuning.tA / cDistance + RemoteTuning.tB;
            trackerRadius = trackerRadius > RemoteTuning.maxTrackerRadius ? RemoteTuning.maxTrackerRadius : trackerRadius;

            // Camera speed rises as less distance remains. With 200 left it is 666.6667 / 200 +
            // 8.333333 = 11.67, and with 100 left it reaches the cap of 15.
            cameraFollow.speed = cA / cDistance + cB;
            cameraFollow.speed = cameraFollow.speed > 15f ? 15f : cameraFollow.speed;

            // The direction-change range widens the same way. At 200 left, dl = 4.67 and du =
            // 16.67; at 100 left they reach their caps of 10 and 30.
            float dl = cdlA / cDistance + cdlB;
            float du = cduA / cDistance + cduB;

            dl = dl > 10f ? 10f : dl;
            du = du > 30f ? 30f : du;

            cameraFollow.changeDirectionRange = new Vector2(dl, du);
        }

        else
        {
            // This is what happens, when you loose:

            if (!rewardedRestart)
            {
                //Analytics - the way to collect all data from the game  
                Analytics.CustomEvent("gameOver", new Dictionary<string, object>
            {
                {"day", "Day " + dayNumber},
                {"distanceTillEnd", cDistance},
                {"inGameTime", Time.time - levelStart}
            });

                //We are setting everything back to the default values
                levelStart = Time.time;
                // Restores the starting values captured in Start, so the next run begins at day 1
                // with the full distance.
                trackerRadius = RemoteTuning.minTrackerRadius;
                cameraFollow.speed = cameraSpeed;
                cameraFollow.changeDirectionRange = cameraDelay;
                polesPlaced = false;
                cDistance = distance;
                dayNumber = 1;
                deerRadius = RemoteTuning.minDeerRadius;
                Interface.instance.DistanceBarSet(1);
                // show ad
                Ads.instance.ShowAd();
            }
            else
            {
                // A rewarded continue keeps the day, distance and difficulty, and gives a day that
                // is longer by dayIncrease.
                cDayTime = dayTime + dayIncrease;
                Analytics.CustomEvent("gameOverWithAd", new Dictionary<string, object>
            {
                {"day", "Day " + dayNumber},
                {"distanceTillEnd", cDistance},
                {"inGameTime", Time.time - levelStart}
            });
            }

            // Cleared so that the next game over counts as a normal loss again.
            rewardedRestart = false;
            gameOver = false;
            Interface.instance.RestartButton(false);
            // Refills the poles to 5 after any game over. Starting from 2 poles, the loop calls
            // TakePole three times and lights icons 2, 3 and 4.
            for (int i = poleCount; i < 5; i++)
            {
                TakePole();
            }
            // Removes any pickup left on the ground; GenerateTracker decides afresh in StartGame.
            RemoveTracker();
        }

        // Allows WhiteRestart again.
        restart = false;
        alone = true;
        blizzard.SetActive(false);

        // Then we create everything again
        StartGame();
    }

    /// <summary>
    /// Starts the white fade and runs Restart half a second later, so the reset happens behind the
    /// fade. The restart flag and the loading-screen check keep repeated calls from queuing more
    /// restarts.
    /// </summary>
    public void WhiteRestart()
    {
        // To stop the game from spamming the animation player:

        if (!Interface.instance.loadingLandscape.activeSelf && !restart)
        {
            restart = true;
            whiteCamera.SetTrigger("WhiteIn");
            Invoke("Restart", .5f);
        }
    }

    /// <summary>
    /// Called when the clock runs out. Before the group has formed this is a loss; after that, the
    /// level fades into the next day with cDistance kept.
    /// </summary>
    private void EndDay()
    {
        gameInProgress = false;
        if (allTogether == null)
        {
            GameOver();
        }
        else
        {
            WhiteRestart();
        }
    }

    /// <summary>
    /// Scatters treeCount trees split evenly across the prefabs by integer division, so 10 trees
    /// over 3 prefabs gives 3 of each and 9 in total.
    /// </summary>
    private void GenerateBushes()
    {

        Vector3 deerPosition = deer.transform.position;
        if (treePrefab != null)
        {
            for (int p = 0; p < treePrefab.Length; p++)
            {
                for (int i = 0; i < treeCount/treePrefab.Length; i++)
                {
                    int x;
                    int z;
                    float rx;
                    float rz;
                    // Any position within 1.5 of the deer is drawn again, so no tree lands on it.
                    do
                    {
                        x = Random.Range(0, 2);
                        z = Random.Range(0, 2);

                        // Random.Range(0, 2) on ints gives 0 or 1, so Mathf.Pow(-1, x) picks the
                        // sign. The size of x falls between 1 and 100, and the size of z between 6
                        // and 100.
                        rx = Mathf.Pow(-1, x) * Random.Range(1f, 100f);
                        rz = Mathf.Pow(-1, z) * Random.Range(6f, 100f);
                    }
                    while (Vector3.Distance(new Vector3(rx, 0, rz), deerPosition) < 1.5f);

                    GameObject go = Instantiate(treePrefab[p], new Vector3(rx, 0, rz), Quaternion.identity);

                    otherObjects.Add(go);
                }
            }
        }

    }

    /// <summary>
    /// Spawns the bonus object with a chance of easterChance percent, on the border of a square of
    /// half-size easterRadius, redrawing any point within 2 of the deer.
    /// </summary>
    private void GenerateEaster()
    {
        Vector3 deerPosition = deer.transform.position;

        if (easterEggPrefab != null && Randomize(easterChance))
        {
            Vector3 v;
            do
            {
                v = GenerateSpawnPoint(easterRadius);
            }
            while (Vector3.Distance(deerPosition, v) < 2f);

            GameObject go = Instantiate(easterEggPrefab, v, Quaternion.identity);

            otherObjects.Add(go);
        }
    }

    /// <summary>
    /// Captures the camera's initial speed and direction range so a lost run can restore them, then
    /// builds the first level.
    /// </summary>
    private void Start()
    {
        levelStart = Time.time;
        cameraFollow = cameraObject.GetComponent<CameraFollow>();
        cameraDelay = cameraFollow.changeDirectionRange;
        cameraSpeed = cameraFollow.speed;
        deerRadius = RemoteTuning.minDeerRadius;
        cDayTime = dayTime;
        cDistance = distance;
        trackerRadius = RemoteTuning.minTrackerRadius;
        StartGame();
    }

    /// <summary>
    /// Order matters. GeneratePlayer creates the carriage that GenerateDeer reads, and the deer
    /// must exist before the bonus object, trees and tracker are placed. GenerateStartDay writes to
    /// the player's Movement.
    /// </summary>
    private void StartGame()
    {
        GeneratePlayer();
        GenerateDeer();
        GenerateEaster();
        GenerateBushes();
        GenerateTracker();
        GenerateStartDay();
        Ads.instance.RequestAd();
        Ads.instance.RequestBanner();
        Audio.instance.LevelTheme(dayNumber);
    }

    /// <summary>
    /// Adds the day title as the first child of the canvas, so it draws behind the other UI, and
    /// writes the localized label and day number into every Text under it.
    /// </summary>
    private void GenerateStartDay()
    {
        GameObject go = Instantiate(startTextPrefab, canvas.transform);
        go.transform.SetSiblingIndex(0);
        Text[] texts = go.GetComponentsInChildren<Text>();
        startTextAnimator = go.GetComponent<Animator>();

        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].text = LocalizationManager.instance.GetLocalizedValue("day") + " " + dayNumber.ToString();
        }

        playerScript.timestampAction = Time.time;
    }

    /// <summary>
    /// Starts the clock using the title animator that GenerateStartDay cached for this level.
    /// </summary>
    public void StartDay()
    {
        gameInProgress = true;
        startTextAnimator.SetBool("GameStarted", true);

        if (dayNumber == 1)
        { 
            carriage.GetComponent<Animator>().SetTrigger("deerNeeded");
        }
    }

    /// <summary>
    /// Places the deer on the border of the square given by deerRadius and registers its animator
    /// and particles for pausing.
    /// </summary>
    private void GenerateDeer()
    {
        Vector3 spawnPoint = GenerateSpawnPoint(deerRadius);

        deer = Instantiate(deerPrefab, spawnPoint, Quaternion.identity);
        deer.GetComponent<Deer>().carriagePos = carriage.transform.position;
        animators.Add(deer.GetComponent<Animator>());
        particleSystems.AddRange(deer.GetComponentsInChildren<ParticleSystem>());
    }

    /// <summary>
    /// Returns a point on the border of a square centred at the origin with half-size radius. r1
    /// picks whether x or z is pinned to the border, and r2, which is -1 or 0, picks the sign. With
    /// radius 10, r1 = 0 and r2 = -1, the point is (-10, 0, z) with z between -10 and 10.
    /// </summary>
    private Vector3 GenerateSpawnPoint(float radius)
    {
        int r1 = Random.Range(0, 2);
        int r2 = Random.Range(-1, 1);

        float x;
        float z;
        switch (r1)
        {
            case 0:
                x = Mathf.Pow(-1, r2) * radius;
                z = Random.Range(-radius, radius);
                break;
            case 1:
                z = Mathf.Pow(-1, r2) * radius;
                x = Random.Range(-radius, radius);
                break;
            default:
                x = 0;
                z = 0;
                break;
        }
        return new Vector3(x, 0f, z);
    }

    /// <summary>
    /// Spawns the player and carriage at their start positions, moves the camera to the origin,
    /// points it at the new player and fills the time bar.
    /// </summary>
    private void GeneratePlayer()
    {
        player = Instantiate(playerPrefab, startPos, Quaternion.identity);
        playerScript = player.GetComponent<Movement>();
        cameraObject.transform.position = Vector3.zero;
        cameraFollow.ChangePlayer(player);
        animators.Add(player.GetComponent<Animator>());
        particleSystems.AddRange(player.GetComponentsInChildren<ParticleSystem>());


        carriage = Instantiate(carriagePrefab, startPos2, Quaternion.identity);
        Interface.instance.TimeBarSet(1);
    }

    /// <summary>
    /// Uses one pole at the player's position. The count is decremented first, so its new value is
    /// the icon to hide; with 5 poles, icon 4 is hidden.
    /// </summary>
    public void PlacePole()
    {
        Analytics.CustomEvent("placePole", new Dictionary<string, object>
        {
            {"day", "Day " + dayNumber},
            {"distanceTillEnd", cDistance},
            {"inGameTime", Time.time - levelStart}
        });

        poleCount--;
        polesPlaced = true;
        Interface.instance.PoleBarOff(poleCount);
        placedPoles.Add(PoolForPoles.instance.GetPole(player.transform.position));
    }

    /// <summary>
    /// The mirror of PlacePole: the icon at the current count is shown before incrementing, so 4
    /// poles lights icon 4 and leaves 5.
    /// </summary>
    public void TakePole()
    {
        Interface.instance.PoleBarOn(poleCount);
        poleCount++;
    }

    /// <summary>
    /// Random.Range(0, 100) gives 0 to 99, so a chance of 30 succeeds on 30 values, 0 never
    /// succeeds and 100 always does.
    /// </summary>
    private bool Randomize(int chance)
    {
        int rand = Random.Range(0, 100);
        if (rand < chance)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Day 1 always spawns a pickup. On later days a player holding a tracker keeps it unless the
    /// chanceToLose roll takes it, and then a new pickup spawns. Without a tracker after day 1,
    /// neither a pickup nor a tracker appears.
    /// </summary>
    public void GenerateTracker()
    {
        RemoveTracker();
        if (dayNumber == 1)
        {
            Interface.instance.RemoveTracker();
            CreateTrackerPickup();
        }
        else if (Randomize(chanceToLose) && hasTracker)
        {
            Interface.instance.RemoveTracker();
            CreateTrackerPickup();
        }
        else if (hasTracker)
        {
            Interface.instance.CreateTracker(player, deer);
        }
    }

    private void RemoveTracker()
    {
        Destroy(tracker);
    }

    /// <summary>
    /// Clears hasTracker and places the pickup on the square border of trackerRadius, which Restart
    /// grows on later days.
    /// </summary>
    private void CreateTrackerPickup()
    {
        hasTracker = false;
        Vector3 spawnPoint = GenerateSpawnPoint(trackerRadius);
        tracker = Instantiate(trackerPickUpPrefab, spawnPoint, Quaternion.identity);
    }

    /// <summary>
    /// Removes the pickup object and shows the tracker linked to the current player and deer.
    /// </summary>
    public void CreateTracker()
    {
        RemoveTracker();
        hasTracker = true;
        Interface.instance.CreateTracker(player, deer);
        Analytics.CustomEvent("foundTracker", new Dictionary<string, object>
        {
            {"day", "Day " + dayNumber},
            {"distanceTillEnd", instance.cDistance},
            {"inGameTime", Time.time - levelStart},
            {"trackerRadius", trackerRadius}
        });
    }

    public void FoundDeer()
    {
        alone = false;

        Analytics.CustomEvent("foundDeer", new Dictionary<string, object>
        {
            {"day", "Day " + dayNumber},
            {"distanceTillEnd", cDistance},
            {"inGameTime", Time.time - levelStart},
            {"deerRadius", deerRadius}
        });
    }

    /// <summary>
    /// Stops the clock during the white fade and spawns the group half a second later.
    /// </summary>
    public void AllTogether()
    {
        whiteCamera.SetTrigger("WhiteIn");
        gameInProgress = false;
        Invoke("SpawnAllTogether", .5f);
    }

    /// <summary>
    /// Spawns the combined object at the carriage, hands the camera to it and destroys the three
    /// separate objects.
    /// </summary>
    private void SpawnAllTogether()
    {
        Vector3 spawnPoint = carriage.transform.position;
        allTogether = Instantiate(allTogetherPrefab, spawnPoint, Quaternion.identity);
        particleSystems.AddRange(allTogether.GetComponentsInChildren<ParticleSystem>());
        animators.AddRange(allTogether.GetComponentsInChildren<Animator>());

        cameraFollow.ChangePlayer(allTogether);
        Destroy(player);
        Destroy(deer);
        Destroy(carriage);
        // The journey starts: Update runs it while gameInProgress, after UnPause if paused.
        gameInProgress = !pause;
        inProgressBeforePause = true;
    }

    /// <summary>
    /// Awards achievements based on the active layout and on whether polesPlaced is still false,
    /// then fades and loads the cutscene half a second later.
    /// </summary>
    private void Win()
    {
        Achievement.unlockAchievement("ACHIEVEMENT_ID_WINNER", Social.localUser.authenticated);
        Achievement.incrementAchivement("ACHIEVEMENT_ID_IM_FAST", Social.localUser.authenticated, 1);

        if (Interface.instance.portrait.activeSelf)
        {
            Achievement.unlockAchievement("ACHIEVEMENT_ID_SMARTPHONE_GAMER", Social.localUser.authenticated);
        }

        if (Interface.instance.landscape.activeSelf)
        {
            Achievement.unlockAchievement("ACHIEVEMENT_ID_FULLHD_GAMER", Social.localUser.authenticated);
        }

        if (!polesPlaced)
        {
            Achievement.unlockAchievement("ACHIEVEMENT_ID_NINJA", Social.localUser.authenticated);
        }

        whiteCamera.SetTrigger("WhiteIn");
        gameInProgress = false;
        Invoke("LoadCutscene", .5f);
    }

    private void LoadCutscene()
    {
        Analytics.CustomEvent("completedGame", new Dictionary<string, object>
        {
            {"day", "Day " + dayNumber},
            {"time", Time.time},
            {"inGameTime", Time.time - levelStart}
        });

        Ads.instance.HideBanner();
        SceneManager.LoadScene("cutscene");
    }

    /// <summary>
    /// The first block runs the real-time clock before the group forms; the second runs the
    /// accelerated journey.
    /// </summary>
    private void Update()
    {
        if (gameInProgress && allTogether == null)
        {
            // The end of the day is detected from the bar's fill, not from cDayTime directly.
            if (Interface.instance != null && Interface.instance.TimeBarGet() > 0)
            {
                cDayTime -= Time.deltaTime;
                Interface.instance.TimeBarSet(cDayTime / dayTime);
            }
            else
            {
                EndDay();
            }

            // The blizzard turns on for the last 10 seconds of the day and stays on until Restart
            // hides it.
            if (cDayTime <= 10)
            {
                blizzard.SetActive(true);
            }

            // Updated every frame before the journey, so pDistance keeps the distance that was
            // left when the group started.
            pDistance = cDistance;
        }

        if (gameInProgress && allTogether != null)
        {
            if (Interface.instance.TimeBarGet() > 0)
            {
                cDayTime -= timeAcceleration * Time.deltaTime;
                Interface.instance.TimeBarSet(cDayTime / dayTime);
            }
            else
            {
                // Credits the distance covered during this journey; 300 left at the start and 120
                // now gives 180.
                Achievement.incrementAchivement("ACHIEVEMENT_ID_SPRINTER", Social.localUser.authenticated, (int)(pDistance - cDistance));
                EndDay();
            }

            // Distance shrinks at the same accelerated rate as the clock. A full bar means the
            // whole distance remains.
            cDistance -= timeAcceleration * Time.deltaTime;
            Interface.instance.DistanceBarSet(cDistance / distance);


            if (cDistance <= 0)
            {
                Win();
            }
        }

        // reward is raised from outside. It is turned into rewardedRestart so that Restart takes the
        // "continue after ad" branch exactly once.
        if (reward)
        {
            reward = false;
            rewardedRestart = true;
            Restart();
        }
    }

    /// <summary>
    /// Ignored when already paused or after a game over. It remembers whether the clock was running
    /// so UnPause can restore it.
    /// </summary>
    public void Pause()
    {
        if (!pause && !gameOver)
        {
            inProgressBeforePause = gameInProgress;
            gameInProgress = false;
            pause = true;
            Interface.instance.PauseMenu(true);
            ChangeAnimationState(false);
        }
    }

    /// <summary>
    /// Destroyed objects compare equal to null in Unity and are skipped. This matters after
    /// SpawnAllTogether destroys the player, deer and carriage.
    /// </summary>
    private void ChangeAnimationState(bool state)
    {
        for (int i = 0; i < animators.Count; i++)
        {
            if (animators[i] != null)
            {
                animators[i].enabled = state;
            }
        }
        for (int i = 0; i < particleSystems.Count; i++)
        {
            if (particleSystems[i] != null)
            {
                if (!state)
                {
                    particleSystems[i].Pause(true);
                }
                else
                {
                    particleSystems[i].Play(true);
                }
            }
        }
    }

    public void UnPause()
    {
        gameInProgress = inProgressBeforePause;
        pause = false;
        Interface.instance.PauseMenu(false);
        ChangeAnimationState(true);
    }

    public void MainMenu()
    {
        // Shows the confirmation panels. YesMenu leaves to the menu scene, and NoMenu returns to
        // the pause menu.
        Interface.instance.Confirmation();
    }

    public void YesMenu()
    {
        Ads.instance.HideBanner();
        SceneManager.LoadScene("menu");
    }

    public void NoMenu()
    {
        // PauseMenu(true) also hides the confirmation panels.
        Interface.instance.PauseMenu(true);
    }
}
