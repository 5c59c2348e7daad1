/*
 * Tests the harvest screen and the login bonus. saved must run before harvest, because it seeds
 * the saved items, their positions and the per-kind popup times that the controller reads when it
 * starts. harvest enters the harvest scene from the title and builds a HarvestController with a
 * 600x800 frame, a Player image and an item prefab. shift moves a private clock field back in
 * place of waiting, and host frames, seconds and taps drive everything else.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// 収穫画面: 収穫物とログインボーナス
public class HarvestJobsTest : GameTest
{
	// 収穫画面: 600x800 の枠に Player、生活素材はプレハブから
	internal static HarvestController harvest()
	{
		Enter(ConstValue.HarvestSceneName, ConstValue.TitleSceneName);
		return Build<HarvestController>(h => {
			h.HarvestFrame = Host.UI("HarvestFrame", h.gameObject).transform;
			((RectTransform)h.HarvestFrame).sizeDelta = new Vector2(600, 800);
			h.PlayerObj = Host.UI("Player", h.HarvestFrame.gameObject, typeof(Image));
			h.HarvestItemObj = Host.Prefab("HarvestItem", typeof(Image), typeof(HarvestItem));
		});
	}

	// 保存した収穫物（枠の上の帯 y 600 に 100 ずつ離して置く: 枠の中に出る新しいものとは重ならない）と種類ごとの出現時刻
	private static void saved(DateTime popup, params int[] ids)
	{
		for (int i = 0; i < ids.Length; i++) {
			Data.HarvestItemList.Add(ids[i]);
			// For ids 2, 0, 1 this gives (200,600), (100,600) and (0,600), which the tests later
			// tap by position.
			Data.HarvestItemPosList.Add(new Vector2(200 - 100 * i, 600));
		}
		// One popup time is added per kind in the item table, not per saved item, so the list
		// lines up with Db.HarvestItemList by index.
		foreach (HarvestItemEntity kind in Db.HarvestItemList) {
			Data.ItemPopupTimeList.Add(popup);
		}
	}

	// 時計で測る private な時刻を seconds 秒前へずらす（待つ代わり）
	private static void shift(object target, string field, double seconds)
	{
		FieldInfo f = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic);
		// Subtracting seconds makes the controller see that much time as already passed.
		f.SetValue(target, ((DateTime)f.GetValue(target)).AddSeconds(-seconds));
	}

	[Fact]
	public void HarvestRestoresSavedItemsFillsTimeAwayPaysATappedItemAndPopsAnotherInItsSlot()
	{
		// Kind 2, an empty slot 0 and kind 1, with every popup time an hour old.
		saved(DateTime.Now.AddHours(-1), 2, 0, 1);
		HarvestController h = harvest();
		Host.Frame();
		// 保存した素材は保存した場所に、1 時間の留守の分は 20 個まで
		HarvestItem leaf = h.HarvestFrame.FindChild("Item0").GetComponent<HarvestItem>();
		Assert.Equal(new Vector2(200, 600), leaf.GetComponent<RectTransform>().anchoredPosition);
		Assert.Equal(new[] { 2, 15, 1 }, new[] { leaf.HarvestItemId, leaf.Gold, leaf.Experience });
		Assert.Equal(new Vector2(0, 600), h.HarvestFrame.FindChild("Item2").GetComponent<RectTransform>().anchoredPosition);
		// The frame holds the Player plus 20 items, hence 21 children.
		Assert.Equal(21, h.HarvestFrame.childCount);
		Assert.Equal(20, PlayerPrefs.GetInt("HarvestItemCount"));
		// 新しいものの種類は表から引かれ、引かれた種類の出現時刻がいまになる
		int[] drawn = Data.HarvestItemList.Where((id, i) => i != 0 && i != 2).ToArray();
		Assert.All(drawn, id => Assert.InRange(id, 1, 5));
		for (int k = 0; k < Db.HarvestItemList.Count; k++) {
			// Kind ids are index + 1, and a kind counts as drawn when its popup time is newer than
			// a minute ago.
			Assert.Equal(drawn.Contains(k + 1), Data.ItemPopupTimeList[k] > DateTime.Now.AddMinutes(-1));
		}

		// タップ: 金と経験値、効果音、枠を空けて保存。プレイヤーは向きを変えて歩き、素材は上がって消える
		int gold = Data.Gold, exp = Data.Experience;
		Host.Tap(new Vector2(200, 600));
		Assert.Equal(new[] { gold + 15, exp + 1 }, new[] { Data.Gold, Data.Experience });
		Assert.Contains("se_harvest", Host.PlayedSounds);
		// The tapped slot is reset to 0 both in memory and under the HarvestItem0 key.
		Assert.Equal(new[] { 0, 0 }, new[] { Data.HarvestItemList[0], PlayerPrefs.GetInt("HarvestItem0") });
		Assert.Equal(1f, h.PlayerObj.transform.rotation.y);
		Host.Seconds(0.3f);
		Assert.True(leaf.transform.position.y > 600 && leaf.GetComponent<Image>().color.a < 1f);
		Host.Seconds(0.3f);
		// Unity's overloaded == is true once the object has been destroyed.
		Assert.True(leaf == null);
		Assert.Equal(new Vector3(200, 600, 0), h.PlayerObj.transform.position);
		Assert.Equal(20, h.HarvestFrame.childCount);

		// 遊んでいる間は 1.5 秒ごとに空いた枠へ
		Thread.Sleep(1600);
		Host.Frame();
		Assert.Equal(21, h.HarvestFrame.childCount);
		Assert.NotEqual(0, Data.HarvestItemList[0]);
		Assert.NotNull(h.HarvestFrame.FindChild("Item0"));

		h.OnClick_RestButton();
		Assert.Equal("http://apps.example", Host.LastUrl);
	}

	[Fact]
	public void ItemsTappedWhileThePlayerWalksSendItStraightOnToTheLastOne()
	{
		saved(DateTime.Now, 1, 1, 1, 1);
		HarvestController h = harvest();
		Host.Frame();
		// Taps all four items, right to left along y 600, before any frame passes.
		for (int i = 0; i < 4; i++) { Host.Tap(new Vector2(200 - 100 * i, 600)); }
		Assert.Equal(4, h.GetItemList.Count);
		// 最初の素材に着いたら、間の二つは飛ばして最後の素材へ
		Assert.True(Host.Until(() => h.GetItemList.Count < 4, 60));
		Assert.Single(h.GetItemList);
	}

	[Fact]
	public void TimeAwayAddsOneItemPerOneAndAHalfSecondsAndNoKindStillWaitingItsInterval()
	{
		GameObject.Find("AdfurikunMovieRewardUtility").GetComponent<AdfurikunMovieRewardUtility>().initializeMovieReward();
		// Two frames let the reward video finish preparing before the harvest screen starts.
		Host.Frames(2);
		// 6.2 seconds away at one item per 1.5 seconds gives 4 new items, and with the one saved
		// item that makes 5.
		saved(DateTime.Now.AddSeconds(-6.2), 1);
		harvest();
		Host.Frame();
		Assert.Equal(5, Data.HarvestItemList.Count);

		// 150 秒の留守で 20 個: 動画が用意できていても、動画アイテムは popup_interval（3 分）たつまで出ない
		Data.HarvestItemList.Clear();
		Data.HarvestItemPosList.Clear();
		Data.ItemPopupTimeList.Clear();
		// 150 seconds at 1.5 seconds each would give 100 items, but the count stops at 20.
		saved(DateTime.Now.AddSeconds(-150));
		harvest();
		Host.Frame();
		Assert.Equal(20, Data.HarvestItemList.Count);
		Assert.DoesNotContain(6, Data.HarvestItemList);
	}

	[Fact]
	public void LoginBonusPaysAHundredGoldOnceADayAndClosesOnAClickAfterTwoSeconds()
	{
		int gold = Data.Gold;
		Enter(ConstValue.HarvestSceneName);
		// パネルはコントローラのオブジェクト（閉じると止まる）
		LoginBonusController bonus = Build<LoginBonusController>(b => { b.LoginBonusPanel = b.gameObject; b.LoginBonusSE = "se_login"; });
		Host.Frame();
		Assert.Equal(gold + 100, Data.Gold);
		Assert.Equal("100ゴールド", bonus.BonusMessage.text);
		Assert.Contains("se_login", Host.PlayedSounds);
		// The day's flag is kept in a bool list keyed by year and month and indexed by day minus
		// one, so the 5th is index 4.
		Assert.True(GameDataUtil.LoadBoolList("LoginBonus" + DateTime.Now.ToString("yyyyMM"))[DateTime.Now.Day - 1]);

		// The interstitial list is read privately so the always-shown ad's show count can be
		// checked once the panel closes.
		var ads = Private<List<InterstitialAd>>(AdMobUtility.instance, "interstitialList");
		InterstitialAd always = ads[ConstValue.IntersIdxAlways];
		Host.Tap();
		// A tap within two seconds of loading leaves the panel open.
		Assert.True(bonus.LoginBonusPanel.activeSelf);
		// Moving loadTime back 2.1 seconds puts the next tap past the two-second limit.
		shift(bonus, "loadTime", 2.1);
		Host.Tap();
		Assert.False(bonus.LoginBonusPanel.activeSelf);
		Assert.Equal(1, always.ShowCount);

		// 同じ日の二度目: パネルもボーナスもない
		Enter(ConstValue.HarvestSceneName);
		bonus = Build<LoginBonusController>(b => b.LoginBonusPanel = b.gameObject);
		Host.Frame();
		Assert.False(bonus.LoginBonusPanel.activeSelf);
		Assert.Equal(gold + 100, Data.Gold);
	}
}
