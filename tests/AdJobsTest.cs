/*
 * xUnit tests that drive the game's scenes through the GameTest helpers and check its ads by
 * reading AdMobUtility's private lists through Private. They cover which AdMob banners are up on
 * each screen, how often each interstitial index really shows, how a showing or loading
 * interstitial holds back the others, and the video rewards in the harvest screen. The field and
 * slot helpers lay out a saved 20-slot harvest field, and the harvest tests tap those same slot
 * positions after HarvestJobsTest.harvest() opens the screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// 広告（バナー、インタースティシャル）と収穫画面の動画報酬
public class AdJobsTest : GameTest
{
	private static AdMobUtility AdMob { get { return AdMobUtility.instance; } }

	// AdMob のバナー（上、下）が出ているか
	private static bool[] banners()
	{
		// Indexed by the ConstValue banner positions, so the result is always {top, bottom}, the
		// order the assertions compare against.
		var views = Private<List<BannerView>>(AdMob, "bannerViewList");
		return new[] { views[ConstValue.BannerIdxTop].IsVisible, views[ConstValue.BannerIdxBottom].IsVisible };
	}

	// インタースティシャル index を calls 回求め、出た回（1 から）を返す。閉じたら新しいものが読み込まれている
	private static List<int> shows(int index, int calls)
	{
		var ads = Private<List<InterstitialAd>>(AdMob, "interstitialList");
		var shown = new List<int>();
		for (int i = 1; i <= calls; i++) {
			// The ad is taken before the request because a show is detected on this object's
			// ShowCount, and after it closes the list slot must hold a different, loaded ad.
			InterstitialAd ad = ads[index];
			AdMob.ShowInters(index);
			// The frame lets the request take effect before ShowCount is checked.
			Host.Frame();
			// A shown ad is swapped out of the list, so each call looks at a fresh object and
			// ShowCount above 0 marks exactly this call; for the 5-cycle index, 10 calls give {5,
			// 10}.
			if (0 < ad.ShowCount) {
				Assert.True(ads[index] != ad && ads[index].IsLoaded());
				shown.Add(i);
			}
		}
		return shown;
	}

	[Fact]
	public void BannersFollowTheScreensAndInterstitialsShowOnTheirCycle()
	{
		Host.Frame();
		Assert.Equal(new[] { true, true }, banners());
		// タイトルは隠し、続きから始めると出す
		Data.IsFirstPlay = false;
		Enter(ConstValue.TitleSceneName, ConstValue.LogoSceneName);
		// Gives the title a StartButton child carrying Image and Button and stores its
		// RectTransform on the controller.
		TitleController title = Build<TitleController>(t => t.StartButton = Host.UI("StartButton", t.gameObject, typeof(Image), typeof(Button)).GetComponent<RectTransform>());
		Host.Frame();
		Assert.Equal(new[] { false, false }, banners());
		title.OnClick_StartButton();
		Assert.Equal(new[] { true, true }, banners());
		// チュートリアルとストーリーは開いている間だけ隠す、ストーリーのあとのシルエットショップで出す
		Enter(ConstValue.TutorialSceneName, ConstValue.StorySceneName);
		Build<TutorialController>();
		Assert.Equal(new[] { false, false }, banners());
		// Coming back to Story from Tutorial shows the banners again before the StoryController is
		// built, so the hiding that follows comes from building the controller.
		Enter(ConstValue.StorySceneName, ConstValue.TutorialSceneName);
		Assert.Equal(new[] { true, true }, banners());
		Build<StoryController>();
		Assert.Equal(new[] { false, false }, banners());
		Enter(ConstValue.SilhouetteShopSceneName, ConstValue.StorySceneName);
		// Row gives the shop's row prefab the Text, Image and Button children it looks up by these
		// names.
		Build<SilhouetteShopController>(s => Row(s.SilhouettePrefab, new[] { "Name", "Price", "HintPrice" }, new[] { "Image" }, new[] { "BuyButton", "HintButton" }));
		Host.Frame();
		Assert.Equal(new[] { true, true }, banners());
		// コレクションは i-mobile を出して AdMob の下を隠し、離れると逆
		Enter(ConstValue.CollectionSceneName, ConstValue.HarvestSceneName);
		Build<CollectionController>();
		// The i-mobile view id is read from IMobileUtility's private field to index the plugin's
		// visibility table.
		int imobile = Private<int>(IMobileUtility.instance, "adViewId");
		Assert.True(IMobileSdkAdsUnityPlugin.Visibility[imobile]);
		Assert.Equal(new[] { true, false }, banners());
		Enter(ConstValue.HarvestSceneName, ConstValue.CollectionSceneName);
		Assert.False(IMobileSdkAdsUnityPlugin.Visibility[imobile]);
		Assert.Equal(new[] { true, true }, banners());

		// The always index shows on every request; the cycle indices show on every fifth and tenth
		// request, so 10 calls give calls 5 and 10, and call 10 alone.
		Assert.Equal(new[] { 1, 2, 3 }, shows(ConstValue.IntersIdxAlways, 3));
		Assert.Equal(new[] { 5, 10 }, shows(ConstValue.IntersIdx5Cycle, 10));
		Assert.Equal(new[] { 10 }, shows(ConstValue.IntersIdx10Cycle, 10));

		// アイテムメニューの 6 つのボタン: bgm_main でそれぞれの画面へ、どれもインタースティシャル 1 を求める（5 回目で出る）
		string[] buttons = { "ItemSelect", "SilhouetteSelect", "GoldSelect", "ItemShop", "SilhouetteShop", "GoldShop" };
		string[] scenes = { ConstValue.ItemSelectSceneName, ConstValue.SilhouetteSelectSceneName, ConstValue.TicketsViewSceneName,
			ConstValue.ItemShopSceneName, ConstValue.SilhouetteShopSceneName, ConstValue.TicketsShopSceneName };
		// Taken before the loop because, once shown, the list slot holds a new ad and the count
		// has to be read on this object.
		InterstitialAd fifth = Private<List<InterstitialAd>>(AdMob, "interstitialList")[ConstValue.IntersIdx5Cycle];
		for (int i = 0; i < buttons.Length; i++) {
			Enter(ConstValue.HarvestSceneName);
			// Call invokes the handler by name, for example OnClick_ItemSelectButton.
			Call(Build<ItemMenuController>(), "OnClick_" + buttons[i] + "Button");
			Host.Frame();
			Assert.Equal(scenes[i], Application.loadedLevelName);
			Assert.Equal("bgm_main", Sound.CurrentBgm);
		}
		// Six requests on the 5-cycle: the fifth shows this ad once and resets the count, so the
		// sixth leaves the frequency count at 1.
		Assert.Equal(1, fifth.ShowCount);
		Assert.Equal(1, Private<List<int>>(AdMob, "frequencyList")[ConstValue.IntersIdx5Cycle]);
	}

	[Fact]
	public void AnInterstitialOnScreenOrLoadingHoldsTheOthersUntilItClosesOrFails()
	{
		Host.Frame();
		var ads = Private<List<InterstitialAd>>(AdMob, "interstitialList");
		InterstitialAd always = ads[ConstValue.IntersIdxAlways], fifth = ads[ConstValue.IntersIdx5Cycle], tenth = ads[ConstValue.IntersIdx10Cycle];
		// 毎回の広告が出ている間に 5 回目を求めても重ねず、閉じたあと次に求めたときに出す
		for (int i = 0; i < 4; i++) {
			AdMob.ShowInters(ConstValue.IntersIdx5Cycle);
		}
		AdMob.ShowInters(ConstValue.IntersIdxAlways);
		AdMob.ShowInters(ConstValue.IntersIdx5Cycle);
		Host.Frame();
		Assert.Equal(new[] { 1, 0 }, new[] { always.ShowCount, fifth.ShowCount });
		// After the always ad has closed in the frame, one more request is enough to show the held
		// 5-cycle ad.
		AdMob.ShowInters(ConstValue.IntersIdx5Cycle);
		Host.Frame();
		Assert.Equal(1, fifth.ShowCount);

		// 読み込みを待つ広告が失敗すると、待ちを解いて読み直す
		tenth.Destroy();
		for (int i = 0; i < 10; i++) {
			AdMob.ShowInters(ConstValue.IntersIdx10Cycle);
		}
		// Failing the load of the waiting ad makes the utility replace it with a newly loaded one,
		// checked on the next line.
		tenth.FailToLoad();
		Assert.True(ads[ConstValue.IntersIdx10Cycle] != tenth && ads[ConstValue.IntersIdx10Cycle].IsLoaded());
		// With the wait released, an always request shows on its first call.
		Assert.Equal(new[] { 1 }, shows(ConstValue.IntersIdxAlways, 1));
	}


	// 保存した 20 枠: 7 に動画アイテム、3 と 12 は空き、ほかは薬草（10G）。枠の上の帯 y 600 に 100 ずつ離して置く。
	// 素材の出現時刻はいま（留守の分はない）、動画アイテムの出現時刻は video
	private static void field(DateTime video)
	{
		for (int i = 0; i < 20; i++) {
			// Id 6 is the video item and 0 an empty slot; the tests later read slot 7 back as 0
			// once it has been taken.
			Data.HarvestItemList.Add(i == 7 ? 6 : i == 3 || i == 12 ? 0 : 1);
			Data.HarvestItemPosList.Add(slot(i));
		}
		// The loop starts at 1, so with the line after it the list ends up with exactly
		// Db.HarvestItemList.Count entries, the last one being video.
		for (int i = 1; i < Db.HarvestItemList.Count; i++) {
			Data.ItemPopupTimeList.Add(DateTime.Now);
		}
		Data.ItemPopupTimeList.Add(video);
		// 995G plus one herb (10G) makes 1005, just over the 1000G offer line the tests rely on.
		Data.Gold = 995;
	}

	/// <summary>
	/// Slot i sits at x = 200 - 100i, y 600: slot 0 at (200, 600), slot 7 at (-500, 600).
	/// </summary>
	private static Vector2 slot(int i) { return new Vector2(200 - 100 * i, 600); }

	[Fact]
	public void HarvestVideosPayTheVideoItemAndTheOfferAndTheBonusFillsEveryEmptySlot()
	{
		// A video item that appeared just now is still inside its three minutes, so it is on the
		// field.
		field(DateTime.Now);
		HarvestController h = HarvestJobsTest.harvest();
		Host.Frames(2);
		GameObject video = h.HarvestFrame.FindChild("Item7").gameObject;
		Assert.True(video.activeSelf && h.MovieBonusButton.activeSelf);

		// 薬草で reward_offer（1000G）を越えるとオファー、再生ボタンでステージのモンスターの reward_gold（50G）
		Host.Tap(slot(0));
		Assert.True(h.MovieRewardPanel.activeSelf);
		h.OnClick_PlayMovieButton();
		Host.Frame();
		Assert.Equal(1005 + 50, Data.Gold);
		Assert.False(h.MovieRewardPanel.activeSelf);
		// 動画アイテムは次の動画が用意できるまで出ない
		Assert.False(video.activeSelf);
		Host.Frame();
		Assert.True(video.activeSelf);

		// 動画アイテム: 見終わるとその金（10G x 10）と経験値
		int exp = Data.Experience;
		// Gold goes from 1055 to 1155 (10G x 10), experience rises by 1 and slot 7 empties.
		Host.Tap(slot(7));
		Assert.Equal(new[] { 1055 + 100, exp + 1, 0 }, new[] { Data.Gold, Data.Experience, Data.HarvestItemList[7] });
		Assert.Contains("se_movie", Host.PlayedSounds);
		// After the video the harvest BGM is playing again.
		Assert.Equal(ConstValue.HarvestSceneBGM, Sound.CurrentBgm);

		// 大盤振る舞い: 動画のあと空き（3, 12 と取った 0, 7）をすべて埋め、0.25 秒ごとに出す。ボタンは 1 時間出ない
		Host.Frame();
		h.OnClick_MovieBonusButton();
		// Four empty slots at 0.25 s apart need about a second; the 3.2 s also lets the start
		// eyecatch end, since it is expected hidden next.
		Host.Seconds(3.2f);
		Assert.DoesNotContain(0, Data.HarvestItemList);
		// 20 filled slots give 20 items, and the frame is expected to hold one child besides them.
		Assert.Equal(21, h.HarvestFrame.childCount);
		Assert.False(h.BonusStart.activeSelf || h.MovieBonusButton.activeSelf);
		GameObject herb = h.HarvestFrame.FindChild("Item1").gameObject;
		Host.Tap(slot(1));
		Assert.True(Host.Until(() => herb == null, 40) && Data.HarvestItemList[1] == 0);
		// Thread.Sleep rather than Host.Seconds: the refill during the bonus is expected to follow
		// the wall clock, and 300 ms passes the 0.25 s gap.
		Thread.Sleep(300);
		Host.Frame();
		Assert.NotEqual(0, Data.HarvestItemList[1]);
		// 15 秒で終わり、終わりのアイキャッチが消える
		FieldInfo start = typeof(HarvestController).GetField("bonusStartTime", BindingFlags.Instance | BindingFlags.NonPublic);
		// Moves the private bonusStartTime back 15.1 s instead of waiting, so the next frame sees
		// the 15 s bonus as over.
		start.SetValue(h, ((DateTime)start.GetValue(h)).AddSeconds(-15.1));
		Host.Frame();
		Assert.True(h.BonusFinish.activeSelf);
		// 5.1 s lets the finish eyecatch run out.
		Host.Seconds(5.1f);
		Assert.False(h.BonusFinish.activeSelf);
	}

	[Fact]
	public void VideoItemGoesAfterThreeMinutesBonusWaitsAnHourAndAFailedVideoPaysNothing()
	{
		// The video item appeared 181 s ago, one second past three minutes, so it is gone once the
		// screen loads and slot 7 reads 0.
		field(DateTime.Now.AddSeconds(-181));
		// A bonus that started 30 minutes ago is still inside its hour, so the button stays
		// hidden.
		Data.MovieBonusStartTime = DateTime.Now.AddMinutes(-30);
		HarvestController h = HarvestJobsTest.harvest();
		Host.Frames(2);
		Assert.Null(h.HarvestFrame.FindChild("Item7"));
		Assert.Equal(0, Data.HarvestItemList[7]);
		Assert.False(h.MovieBonusButton.activeSelf);

		// オファーの動画が失敗する: SDK は見終わりの代わりに ERROR を返す（代用品の知らせはこの間受けない）
		var movie = GameObject.Find("AdfurikunMovieRewardUtility").GetComponent<AdfurikunMovieRewardUtility>();
		Host.Tap(slot(0));
		Assert.True(h.MovieRewardPanel.activeSelf);
		// Clearing the callback target keeps any completion notice from reaching the controller,
		// so only the ERROR passed by hand counts.
		movie.setMovieRewardSrcObject(null);
		h.OnClick_PlayMovieButton();
		h.MovieRewardCallback(new ArrayList { AdfurikunMovieRewardUtility.ADF_MovieStatus.ERROR });
		Host.Frame();
		// Restores the target so later video calls reach the controller again.
		movie.setMovieRewardSrcObject(h.gameObject);
		// Gold stays at 1005: the herb's 10G on top of 995, and nothing from the failed video.
		Assert.Equal(1005, Data.Gold);
		Assert.False(h.MovieRewardPanel.activeSelf);
		Assert.Equal(ConstValue.HarvestSceneBGM, Sound.CurrentBgm);

		// 前の大盤振る舞いから 1 時間たつとボタンが戻る
		Data.MovieBonusStartTime = DateTime.Now.AddMinutes(-61);
		Host.Frame();
		Assert.True(h.MovieBonusButton.activeSelf);
	}
}
