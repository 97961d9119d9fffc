// Stand-in for the AppBrain (AppLift) Android ad plugin: its interstitial.
// No ad network is reachable here, so showing an interstitial shows nothing.
namespace AppLift
{
	public static class AppBrain
	{
		private static readonly AppBrainAds ads = new AppBrainAds();

		public static AppBrainAds GetAds()
		{
			return ads;
		}
	}

	public class AppBrainAds
	{
		public void ShowInterstitial(bool exitInterstitial)
		{
		}
	}
}
