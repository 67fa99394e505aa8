/*
 * Keeps two copies of the game HUD, one for landscape and one for portrait, and every setter
 * writes to both so switching orientation shows the same state. Update activates the layout that
 * matches the screen orientation and resizes the camera for it. After MoveItDown, Update shifts
 * the listed UI elements down once by an amount based on DPI. Other scripts reach the single
 * instance through the instance field.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Interface : MonoBehaviour
{
    public static Interface instance = null;
    public static Interface Instance
    {
        get
        {
            return instance;
        }
    }

    public GameObject portrait;

    public GameObject pauseMenuPortrait;
    public GameObject[] poleBarPortrait;
    public Image timePortrait;
    public Image distancePortrait; //Image for fillAmount
    public GameObject restartPortrait;
    public GameObject surePortrait;
    public GameObject trackerPortraitPlaceholder;
    public GameObject pauseButtonPortrait;
    public GameObject unPauseButtonPortrait;
    public GameObject loadingPortrait;
    public GameObject trackerPortrait;

    public GameObject landscape;

    public GameObject pauseMenuLandscape;
    public GameObject[] poleBarLandscape;
    public Image timeLandscape;
    public Image distanceLandscape;
    public GameObject restartLandscape;
    public GameObject sureLandscape;
    public GameObject trackerLandscapePlaceholder;
    public GameObject pauseButtonLandscape;
    public GameObject unPauseButtonLandscape;
    public GameObject loadingLandscape;
    public GameObject trackerLandscape;

    public RectTransform[] needToMoveDownWhenBannerAppears;

    private Tracker trackerLand;
    private Tracker trackerPort;

    /// <summary>
    /// Longer and shorter screen sides in pixels, fixed in Awake whatever the orientation at
    /// launch.
    /// </summary>
    private float screenWidth;
    private float screenHeight;

    /// <summary>
    /// Its non-zero value only acts as a signal for Update, and moved ensures it is set once.
    /// </summary>
    private int moveDownPixels;
    private bool moved;

    private void Awake()
    {
        //Making Interface as a Singleton
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
        }

        if (Screen.width > Screen.height)
        {
            screenWidth = Screen.width;
            screenHeight = Screen.height;
        }
        else
        {
            screenWidth = Screen.height;
            screenHeight = Screen.width;
        }
    }

    public void MoveItDown()
    {
        if (!moved)
        {
            moved = true;
            moveDownPixels = 120;
        }
    }

    private void Start()
    {
        // CreateTracker uses these cached components, so it relies on Start having run.
        if (trackerLandscape != null)
        {
            trackerLand = trackerLandscape.GetComponent<Tracker>();
        }
        if (trackerPortrait != null)
        {
            trackerPort = trackerPortrait.GetComponent<Tracker>();
        }
    }

    public void Loading(bool state)
    {
        loadingLandscape.SetActive(state);
        loadingPortrait.SetActive(state);
    }

    public void RestartButton(bool state)
    {
        restartLandscape.SetActive(state);
        restartPortrait.SetActive(state);
    }

    public void Confirmation()
    {
        sureLandscape.SetActive(true);
        surePortrait.SetActive(true);
        pauseMenuLandscape.SetActive(false);
        pauseMenuPortrait.SetActive(false);
    }
    public void PauseMenu(bool state)
    {
        sureLandscape.SetActive(false);
        surePortrait.SetActive(false);
        pauseButtonLandscape.SetActive(!state);
        pauseButtonPortrait.SetActive(!state);
        unPauseButtonLandscape.SetActive(state);
        unPauseButtonPortrait.SetActive(state);
        pauseMenuLandscape.SetActive(state);
        pauseMenuPortrait.SetActive(state);
    }

    public void CreateTracker(GameObject player, GameObject deer)
    {
        trackerLandscape.SetActive(true);
        trackerLand.SetObjects(player, deer);
        trackerPortrait.SetActive(true);
        trackerPort.SetObjects(player, deer);
    }

    public void RemoveTracker()
    {
        trackerLandscape.SetActive(false);
        trackerPortrait.SetActive(false);
    }

    private void Landscape()
    {
        if (portrait != null)
        {
            portrait.SetActive(false);
        }
        if (landscape != null)
        {
            landscape.SetActive(true);
        }
        // Landscape uses a fixed camera size.
        Camera.main.orthographicSize = 5;
    }

    /// <summary>
    /// The orthographic size scales with the long-to-short ratio: 1920 by 1080 gives 8 / 1080 *
    /// 1920 / 2 = 7.11, and 4:3 gives 5.33.
    /// </summary>
    private void Portrait()
    {
        if (landscape != null)
        {
            landscape.SetActive(false);
        }
        if (portrait != null)
        {
            portrait.SetActive(true);
        }
        //Min ratio is 4:3
        Camera.main.orthographicSize = (8.0f / screenHeight * screenWidth) / 2;
    }

    /// <summary>
    /// count is used as an index, so it must be below the length of both pole bar arrays.
    /// </summary>
    public void PoleBarOff(int count)
    {
        poleBarLandscape[count].SetActive(false);
        poleBarPortrait[count].SetActive(false);
    }

    public void PoleBarOn(int count)
    {
        poleBarLandscape[count].SetActive(true);
        poleBarPortrait[count].SetActive(true);

    }

    public void DistanceBarSet(float fillAmount)
    {
        distanceLandscape.fillAmount = fillAmount;
        distancePortrait.fillAmount = fillAmount;
    }

    /// <summary>
    /// Reads only the landscape image, since the setters keep both copies equal; TimeBarGet does
    /// the same.
    /// </summary>
    public float DistanceBarGet()
    {
        return distanceLandscape.fillAmount;
    }

    public void TimeBarSet(float fillAmount)
    {
        timeLandscape.fillAmount = fillAmount;
        timePortrait.fillAmount = fillAmount;
    }

    public float TimeBarGet()
    {
        return timeLandscape.fillAmount;
    }

    /// <summary>
    /// Gives the world distance of one screen pixel horizontally, found by converting the origin
    /// and the point one pixel to its right.
    /// </summary>
    public float UnitsPerPixel(Camera cam)
    {
        var origin = cam.ScreenToWorldPoint(Vector3.zero);
        var diff = cam.ScreenToWorldPoint(Vector3.right) - origin;
        return diff.magnitude;
    }

    private void Update()
    {
        // A layout is switched only when the wrong one is active, so Landscape and Portrait run
        // once per orientation change.
        if (Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight)
        {
            if (!landscape.activeSelf)
            {
                Landscape();
            }
        }
        else
        {
            if (!portrait.activeSelf)
            {
                Portrait();
            }
        }

        if (moveDownPixels != 0)
        {
            // Banner height by DPI band, with 50 below 240 dpi; 400 dpi gives 100.
            float h = 50.0f;

            if (160f <= Screen.dpi && Screen.dpi < 240f)
            {
                h = 50.0f;
            }

            if (240f <= Screen.dpi && Screen.dpi < 320f)
            {
                h = 75.0f;
            }

            if (320f <= Screen.dpi && Screen.dpi < 480f)
            {
                h = 100.0f;
            }

            if (480f <= Screen.dpi && Screen.dpi < 640f)
            {
                h = 150.0f;
            }

            if (640f <= Screen.dpi)
            {
                h = 200.0f;
            }

            // Scales to a 1080-pixel reference. With a 720-pixel short side and 400 dpi, each
            // element moves down by 100 * 1.5 = 150 units.
            float heightToRealResolution = 1080f / screenHeight;

            foreach (RectTransform rt in needToMoveDownWhenBannerAppears)
            {
                Vector3 v = rt.anchoredPosition;
                v.y -= h * heightToRealResolution;
                rt.anchoredPosition = v;
            }

            // Reset so the shift is applied only once.
            moveDownPixels = 0;
        }
    }
}
