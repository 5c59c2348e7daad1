// Stand-in for the Google Mobile Ads (AdMob) plugin's AdRequest: an ad service that is not
// rebuilt; no ads are fetched or shown. A request carries nothing.
namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		private AdRequest()
		{
		}

		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}
}
