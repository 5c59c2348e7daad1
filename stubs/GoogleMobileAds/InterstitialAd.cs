// Stand-in for the Google Mobile Ads (AdMob) plugin's InterstitialAd: an ad service that is not
// rebuilt; no ads are fetched or shown. It loads at once, unless a test makes the load fail; once
// shown, it is closed at the end of the next frame, as a player closes it.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class InterstitialAd
	{
		private bool loaded;

		/// <summary>表示した回数（テスト用）</summary>
		public int ShowCount { get; private set; }

		public event EventHandler<EventArgs> AdLoaded;
		public event EventHandler<EventArgs> AdClosed;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;

		public InterstitialAd(string adUnitId)
		{
		}

		public void LoadAd(AdRequest request)
		{
			loaded = true;
			if (AdLoaded != null)
			{
				AdLoaded(this, EventArgs.Empty);
			}
		}

		/// <summary>読み込みに失敗したことにする（テスト用）</summary>
		public void FailToLoad()
		{
			loaded = false;
			if (AdFailedToLoad != null)
			{
				AdFailedToLoad(this, new AdFailedToLoadEventArgs());
			}
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		public void Show()
		{
			// 一度表示した広告は使い切り
			if (!loaded)
			{
				return;
			}
			loaded = false;
			ShowCount++;
			Host.NextFrame(() =>
			{
				if (AdClosed != null)
				{
					AdClosed(this, EventArgs.Empty);
				}
			});
		}

		public void Destroy()
		{
			loaded = false;
		}
	}
}
