/*
 * Covers start-up from the logo to the title, the GameData save/load round trip, and ScrollArrow.
 * startLogo clears the persistent data path, registers Boot.LogoScene under the logo name and
 * loads it. The save test fills every field, saves, clears the host, builds fresh managers and
 * loads into the new GameData, so each value checked must have come from storage. The arrow tests
 * use a 400-wide horizontal ScrollRect whose content is 120-wide items spaced 10 apart.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// 起動、セーブとロード、スクロール矢印
public class EngineJobsTest : GameTest
{
	private static void startLogo()
	{
		// Clears saved files so start-up behaves like a first run.
		Host.Clear(Application.persistentDataPath);
		Host.Scenes[ConstValue.LogoSceneName] = Boot.LogoScene;
		Host.LoadScene(ConstValue.LogoSceneName);
	}

	[Fact]
	public void StartFadesFromLogoToTitleWithTitleMusicAfterTwoSeconds()
	{
		startLogo();
		Host.Seconds(1.9f);
		// No music at 1.9 s; the title music starts by 2.1 s, while the logo scene is still
		// loaded.
		Assert.False(Sound.IsPlay);
		Host.Seconds(0.2f);
		Assert.Equal("S1_bgm_1", Sound.CurrentBgm);
		Assert.Equal("S0_Logo", Application.loadedLevelName);
		Assert.True(Host.Until(() => Application.loadedLevelName == "S1_Title" && Faded, 200));
		Assert.Equal(new[] { "S0_Logo", "S1_Title" }, Host.LoadedScenes);
		// The logo controller goes with its scene, while GameData persists.
		Assert.Null(GameObject.Find("LogoController"));
		Assert.NotNull(GameObject.Find("GameData"));
	}

	[Fact]
	public void StartMovesOnAtAClickBeforeTheTwoSeconds()
	{
		startLogo();
		Host.Seconds(0.5f);
		Host.Tap(new Vector2(10, 10));
		Assert.True(Host.Until(() => Application.loadedLevelName == "S1_Title", 60));
		// A tap at 0.5 s moves on before the two seconds end.
		Assert.True(Time.time < 2f);
	}

	[Fact]
	public void SaveWritesEveryFieldAndLoadReadsItBackAfterANewStart()
	{
		DateTime now = DateTime.Now;
		Data.IsFirstPlay = false;
		Data.Level = 3;
		Data.Experience = 250;
		Data.Gold = 1234;
		Data.CurrentMonster = 2;
		Data.ItemList.AddRange(new[] { 1, 4 });
		Data.PickupItemList.Add(4);
		Data.SetItemList.AddRange(new[] { 4, 0 });
		Data.TicketsCount = 5;
		Data.SilhouetteStatusList[0] = Data.SilhouetteStatusList[31] = true;
		Data.HintStatusList[2] = true;
		Data.AlchemyStatusList[1] = true;
		Data.MonsterList.AddRange(new[] { 3, 1 });
		Data.BattleStartTime = now;
		Data.EnemyId = 2;
		Data.EnemyHP = 7;
		Data.HarvestItemList.AddRange(new[] { 1, 0 });
		Data.HarvestItemPosList.AddRange(new[] { new Vector2(1.5f, -2f), Vector2.zero });
		Data.ItemPopupTimeList.AddRange(new DateTime?[] { now, null });
		Data.PostReview = true;
		Data.EndingStatus = (int)Common.EndingStatus.SeenEnding;
		Data.Save();

		Host.Clear();
		// A fresh GameData holds only what Load reads back.
		Boot.CreateManagers();
		GameData d = Data;
		d.Load();
		Assert.False(d.IsFirstPlay);
		// StartTime is not restored and stays at its default.
		Assert.Equal(default(DateTime), d.StartTime);
		Assert.Equal(new object[] { 3, 250, 1234, 2, 5, 2, 7, true, 2 },
			new object[] { d.Level, d.Experience, d.Gold, d.CurrentMonster, d.TicketsCount, d.EnemyId, d.EnemyHP, d.PostReview, d.EndingStatus });
		Assert.Equal(new[] { 1, 4 }, d.ItemList);
		Assert.Equal(new[] { 4 }, d.PickupItemList);
		Assert.Equal(new[] { 4, 0 }, d.SetItemList);
		Assert.Equal(new[] { 3, 1 }, d.MonsterList);
		Assert.True(d.SilhouetteStatusList[0] && d.SilhouetteStatusList[31] && !d.SilhouetteStatusList[1]);
		Assert.True(d.HintStatusList[2] && d.AlchemyStatusList[1] && !d.AlchemyStatusList[0]);
		Assert.Equal(now, d.BattleStartTime);
		Assert.Null(d.SnsRegistTime);
		Assert.Equal(new[] { 1, 0 }, d.HarvestItemList);
		Assert.Equal(new Vector2(1.5f, -2f), d.HarvestItemPosList[0]);
		Assert.Equal(new DateTime?[] { now, null }, d.ItemPopupTimeList);

		// 空にした日時は、次の起動でも空のまま
		d.SnsRegistTime = now;
		// Saving a value first, then null, checks that a cleared date is stored as empty and not
		// left at the old value.
		d.Save();
		d.BattleStartTime = d.SnsRegistTime = d.ItemPopupTimeList[0] = null;
		d.Save();
		Host.Clear();
		Boot.CreateManagers();
		d = Data;
		d.Load();
		Assert.Equal(new DateTime?[] { null, null, null, null }, new[] { d.BattleStartTime, d.SnsRegistTime, d.ItemPopupTimeList[0], d.ItemPopupTimeList[1] });

		// DataClear returns to first-play defaults.
		d.DataClear();
		Assert.True(d.IsFirstPlay);
		Assert.Equal(1, d.Level);
		Assert.Empty(d.ItemList);
	}

	private static ScrollArrow arrow(ScrollRect view, ScrollArrow.DirectionType direction)
	{
		GameObject go = Host.UI("Arrow" + direction);
		// The place the arrow shows at; hidden arrows are moved to (10000, 10000).
		go.transform.position = new Vector3(300, 40, 0);
		// Inactive until ScrollView and Direction are set, so the component starts with them.
		go.SetActive(false);
		ScrollArrow a = go.AddComponent<ScrollArrow>();
		a.ScrollView = view;
		a.Direction = direction;
		go.SetActive(true);
		return a;
	}

	private static ScrollRect view(int children)
	{
		ScrollRect view = Host.UI("ScrollView", null, typeof(ScrollRect)).GetComponent<ScrollRect>();
		view.vertical = false;
		view.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 100);
		view.content = Host.UI("Content", view.gameObject, typeof(HorizontalLayoutGroup)).GetComponent<RectTransform>();
		view.content.GetComponent<HorizontalLayoutGroup>().spacing = 10;
		// 5 items give 5 × 120 + 4 × 10 = 640 > 400 and scroll; 2 give 250 and fit.
		for (int i = 0; i < children; i++) {
			Host.UI("Item" + i, view.content.gameObject, typeof(LayoutElement)).GetComponent<LayoutElement>().minWidth = 120;
		}
		return view;
	}

	[Fact]
	public void ScrollArrowsFollowTheContentAndSwitchOffWhenItFits()
	{
		ScrollRect longView = view(5);
		ScrollArrow forward = arrow(longView, ScrollArrow.DirectionType.Forward);
		ScrollArrow backward = arrow(longView, ScrollArrow.DirectionType.Backward);
		Host.Frames(2);
		Assert.Equal(new Vector3(300, 40, 0), forward.transform.position);
		// At the start only the forward arrow is in place.
		Assert.Equal(new Vector3(10000, 10000, 0), backward.transform.position);

		longView.content.anchoredPosition = new Vector2(-200, 0);
		Host.Frame();
		Assert.Equal(new Vector3(10000, 10000, 0), forward.transform.position);
		Assert.Equal(new Vector3(300, 40, 0), backward.transform.position);

		// Half a unit from the start counts as the start.
		longView.content.anchoredPosition = new Vector2(-0.5f, 0);
		Host.Frame();
		Assert.Equal(new Vector3(300, 40, 0), forward.transform.position);
		Assert.Equal(new Vector3(10000, 10000, 0), backward.transform.position);

		ScrollArrow fits = arrow(view(2), ScrollArrow.DirectionType.Forward);
		Host.Frame();
		// Content that fits deactivates the arrow.
		Assert.False(fits.gameObject.activeSelf);
	}
}
