// Stand-in for the Google Mobile Ads (AdMob) plugin's AdFailedToLoadEventArgs: an ad service that
// is not rebuilt; no ads are fetched or shown. The arguments of a failed load carry nothing.
using System;

namespace GoogleMobileAds.Api
{
	public class AdFailedToLoadEventArgs : EventArgs
	{
	}
}
