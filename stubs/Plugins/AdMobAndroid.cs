// Stand-in for the AdMob Android banner plugin.
// Nothing is drawn: the banner only holds its created / hidden state, which the host reads.
public enum AdMobAndroidAd
{
	phone_320x50,
	tablet_728x90
}

public enum AdMobAdPlacement
{
	BottomCenter
}

public static class AdMobAndroid
{
	public static bool bannerCreated;
	public static bool bannerHidden;

	// True while a banner exists and is not hidden.
	public static bool bannerShown
	{
		get { return bannerCreated && !bannerHidden; }
	}

	public static void createBanner(AdMobAndroidAd type, AdMobAdPlacement placement)
	{
		bannerCreated = true;
		bannerHidden = false;
	}

	public static void hideBanner(bool hide)
	{
		if (bannerCreated)
			bannerHidden = hide;
	}

	public static void destroyBanner()
	{
		bannerCreated = false;
		bannerHidden = false;
	}

	internal static void Reset()
	{
		destroyBanner();
	}
}
