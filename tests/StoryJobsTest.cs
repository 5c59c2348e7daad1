/*
 * Tests the story, tutorial and ending flows and the header menu by driving scenes through the
 * test host's frames, taps and clicks. The constructor registers builders for the scenes these
 * jobs load, so a test can enter one scene and let the game move itself onward. The read helper
 * taps through a typed story and press clicks a MenuController button; both wait on the host. Most
 * tests end by comparing the whole run of loaded scenes in Host.LoadedScenes, so an extra or
 * missing load fails them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Story, tutorial and ending; the header menu
public class StoryJobsTest : GameTest
{
	public StoryJobsTest()
	{
		// the scenes the jobs load are built as the game loads them
		Host.Scenes["S9_Story"] = Host.Scenes["S11_GameClear"] = () => Build<StoryController>(c => c.TextControllerObj.gameObject.AddComponent<Text>());
		// These sound names are what the tutorial test looks for in Host.PlayedSounds.
		Host.Scenes["S2_Tutorial"] = () => Build<TutorialController>(c => { c.PageClickSe = "se_page"; c.CloseClickSe = "se_close"; });
		// Each header-menu destination gets a bare MenuController so press can find one after
		// every move.
		foreach (string scene in new[] { "S3_Alchemy", "S8_Collection", "S10_Harvest", "S16_SilhouetteShop" }) {
			Host.Scenes[scene] = () => Build<MenuController>();
		}
	}

	/// <summary>
	/// Looked up by path on each use because every scene load builds a new StoryController.
	/// </summary>
	private static Text Story { get { return Find<Text>("StoryController/TextControllerObj"); } }

	// taps through a typed story: each page types letter by letter, a tap shows it whole, the next
	// tap turns the page; the tap after the last page goes on to next
	private static List<string> read(int type, int no, string next, string bgm)
	{
		var pages = new List<string>();
		// Typing is timed from the end of the fade, so the first page is only checked after it.
		Assert.True(Host.Until(() => Faded));
		foreach (StoryEntity page in DbData.GetStory(type, no)) {
			// Stored pages mark line breaks with <br> while the shown text uses CRLF, so the
			// expected page is converted first.
			string whole = page.Story.Replace("<br>", "\r\n");
			Host.Seconds(0.2f);
			string typed = Story.text;
			// After 0.2 seconds a page must be partly typed: a non-empty prefix that is shorter
			// than the whole page.
			Assert.True(typed.Length > 0 && typed.Length < whole.Length && whole.StartsWith(typed), typed);
			// The first tap completes the page and the second, below, turns it; the turn tap after
			// the last page leaves the story.
			Host.Tap();
			Assert.Equal(whole, Story.text);
			pages.Add(whole);
			Host.Tap();
		}
		TitleJobsTest.Arrive(next, bgm);
		return pages;
	}

	/// <summary>
	/// Sets landscape first so tests can see whether the menu switched to portrait; "Harvest" calls
	/// OnClick_HarvestButton, and one frame lets a load start.
	/// </summary>
	private static void press(string button)
	{
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		Call(Object.FindObjectOfType<MenuController>(), "OnClick_" + button + "Button");
		Host.Frame();
	}

	[Fact]
	public void StoryTypesTheOpeningThenTheTutorialThenItsSecondPartThenTheShop()
	{
		Sound.PlayBGM("S9_bgm_1");
		Enter("S9_Story", "S1_Title");
		// The opening (type 1, number 1) has three pages and leads into the tutorial with the
		// music unchanged.
		List<string> pages = read(1, 1, "S2_Tutorial", "S9_bgm_1");
		Assert.Equal(3, pages.Count);
		Assert.Equal("師匠は旅に出てしまった。\r\n工房を守るのは見習いのあなただけ。", pages[1]);
		// Closing the tutorial returns to the story, which now plays part 2 and then loads the
		// shop with bgm_main.
		Object.FindObjectOfType<TutorialController>().OnClick_CloseButton();
		Host.Frame();
		Assert.Equal(2, read(1, 2, "S16_SilhouetteShop", "bgm_main").Count);
		Assert.Equal(new[] { "S9_Story", "S2_Tutorial", "S9_Story", "S16_SilhouetteShop" }, Host.LoadedScenes);
	}

	[Fact]
	public void GameClearStoryLeadsToTheEndingOfTheStatusFadedInPageByPageThenGameEnd()
	{
		// Each ending status has its own story, type 3 with number equal to the status.
		foreach (int status in new[] { 1, 2 }) {
			Data.EndingStatus = status;
			Sound.PlayBGM("S9_bgm_2");
			Enter("S11_GameClear", "S3_Alchemy");
			read(2, 1, "S9_Story", "S9_bgm_2");
			Text text = Story;
			foreach (StoryEntity page in DbData.GetStory(3, status)) {
				// Each page is shown while still faint (alpha below 0.5) and then fades in fully
				// before the tap.
				Assert.True(Host.Until(() => text.text == page.Story && text.color.a < 0.5f, 100));
				Assert.True(Host.Until(() => text.color.a == 1f, 200));
				Host.Tap();
			}
			// One more tap after the last page ends the ending and loads S18_GameEnd.
			Host.Tap();
			TitleJobsTest.Arrive("S18_GameEnd", "S9_bgm_2");
		}
		Assert.Equal(new[] { "S11_GameClear", "S9_Story", "S18_GameEnd", "S11_GameClear", "S9_Story", "S18_GameEnd" }, Host.LoadedScenes);
	}

	[Fact]
	public void TutorialTurnsPagesAndReturnsToTheStoryOrThePreviousScene()
	{
		Sound.PlayBGM("S9_bgm_1");
		Enter("S2_Tutorial", "S9_Story");
		var t = Object.FindObjectOfType<TutorialController>();
		Host.Frame();
		// The first image shows after one frame, and Prev can't be used on it.
		Assert.Same(t.TutorialImageList[0], t.Background.sprite);
		Assert.False(t.PrevButton.interactable);
		t.OnClick_NextButton();
		Assert.Same(t.TutorialImageList[1], t.Background.sprite);
		Assert.True(t.PrevButton.interactable);
		t.OnClick_PrevButton();
		t.OnClick_PrevButton();
		Assert.Same(t.TutorialImageList[0], t.Background.sprite);
		Assert.False(t.PrevButton.interactable);
		// Three page clicks, but only two se_page sounds are expected.
		Assert.Equal(new[] { "se_page", "se_page" }, Host.PlayedSounds);
		t.OnClick_NextButton();
		t.OnClick_NextButton();
		Assert.Same(t.TutorialImageList[2], t.Background.sprite);
		// Next on the last image leaves the tutorial for the scene it came from, keeping its
		// music.
		t.OnClick_NextButton();
		Host.Frame();
		Assert.Equal("S9_Story", Application.loadedLevelName);
		Assert.Equal("S9_bgm_1", Sound.CurrentBgm);

		Enter("S2_Tutorial", "S10_Harvest");
		Object.FindObjectOfType<TutorialController>().OnClick_CloseButton();
		Host.Frame();
		Assert.Equal("S10_Harvest", Application.loadedLevelName);
		Assert.Equal("se_close", Host.PlayedSounds[Host.PlayedSounds.Count - 1]);
	}

	[Fact]
	public void EndingStartsOnceFromTheHeaderWhenEveryMonsterIsFusedAndTheTitleReplaysIt()
	{
		// Marks every monster fused; with hint 3 also set the ending is CanBossBattle rather than
		// the SeenEnding of the next test.
		for (int i = 0; i < Db.MonsterList.Count; i++) {
			Data.AlchemyStatusList[i] = true;
		}
		Data.HintStatusList[3] = true;
		Sound.PlayBGM("bgm_main");
		Enter("S3_Alchemy");
		press("Harvest");
		// The ending from the header fades through black, while the title's replay below fades
		// through white.
		Assert.Equal(Color.black, Private<Color>(SingletonMonoBehaviour<FadeFilter>.Instance, "fadeColor"));
		Assert.Equal((int)Common.EndingStatus.CanBossBattle, PlayerPrefs.GetInt("EndingStatus"));
		TitleJobsTest.Arrive("S11_GameClear", "S9_bgm_2");

		// later presses navigate as usual
		Enter("S3_Alchemy");
		press("Harvest");
		Assert.Equal("S10_Harvest", Application.loadedLevelName);

		Enter("S1_Title", "S10_Harvest");
		TitleController title = TitleJobsTest.Title();
		Host.Frame();
		Assert.True(title.EndingButton.activeSelf);
		title.OnClick_EndingButton();
		Assert.Equal(Color.white, Private<Color>(SingletonMonoBehaviour<FadeFilter>.Instance, "fadeColor"));
		TitleJobsTest.Arrive("S11_GameClear", "S9_bgm_2");
		read(2, 1, "S9_Story", "S9_bgm_2");
		Assert.Equal(new[] { "S3_Alchemy", "S11_GameClear", "S3_Alchemy", "S10_Harvest", "S1_Title", "S11_GameClear", "S9_Story" }, Host.LoadedScenes);
	}

	[Fact]
	public void EndingWaitsForEveryMonsterAndWithoutAHintIsSeenEndingFromEachHeaderButton()
	{
		// With only the first two fused, Item navigates normally and EndingStatus stays 0.
		Data.AlchemyStatusList[0] = Data.AlchemyStatusList[1] = true;
		Enter("S3_Alchemy");
		press("Item");
		Assert.Equal(new object[] { "S16_SilhouetteShop", 0 }, new object[] { Application.loadedLevelName, Data.EndingStatus });
		Data.AlchemyStatusList[2] = true;
		var scenes = new List<string> { "S3_Alchemy", "S16_SilhouetteShop" };
		foreach (string button in new[] { "Harvest", "Item", "Alchemy", "Collection" }) {
			// Reset so each header button can start the ending again from the item shop.
			Data.EndingStatus = 0;
			Enter("S15_ItemShop");
			Build<MenuController>();
			press(button);
			Assert.True(Host.Until(() => Application.loadedLevelName == "S11_GameClear" && Faded, 400));
			Assert.Equal((int)Common.EndingStatus.SeenEnding, PlayerPrefs.GetInt("EndingStatus"));
			scenes.AddRange(new[] { "S15_ItemShop", "S11_GameClear" });
		}
		Assert.Equal(scenes, Host.LoadedScenes);
	}

	[Fact]
	public void HeaderButtonsSaveAndGoToTheirScreensInPortraitExceptOnTheirOwn()
	{
		Enter("S3_Alchemy");
		Sound.PlayBGM("bgm_main");
		Data.Gold = 321;
		// Pressing the button of the current screen does nothing: no portrait switch and no save.
		press("Alchemy");
		Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
		Assert.Equal(0, PlayerPrefs.GetInt("Gold"));
		string[][] moves = {
			new[] { "Harvest", "S10_Harvest", "S10_bgm_1" },
			new[] { "Item", "S16_SilhouetteShop", "bgm_main" },
			new[] { "Collection", "S8_Collection", "bgm_main" },
			new[] { "Alchemy", "S3_Alchemy", "bgm_main" },
		};
		AudioSource bgm = Private<AudioSource>(Sound, "bgmSource");
		foreach (string[] move in moves) {
			// Lowered before each press so a restarted track shows as volume 1: Item changes
			// S10_bgm_1 to bgm_main and gets 1, while Collection keeps bgm_main and stays at 0.5.
			bgm.volume = 0.5f;
			press(move[0]);
			Assert.Equal(new object[] { move[1], move[2], ScreenOrientation.Portrait }, new object[] { Application.loadedLevelName, Sound.CurrentBgm, Screen.orientation });
			// bgm_main goes on when it was already playing
			Assert.Equal(move[0] == "Collection" || move[0] == "Alchemy" ? 0.5f : 1f, bgm.volume);
			// Pressing again on the screen just reached stays there.
			press(move[0]);
			Assert.Equal(move[1], Application.loadedLevelName);
		}
		// Gold was saved by the moves.
		Assert.Equal(321, PlayerPrefs.GetInt("Gold"));
		Assert.Equal(new[] { "S3_Alchemy", "S10_Harvest", "S16_SilhouetteShop", "S8_Collection", "S3_Alchemy" }, Host.LoadedScenes);
	}
}
