// Stand-in for the AdMob plugin: it keeps what it is told (ids, whether a banner is loaded and shown, and
// where) so a caller can see it; it shows nothing and reaches no network.
public class AdmobAd
{
    public enum AdLayout { Middle_Left }

    public enum BannerAdType { Tablets_IAB_MRect_300x250 }

    static AdmobAd instance;

    public string bannerId;
    public string interstitialId;
    public bool testMode;
    public bool interstitialLoaded;
    public bool bannerLoaded;
    public bool bannerShown;
    public BannerAdType bannerType;
    public AdLayout layout;
    public int x;
    public int y;

    public static AdmobAd Instance()
    {
        return instance ?? (instance = new AdmobAd());
    }

    public void Init(string bannerId, string interstitialId, bool testMode)
    {
        this.bannerId = bannerId;
        this.interstitialId = interstitialId;
        this.testMode = testMode;
    }

    public void LoadInterstitialAd(bool show)
    {
        interstitialLoaded = true;
    }

    public void LoadBannerAd(BannerAdType type, AdLayout layout, bool show)
    {
        bannerLoaded = true;
        bannerType = type;
        this.layout = layout;
        bannerShown = show;
    }

    public void ShowBannerAd()
    {
        bannerShown = true;
    }

    public void RepositionBannerAd(AdLayout layout, int x, int y)
    {
        this.layout = layout;
        this.x = x;
        this.y = y;
    }

    public void DestroyBannerAd()
    {
        bannerLoaded = bannerShown = false;
    }
}
