// 起動（ホスト側）: Unity が最初のシーン S0_Logo を読み込むところだけを行う。
// 常駐するオブジェクトとロゴの LogoController を作り、インスペクタの値を ConstValue とデータから入れる。
using System;
using System.Collections.Generic;
using System.IO;
using GoogleMobileAds.Api;
using UnityEngine;

public static class Boot
{
	/// <summary>
	/// S0_Logo の常駐オブジェクト（それぞれ自分の名前のオブジェクトに載る）
	/// </summary>
	public static void CreateManagers()
	{
		// DbData is created here, before the pack loop below reads
		// SingletonMonoBehaviour<DbData>.Instance.TicketList.
		new GameObject("GameData").AddComponent<GameData>();
		new GameObject("DbData").AddComponent<DbData>();
		var sprites = new GameObject("SpriteList").AddComponent<SpriteList>();
		sprites.ButtonList = new List<Sprite>();
		// Each list index follows this order: btn_set is 0 and btn_buy_hint is 4. In Unity, a
		// sprite that is missing from Resources is added as null.
		foreach (string name in new[] { "btn_set", "btn_release", "btn_soldout", "btn_hint", "btn_buy_hint" }) {
			sprites.ButtonList.Add(Resources.Load<Sprite>("Sprites/Button/" + name));
		}
		new GameObject("SoundManager").AddComponent<SoundManager>();
		new GameObject("FadeFilter").AddComponent<FadeFilter>();

		var admob = new GameObject("AdMobUtility").AddComponent<AdMobUtility>();
		// The array size and the ConstValue indexes must agree: each index must be 0 or 1 and the
		// two must differ, or a slot stays null or the assignment throws.
		admob.BannerAd = new AdMobBannerAd[2];
		admob.BannerAd[ConstValue.BannerIdxTop] = new AdMobBannerAd { Position = AdPosition.Top, AndroidAppID = "banner-top", Visible = true };
		admob.BannerAd[ConstValue.BannerIdxBottom] = new AdMobBannerAd { Position = AdPosition.Bottom, AndroidAppID = "banner-bottom", Visible = true };
		// Three slots are filled by the three ConstValue interstitial indexes, which must be
		// distinct values from 0 to 2.
		admob.IntersAd = new AdMobIntersAd[3];
		admob.IntersAd[ConstValue.IntersIdxAlways] = new AdMobIntersAd { AndroidAppID = "inters-always", Frequency = 0 };
		admob.IntersAd[ConstValue.IntersIdx5Cycle] = new AdMobIntersAd { AndroidAppID = "inters-5", Frequency = 5 };
		admob.IntersAd[ConstValue.IntersIdx10Cycle] = new AdMobIntersAd { AndroidAppID = "inters-10", Frequency = 10 };

		var imobile = new GameObject("IMobileUtility").AddComponent<IMobileUtility>();
		imobile.PartnerId = "partner";
		imobile.AndroidMediaId = "media";
		imobile.AndroidSpotId = "spot";

		// 課金パックはチケットの行から（Android の商品ID）
		var store = new GameObject("StoreController").AddComponent<StoreController>();
		// The currency, good and first-launch lists each hold one entry at index 0. The good
		// "ticket_use" spends 1 "ticket", and the first-launch reward gives 1 "ticket".
		store.CurrencyNameList = new List<string> { "チケット" };
		store.CurrencyDescriptionList = new List<string> { "デビル撃退チケット" };
		store.CurrencyIdList = new List<string> { "ticket" };
		store.GoodNameList = new List<string> { "デビル撃退" };
		store.GoodDescriotionList = new List<string> { "チケットを1枚使う" };
		store.GoodIdList = new List<string> { "ticket_use" };
		store.GoodTargetCurrencyList = new List<string> { "ticket" };
		store.GoodCurrencySpendList = new List<int> { 1 };
		store.FirstLaunchIdList = new List<string> { "first_launch" };
		store.FirstLaunchNameList = new List<string> { "初回起動ボーナス" };
		store.FirstLaunchCurrencyIdList = new List<string> { "ticket" };
		store.FirstLaunchRewardList = new List<int> { 1 };
		// The pack lists start empty and each loop pass adds one value to every list, so index i
		// in all of them describes the same TicketEntity.
		store.CurrencyPackNameList = new List<string>();
		store.CurrencyPackDescriotionList = new List<string>();
		store.CurrencyPackIdList = new List<string>();
		store.CurrencyPackAmountList = new List<int>();
		store.CurrencyPackTargetCurrencyList = new List<string>();
		store.AndroidItemIdList = new List<string>();
		store.IosItemIdList = new List<string>();
		store.CurrencyPackCurrencySpendList = new List<double>();
		// For example, a ticket with TicketId 3, Sheet 5 and Price 120 gives the name "チケット5枚", id
		// "ticket_pack_3", amount 5, "android_ticket_3", "ios_ticket_3" and price 120. An empty
		// TicketList leaves every pack list empty.
		foreach (TicketEntity ticket in SingletonMonoBehaviour<DbData>.Instance.TicketList) {
			store.CurrencyPackNameList.Add("チケット" + ticket.Sheet + "枚");
			store.CurrencyPackDescriotionList.Add(string.Empty);
			store.CurrencyPackIdList.Add("ticket_pack_" + ticket.TicketId);
			store.CurrencyPackAmountList.Add(ticket.Sheet);
			store.CurrencyPackTargetCurrencyList.Add("ticket");
			store.AndroidItemIdList.Add("android_ticket_" + ticket.TicketId);
			store.IosItemIdList.Add("ios_ticket_" + ticket.TicketId);
			store.CurrencyPackCurrencySpendList.Add(ticket.Price);
		}

		new GameObject("AdfurikunMovieRewardUtility").AddComponent<AdfurikunMovieRewardUtility>();
	}

	/// <summary>
	/// S0_Logo: 常駐オブジェクトとロゴ
	/// </summary>
	public static void LogoScene()
	{
		// The managers come first, so they already exist when LogoController is added.
		CreateManagers();
		var logo = new GameObject("LogoController").AddComponent<LogoController>();
		logo.UsualScenesName = ConstValue.TitleSceneName;
		logo.UsualScenesBgm = ConstValue.TitleSceneBGM;
		logo.FirstPlayScenesName = string.Empty;
		logo.FirstPlayScenesBgm = string.Empty;
	}

	public static void Main()
	{
		Host.Clear(Path.Combine(AppContext.BaseDirectory, "PersistentData"));
		// The builder is registered under the logo scene name before LoadScene asks for that name.
		Host.Scenes[ConstValue.LogoSceneName] = LogoScene;
		Host.LoadScene(ConstValue.LogoSceneName);
		// Waits until another level has replaced the logo scene and the fade filter has gone idle.
		Host.Until(() => Application.loadedLevelName != ConstValue.LogoSceneName && SingletonMonoBehaviour<FadeFilter>.Instance.IsIdle);

		foreach (string line in Host.Log) { Console.WriteLine("log: " + line); }
		Console.WriteLine("scenes: " + string.Join(" -> ", Host.LoadedScenes));
		// Game time is printed with two decimals, so 3.456 prints as "3.46".
		Console.WriteLine("time: " + Time.time.ToString("0.00") + " s");
		// This is empty when no BGM is playing, per SoundManager.CurrentBgm.
		Console.WriteLine("music: " + SingletonMonoBehaviour<SoundManager>.Instance.CurrentBgm);
		foreach (Exception e in Host.Errors) {
			Console.WriteLine("error: " + e);
		}
	}
}
