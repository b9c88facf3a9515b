// A plain stand-in for the ad service: it shows no ads and sells nothing (noads stays as the
// save has it); it only keeps whether the menu banner shows.
using UnityEngine;

public class AdsManager : MonoBehaviour
{
    public static AdsManager instance;

    public bool bannerShown;

    void Awake()
    {
        if (instance == null) instance = this;
    }

    public void hideBanner()
    {
        bannerShown = false;
    }

    public void showBannerAd()
    {
        bannerShown = true;
    }
}
