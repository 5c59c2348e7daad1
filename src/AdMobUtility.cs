using UnityEngine;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using System;

[System.Serializable]
public class AdMobBannerAd
{
	public AdPosition Position;
	public string AndroidAppID;
	public string IPhoneAppID;
	public bool Visible;
}

[System.Serializable]
public class AdMobIntersAd
{
	public string AndroidAppID;
	public string IPhoneAppID;
	public int Frequency;
}

public class AdMobUtility : MonoBehaviour
{
	public class BANNER_TYPE : AdmobPosition { }

	public AdMobBannerAd[] BannerAd;
	public AdMobIntersAd[] IntersAd;
	private List<BannerView> bannerViewList;
	private List<InterstitialAd> interstitialList;
	private List<int> frequencyList;
	private int showIntersIndex = -1;

	private static AdMobUtility mInstance = null;
	public static AdMobUtility instance
	{
		get
		{
			return mInstance;
		}
	}

	public void Awake()
	{
		// The first instance survives scene loads; later copies remove themselves.
		if (mInstance == null)
		{
			mInstance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	void Start()
	{
		bannerViewList = new List<BannerView>();
		interstitialList = new List<InterstitialAd>();
		frequencyList = new List<int>();

		for (int i = 0; i < BannerAd.Length; i++)
		{
			var c = BannerAd[i];
			if (c.Visible)
			{
				bannerViewList.Add(requestBanner(platformAppID(c.AndroidAppID, c.IPhoneAppID), c.Position));
			}
			else
			{
				// Null keeps indexes aligned with BannerAd so ShowBanner can create this banner
				// later.
				bannerViewList.Add(null);
			}
		}

		for (int i = 0; i < IntersAd.Length; i++)
		{
			var c = IntersAd[i];
			interstitialList.Add(requestInterstitial(platformAppID(c.AndroidAppID, c.IPhoneAppID)));
			frequencyList.Add(0);
		}
	}

	// iPhone では iPhone 用の ID、ほかは Android 用の ID
	static string platformAppID(string androidAppID, string iPhoneAppID)
	{
		return Application.platform == RuntimePlatform.IPhonePlayer ? iPhoneAppID : androidAppID;
	}

	BannerView requestBanner(string adUnitId, AdPosition position)
	{
		BannerView view = new BannerView(adUnitId, AdSize.Banner, position);
		AdRequest request = new AdRequest.Builder().Build();
		view.LoadAd(request);
		return view;
	}

	InterstitialAd requestInterstitial(string adUnitId)
	{
		InterstitialAd ad = new InterstitialAd(adUnitId);
		AdRequest request = new AdRequest.Builder().Build();
		ad.LoadAd(request);
		return ad;
	}

	public void ShowBanner(int index)
	{
		// An index out of range, or a call before Start, is ignored.
		try
		{
			if (bannerViewList[index] == null)
			{
				var ad = BannerAd[index];
				bannerViewList[index] = requestBanner(platformAppID(ad.AndroidAppID, ad.IPhoneAppID), ad.Position);
			}
			else
			{
				bannerViewList[index].Show();
			}
		}
		catch
		{
		}
	}

	public void HideBanner(int index)
	{
		try
		{
			if (bannerViewList[index] != null)
			{
				bannerViewList[index].Hide();
			}
		}
		catch
		{
		}
	}

	public void ShowInters(int index)
	{
		try
		{
			frequencyList[index]++;
			// A request is acted on only while showIntersIndex is -1 (no ad on screen or loading);
			// HandleAdClosed sets it back to -1.
			if (showIntersIndex.Equals(-1))
			{
				// Frequency 0 shows on every call; otherwise on every Frequency-th call, e.g.
				// Frequency 3 shows on the third call, then the count restarts. A call held back
				// while another ad was on screen shows at the next call.
				if (IntersAd[index].Frequency.Equals(0) || IntersAd[index].Frequency <= frequencyList[index])
				{
					if (interstitialList[index].IsLoaded())
					{
						interstitialList[index].AdClosed += HandleAdClosed;
						interstitialList[index].Show();
					}
					else
					{
						// Not loaded yet, so it is shown as soon as loading finishes; a failed load is
						// handled as a close.
						interstitialList[index].AdLoaded += HandleAdLoaded;
						interstitialList[index].AdClosed += HandleAdClosed;
						interstitialList[index].AdFailedToLoad += HandleAdClosed;
					}

					frequencyList[index] = 0;
					showIntersIndex = index;
				}
			}
		}
		catch
		{
		}
	}

	private void HandleAdLoaded(object sender, EventArgs e)
	{
		interstitialList[showIntersIndex].Show();
	}

	private void HandleAdClosed(object sender, EventArgs e)
	{
		// A shown, or failed, full-screen ad is replaced with a freshly loaded one.
		interstitialList[showIntersIndex].Destroy();
		var ad = IntersAd[showIntersIndex];
		interstitialList[showIntersIndex] = requestInterstitial(platformAppID(ad.AndroidAppID, ad.IPhoneAppID));
		showIntersIndex = -1;
	}
}
