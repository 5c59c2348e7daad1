// Stand-in for the i-mobile SDK's Unity plugin: an ad service that is not rebuilt; no ads are
// fetched or shown. Each show gives a new ad view, shown until setVisibility hides it; the
// visibility of each ad view is kept for tests to read.
using System.Collections.Generic;
using UnityEngine;

public static class IMobileSdkAdsUnityPlugin
{
	public enum AdType
	{
		BANNER,
		BIG_BANNER,
		MEDIUM_RECTANGLE,
	}

	public enum AdAlignPosition
	{
		LEFT,
		CENTER,
		RIGHT,
	}

	public enum AdValignPosition
	{
		TOP,
		MIDDLE,
		BOTTOM,
	}

	private static int lastAdViewId = 0;
	private static readonly Dictionary<int, bool> visibility = new Dictionary<int, bool>();

	/// <summary>広告ビュー ID ごとの表示状態（テスト用）</summary>
	public static IReadOnlyDictionary<int, bool> Visibility
	{
		get { return visibility; }
	}

	static IMobileSdkAdsUnityPlugin()
	{
		// エンジンを片付けたら広告ビューも捨てる
		Host.Cleared += () =>
		{
			visibility.Clear();
			lastAdViewId = 0;
		};
	}

	public static void registerInline(string partnerId, string mediaId, string spotId)
	{
	}

	public static void start(string spotId)
	{
	}

	public static int show(string spotId, AdType adType, AdAlignPosition alignPosition, AdValignPosition valignPosition, bool sizeAdjust)
	{
		lastAdViewId++;
		visibility[lastAdViewId] = true;
		return lastAdViewId;
	}

	public static void setVisibility(int adViewId, bool visible)
	{
		if (visibility.ContainsKey(adViewId))
		{
			visibility[adViewId] = visible;
		}
	}
}
