// Stand-in for the ad service: no ad network is reached and nothing is drawn. It remembers what it
// would show. It never rewards by itself: GameController.reward is raised only by the host or a test.
using UnityEngine;

public class Ads : MonoBehaviour
{
    public static Ads instance = null;

    public bool adLoaded;
    public int adsShown;
    public bool bannerShown;

    private void Awake()
    {
        instance = this;
    }

    public void RequestAd()
    {
        adLoaded = true;
    }

    public void ShowAd()
    {
        if (adLoaded)
        {
            adLoaded = false;
            adsShown++;
        }
    }

    public void RequestBanner()
    {
        bannerShown = true;
        Interface.instance.MoveItDown();
    }

    public void HideBanner()
    {
        bannerShown = false;
    }
}
