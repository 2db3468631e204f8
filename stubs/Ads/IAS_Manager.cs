// Stand-in for the in-app-showcase ad manager: it counts the resets it is told of; it shows nothing and
// reaches no network.
public class IAS_Manager
{
    public static IAS_Manager Instance { get; private set; } = new IAS_Manager();

    public int mainBannerResets;

    public void ResetMainBanners()
    {
        mainBannerResets++;
    }
}
