/*
 * Tests scene music, fades, the click sound, level-up and the status header. bgm reads the sound
 * manager's private music source, so volume can be checked while SceneUtil changes scenes. Changes
 * without a fade switch the track at once. Fading changes lower the old track along with the
 * screen, swap both scene and track, then raise the new track until the fade filter is idle.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// BGM と効果音、レベルアップ、ステータス表示
public class SoundJobsTest : GameTest
{
	private static AudioSource bgm { get { return Private<AudioSource>(Sound, "bgmSource"); } }

	[Fact]
	public void SceneMusicFollowsSceneChangesAndSceneBack()
	{
		Enter("S10_Harvest");
		Sound.PlayBGM("S10_bgm_1");
		// restart is false, but a different track still plays.
		SceneUtil.SceneChange("S15_ItemShop", "bgm_main", false);
		Host.Frame();
		Assert.Equal("S15_ItemShop", Application.loadedLevelName);
		Assert.Equal("bgm_main", Sound.CurrentBgm);

		// 同じ曲は restart なしなら鳴らし直さない（鳴らし直すと音量が戻る）
		bgm.volume = 0.5f;
		SceneUtil.SceneChange("S16_SilhouetteShop", "bgm_main", false);
		Assert.Equal(0.5f, bgm.volume);
		SceneUtil.SceneChange("S16_SilhouetteShop", "bgm_main", true);
		Assert.Equal(1f, bgm.volume);
		Host.Frame();

		// An empty track name stops the music.
		SceneUtil.SceneChange("S2_Tutorial", "", true);
		Host.Frame();
		Assert.False(Sound.IsPlay);
		Assert.Equal("", Sound.CurrentBgm);

		// SceneBack returns to the scene and the track recorded before the tutorial.
		SceneUtil.SceneBack(true);
		Host.Frame();
		Assert.Equal("S16_SilhouetteShop", Application.loadedLevelName);
		Assert.Equal("bgm_main", Sound.CurrentBgm);
	}

	[Fact]
	public void FadingSceneChangesFadeTheMusicOutWithTheScreenAndTheNextIn()
	{
		Enter("S1_Title");
		Sound.PlayBGM("S1_bgm_1");
		SceneUtil.SceneChange("S9_Story", "S9_bgm_1", 1f, Color.white, true);
		// A quarter of the way into the one-second fade, the old track is still playing at a
		// middle volume.
		Host.Seconds(0.25f);
		Assert.Equal("S1_bgm_1", Sound.CurrentBgm);
		Assert.InRange(bgm.volume, 0.3f, 0.7f);
		// Allows up to 40 frames for the scene load.
		Assert.True(Host.Until(() => Application.loadedLevelName == "S9_Story", 40));
		Assert.Equal("S9_bgm_1", Sound.CurrentBgm);
		// The track that was replaced is recorded for SceneBack.
		Assert.Equal("S1_bgm_1", SceneUtil.PreviousBgm);
		Assert.InRange(bgm.volume, 0f, 0.2f);
		Assert.True(Host.Until(() => Faded, 40));
		Assert.Equal(1f, bgm.volume);

		// 時間を分けて: 0.4 秒で前の曲を下げ、0.6 秒で次を上げる
		SceneUtil.SceneChange("S10_Harvest", "S10_bgm_1", 0.4f, 0.6f, Color.black);
		// At 0.2 of the 0.4 second fade-out, the old track is at about half volume.
		Host.Seconds(0.2f);
		Assert.Equal("S9_bgm_1", Sound.CurrentBgm);
		Assert.InRange(bgm.volume, 0.3f, 0.7f);
		Assert.True(Host.Until(() => Application.loadedLevelName == "S10_Harvest", 40));
		Assert.Equal("S10_bgm_1", Sound.CurrentBgm);
		// At 0.3 of the 0.6 second fade-in, the new track is at a middle volume.
		Host.Seconds(0.3f);
		Assert.InRange(bgm.volume, 0.3f, 0.7f);
		Assert.True(Host.Until(() => Faded, 40));
		Assert.Equal(1f, bgm.volume);

		// 戻ると、前のシーンの曲
		SceneUtil.SceneBack(true);
		Host.Frame();
		Assert.Equal("S9_Story", Application.loadedLevelName);
		Assert.Equal("S9_bgm_1", Sound.CurrentBgm);

		// restart なしでも、違う曲なら鳴らす
		SceneUtil.SceneChange("S10_Harvest", "S10_bgm_1", 1f, Color.black, false);
		TitleJobsTest.Arrive("S10_Harvest", "S10_bgm_1");
	}

	[Fact]
	public void AFadeOutCoversUntilAFadeInAndCancelStopsAFadingSceneChange()
	{
		FadeFilter fade = SingletonMonoBehaviour<FadeFilter>.Instance;
		// After a fade-out the filter keeps covering the screen and is not idle until a fade-in.
		fade.FadeOut(Color.black, 0.3f);
		Host.Seconds(0.5f);
		Assert.False(Faded);
		fade.FadeIn(Color.black, 0.3f);
		Host.Seconds(0.5f);
		Assert.True(Faded);

		Enter("S1_Title");
		SceneUtil.SceneChange("S9_Story", 1f, Color.black);
		Host.Seconds(0.2f);
		// Cancel in the middle of a fading change stops the load: the title stays and the filter
		// is idle again.
		fade.Cancel();
		Host.Seconds(1f);
		Assert.Equal("S1_Title", Application.loadedLevelName);
		Assert.True(Faded);
	}

	[Fact]
	public void ClickSoundPlaysItsSoundEffect()
	{
		Sound.PlayBGM("bgm_main");
		Build<ClickSound>(c => c.SoundEffect = "se_click").OnClick();
		// An empty effect name plays nothing, so only se_click is recorded and the music keeps
		// playing.
		Build<ClickSound>(c => c.SoundEffect = "").OnClick();
		Assert.Equal(new[] { "se_click" }, Host.PlayedSounds);
		Assert.Equal("bgm_main", Sound.CurrentBgm);
	}

	[Fact]
	public void LevelUpShowsTheNextCommentWithItsSoundAndClosesAfterFiveSeconds()
	{
		Vector2 hidden = new Vector2(10000, 10000);
		// 100 experience at the start makes level 2 on the first frame, and the level is saved.
		Data.Experience = 100;
		Enter("S10_Harvest");
		Sound.PlayBGM("S10_bgm_1");
		LevelController lv = Build<LevelController>();
		RectTransform panel = lv.LvUpPanel.GetComponent<RectTransform>();
		Host.Frame();
		Assert.Equal(2, Data.Level);
		Assert.Equal(2, PlayerPrefs.GetInt("Level"));
		// The panel is still parked off screen at this point and shows about a second later.
		Assert.Equal(hidden, panel.anchoredPosition);

		Host.Seconds(1.04f);
		Assert.Equal(Vector2.zero, panel.anchoredPosition);
		Assert.Equal("レベルが上がった！", lv.LvUpComment.text);
		// The music is stopped during the level-up sound and is back by the time the panel closes.
		Assert.False(Sound.IsPlay);
		Assert.Equal(new[] { "se_levelup" }, Host.PlayedSounds);

		// 5 秒までクリックでは閉じない
		Host.Tap(Vector2.zero);
		Assert.Equal(Vector2.zero, panel.anchoredPosition);
		Host.Seconds(4f);
		Assert.True(lv.LvUpShow);
		Assert.Equal("S10_bgm_1", Sound.CurrentBgm);
		// This tap comes 5.04 seconds in and hides the panel.
		Host.Tap(Vector2.zero);
		Assert.Equal(hidden, panel.anchoredPosition);
	}

	[Fact]
	public void LevelUpNeverRaisesTheLastLevel()
	{
		// Level 4 is the last one: huge experience raises nothing and plays no sound.
		Data.Level = 4;
		Data.Experience = 99999;
		Enter("S7_Battle");
		Build<LevelController>();
		Host.Seconds(2f);
		Assert.Equal(4, Data.Level);
		Assert.Empty(Host.PlayedSounds);
	}

	[Fact]
	public void StatusHeaderRedrawsOnChangesAndOpensTheTutorial()
	{
		Data.Level = 2;
		Data.Experience = 120;
		Data.Gold = 300;
		Enter("S10_Harvest");
		StatusController s = Build<StatusController>(c => c.TutorialScenesName = "S2_Tutorial");
		Host.Frame();
		Assert.Equal(new[] { "2", "120", "300" }, new[] { s.Level.text, s.Exp.text, s.Gold.text });
		// The header picks up the gold change on the next frame without being told.
		Data.Gold = 450;
		Host.Frame();
		Assert.Equal("450", s.Gold.text);

		s.OnClick_TutorialButton();
		Host.Frame();
		Assert.Equal("S2_Tutorial", Application.loadedLevelName);
	}
}
