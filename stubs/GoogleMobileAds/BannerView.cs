// Stand-in for the Google Mobile Ads (AdMob) plugin's BannerView: an ad service that is not
// rebuilt; no ads are fetched or shown. A loaded banner counts as shown until it is hidden.
namespace GoogleMobileAds.Api
{
	public class BannerView
	{
		private bool loaded;

		/// <summary>読み込み済みで表示中か（テスト用）</summary>
		public bool IsVisible { get; private set; }

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
		}

		public void LoadAd(AdRequest request)
		{
			// 読み込むとすぐ表示される
			loaded = true;
			IsVisible = true;
		}

		public void Show()
		{
			IsVisible = loaded;
		}

		public void Hide()
		{
			IsVisible = false;
		}
	}
}
