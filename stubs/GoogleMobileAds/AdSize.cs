// Stand-in for the Google Mobile Ads (AdMob) plugin's AdSize: an ad service that is not rebuilt;
// no ads are fetched or shown. Only the size AdMobUtility asks for.
namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize();

		private AdSize()
		{
		}
	}
}
