/*
 * Tests the title screen's new game, continue and restart buttons, checking the save each writes,
 * the ad banners, and the scene and music each leads to. Title builds a TitleController with the
 * parts its handlers need, Arrive waits for a scene and its fade and then checks the music, and
 * assertStartingSave checks the save that both new game and restart write. reopen clears the host,
 * recreates the managers and reloads the save to show it persists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The title (new game, continue, restart)
public class TitleJobsTest : GameTest
{
	/// <summary>S1_Title: the TitleController with its buttons and a 400x300 harvest frame</summary>
	internal static TitleController Title()
	{
		return Build<TitleController>(c => {
			// 400x300 is why assertStartingSave expects item positions within ±200 by ±150.
			c.HarvestFrame.sizeDelta = new Vector2(400, 300);
			c.StartButton.gameObject.AddComponent<Button>();
			c.EndingButton.AddComponent<Button>();
			c.RestartButton.AddComponent<Button>();
		});
	}

	private static bool banners(bool visible)
	{
		var views = Private<List<GoogleMobileAds.Api.BannerView>>(AdMobUtility.instance, "bannerViewList");
		// Read from a private field; TrueForAll holds for an empty list.
		return views.TrueForAll(v => v.IsVisible == visible);
	}

	/// <summary>runs frames until scene is loaded and the fade is over, then checks the music</summary>
	internal static void Arrive(string scene, string bgm)
	{
		Assert.True(Host.Until(() => Application.loadedLevelName == scene && Faded, 400));
		Assert.Equal(bgm, Sound.CurrentBgm);
	}

	// the starting save: 550 gold, 20 items of ids 1-5 inside the frame, today's login bonus taken
	private static void assertStartingSave()
	{
		Assert.False(Data.IsFirstPlay);
		Assert.Equal(550, Data.Gold);
		Assert.Equal(new[] { 20, 20 }, new[] { Data.HarvestItemList.Count, Data.HarvestItemPosList.Count });
		Assert.Equal(new[] { 1, 2, 3, 4, 5 }, new SortedSet<int>(Data.HarvestItemList));
		Assert.All(Data.HarvestItemPosList, p => Assert.True(Math.Abs(p.x) <= 200 && Math.Abs(p.y) <= 150));
		DateTime now = DateTime.Now;
		// The bonus is saved per month with one flag per day, so on the 15th index 14 must be set
		// and no other.
		List<bool> bonus = GameDataUtil.LoadBoolList("LoginBonus" + now.ToString("yyyyMM"));
		Assert.True(bonus[now.Day - 1]);
		Assert.Single(bonus.FindAll(b => b));
	}

	[Fact]
	public void NewGameWritesTheStartingSaveAndFadesToTheOpeningStoryOnce()
	{
		Sound.PlayBGM("S1_bgm_1");
		Enter("S1_Title", "S0_Logo");
		TitleController title = Title();
		Host.Frame();
		Assert.True(Data.IsFirstPlay);
		Assert.False(title.EndingButton.activeSelf || title.RestartButton.activeSelf || title.WarningPanel.activeSelf);
		Assert.True(banners(false));

		title.OnClick_StartButton();
		// The second click must not write or load again; the button is disabled after the first.
		title.OnClick_StartButton();
		Assert.False(title.StartButton.GetComponent<Button>().interactable);
		assertStartingSave();
		Assert.Equal(1, PlayerPrefs.GetInt("FirstPlay"));
		// One second in, the title is still loaded: the load waits for the fade.
		Host.Seconds(1f);
		Assert.Equal("S1_Title", Application.loadedLevelName);
		Arrive("S9_Story", "S9_bgm_1");
		Assert.Equal(new[] { "S1_Title", "S9_Story" }, Host.LoadedScenes);
		reopen();
	}

	// アプリを閉じて開き直しても、最初のセーブが残っている
	private static void reopen()
	{
		Host.Clear();
		// Managers are rebuilt and the save reloaded so the check reads stored values, not memory.
		Boot.CreateManagers();
		Data.Load();
		assertStartingSave();
	}

	[Fact]
	public void ContinueGoesToHarvestOrToTheFightOnAndShowsEndingButtonsAfterAnEnding()
	{
		Data.IsFirstPlay = false;
		Data.Save();
		Enter("S1_Title", "S0_Logo");
		TitleController title = Title();
		Host.Frame();
		Assert.False(title.EndingButton.activeSelf || title.RestartButton.activeSelf);
		title.OnClick_StartButton();
		// After continue the banners are shown.
		Assert.True(banners(true));
		Arrive("S10_Harvest", "S10_bgm_1");

		// With an enemy set and the ending seen, continue goes to the battle and both ending
		// buttons appear.
		Data.EnemyId = 2;
		Data.EndingStatus = (int)Common.EndingStatus.SeenEnding;
		Data.Save();
		Enter("S1_Title", "S10_Harvest");
		title = Title();
		Host.Frame();
		Assert.True(title.EndingButton.activeSelf && title.RestartButton.activeSelf);
		title.OnClick_StartButton();
		Arrive("S7_Battle", "S7_bgm_1");
		Assert.Equal(new[] { "S1_Title", "S10_Harvest", "S1_Title", "S7_Battle" }, Host.LoadedScenes);
	}

	[Fact]
	public void RestartWarnsThenCancelOrClearsTheSaveAndPlaysTheOpeningStory()
	{
		Data.IsFirstPlay = false;
		Data.Gold = 9999;
		Data.Level = 4;
		Data.MonsterList.Add(2);
		Data.EndingStatus = (int)Common.EndingStatus.CanBossBattle;
		Data.Save();
		// This class registers no scene builders, so the story scene is registered here.
		Host.Scenes["S9_Story"] = () => Build<StoryController>(c => c.TextControllerObj.gameObject.AddComponent<Text>());
		Enter("S1_Title", "S0_Logo");
		TitleController title = Title();
		Host.Frame();
		Button restart = title.RestartButton.GetComponent<Button>();

		title.OnClick_RestartButton();
		Assert.True(title.WarningPanel.activeSelf);
		// Restart stays disabled while the warning is open; Cancel restores it and leaves the save
		// untouched.
		Assert.False(restart.interactable);
		title.OnClick_CancelButton();
		Assert.False(title.WarningPanel.activeSelf);
		Assert.True(restart.interactable);
		Assert.Equal(9999, Data.Gold);

		title.OnClick_RestartButton();
		Assert.True(title.WarningPanel.activeSelf && title.OkButton.interactable && title.CancelButton.interactable);
		title.OnClick_OkButton();
		assertStartingSave();
		// OK resets level to 1 and clears monsters and ending status, both in memory and in
		// PlayerPrefs.
		Assert.Equal(new object[] { 1, 0, 0 }, new object[] { Data.Level, Data.MonsterList.Count, Data.EndingStatus });
		Assert.Equal(0, PlayerPrefs.GetInt("EndingStatus", 0));
		Arrive("S9_Story", "S9_bgm_1");
		Host.Seconds(0.5f);
		string first = DbData.GetStory(1, 1)[0].Story;
		string shown = Find<Text>("StoryController/TextControllerObj").text;
		// Half a second in, the first opening page is partly typed.
		Assert.True(shown.Length > 0 && first.StartsWith(shown));
		reopen();
	}
}
