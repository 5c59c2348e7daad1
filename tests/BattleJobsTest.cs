/*
 * Runs the battle, failed-fusion, closing-slide and floating-object components in the test host
 * and checks their state frame by frame. battle() enters the battle scene, gives the controller
 * its inspector values and the named children it looks up, and runs one frame so start-up has set
 * the enemy, timer and party before any assertion. attack() wraps Attack with waits for the damage
 * mark to appear and vanish, so later checks see the enemy at rest. Tests share the Data game
 * state and PlayerPrefs, and read Host.PlayedSounds and Sound.CurrentBgm for audio.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// バトル、錬金失敗、エンディングのスライド、浮遊オブジェクト
public class BattleJobsTest : GameTest
{
	// S7_Battle: インスペクタの値と、コードが名前で探す子
	private static BattleController battle()
	{
		Enter("S7_Battle", "S6_AlchemyFail");
		BattleController b = Build<BattleController>(c => {
			c.AlchemySceneName = "S3_Alchemy";
			c.AlchemySceneBGM = "bgm_main";
			c.BattleWinBGM = "bgm_win";
			c.AttackSE = "se_attack";
			c.LastAttackSE = "se_last_attack";
			// A single time-limit Text; timeLeft reads index 0.
			c.TimeLimitList = new List<GameObject> { Host.UI("TimeLimit", c.gameObject, typeof(Text)) };
			// A fixed gauge width keeps the gauge x-positions asserted later (170, 60)
			// deterministic.
			c.GuageRect.sizeDelta = new Vector2(200, 20);
			// The DamageText and Title children are reached by name through FindChild in the
			// assertions below.
			Child(c.DamageObj, "DamageText", typeof(Image));
			Child(c.ResultPanel, "Title", typeof(Image));
		});
		// One frame lets start-up logic pick the enemy, fill the party slots and write the time
		// label.
		Host.Frame();
		return b;
	}

	private static string timeLeft(BattleController b) { return b.TimeLimitList[0].GetComponent<Text>().text; }

	// 攻撃して、揺れ始め（ダメージ表示）と揺れ終わりまで進める
	private static void attack(BattleController b)
	{
		b.Attack();
		// Up to 30 frames for the shake to start (damage mark shown), then up to 40 for it to end.
		Assert.True(Host.Until(() => b.DamageObj.activeSelf, 30));
		Assert.True(Host.Until(() => !b.DamageObj.activeSelf, 40));
	}

	[Fact]
	public void BattleWinsWithThePartyFadesTheEnemyPaysAndAsksAnAdThenAClickGoesToAlchemy()
	{
		// With no fusion done, a party of monsters 1 and 2 faces enemy 1 with 10 HP.
		Data.MonsterList.AddRange(new[] { 1, 2 });
		BattleController b = battle();
		// Reads the interstitial at IntersIdxAlways from the private list so its ShowCount can be
		// checked.
		InterstitialAd ad = Private<List<InterstitialAd>>(AdMobUtility.instance, "interstitialList")[ConstValue.IntersIdxAlways];
		Assert.Equal(new[] { 1, 10 }, new[] { Data.EnemyId, Data.EnemyHP });
		Assert.True((DateTime.Now - Data.BattleStartTime.Value).TotalSeconds < 5);
		// The new enemy is written to PlayerPrefs at once, not only kept in Data.
		Assert.Equal(new[] { 1, 10 }, new[] { PlayerPrefs.GetInt("EnemyId"), PlayerPrefs.GetInt("EnemyHP") });
		Assert.Equal(new[] { "monster_1", "monster_2" }, b.MonsterList.Take(2).Select(m => m.GetComponent<Image>().sprite.name));
		// Only two party members, so the third slot stays null.
		Assert.True(b.MonsterList[2] == null);
		// A fresh fight shows the full 60 minutes.
		Assert.Equal("60min", timeLeft(b));
		Assert.False(b.ResultPanel.activeSelf || b.MenuButtonList[0].interactable);
		Assert.False(b.TicketPanel.activeSelf);
		b.BattleStart();
		Assert.False(b.BattleStartPanel.activeSelf);

		// 3 + 5 = 8 ずつ: 揺れてダメージマークが出て、元の位置に戻る
		Vector3 home = b.EnemyObj.transform.position;
		b.Attack();
		// 10 − 8 = 2 HP left, and it is saved immediately.
		Assert.Equal(2, Data.EnemyHP);
		Assert.Equal(2, PlayerPrefs.GetInt("EnemyHP"));
		Assert.True(Host.Until(() => b.DamageObj.activeSelf, 30));
		Assert.Equal("se_attack", Host.PlayedSounds.Last());
		Assert.Contains(b.DamageObj.GetComponent<Image>().sprite, b.DamageSpriteList);
		Assert.Contains(b.DamageObj.transform.FindChild("DamageText").GetComponent<Image>().sprite, b.DamageTextList);
		// Partway through the shake the enemy is away from its home position.
		Host.Seconds(0.2f);
		Assert.NotEqual(home, b.EnemyObj.transform.position);
		Assert.True(Host.Until(() => !b.DamageObj.activeSelf, 40));
		Assert.Equal(home, b.EnemyObj.transform.position);
		// Gauge position for 2 of 10 HP with the 200-wide gauge.
		Assert.Equal(170f, b.GuageRect.localPosition.x, 3);

		// The second hit of 8 exceeds the remaining 2 HP, so it plays the last-attack sound.
		attack(b);
		Assert.Equal("se_last_attack", Host.PlayedSounds.Last());
		Host.Seconds(2.5f);
		// 2.5 s after the finishing hit the enemy image is partly faded.
		Assert.InRange(b.EnemyImage.color.a, 0.1f, 0.9f);
		Assert.True(Host.Until(() => Data.EnemyId == 0, 200));
		Assert.Equal(0f, b.EnemyImage.color.a);
		Assert.Equal("bgm_win", Sound.CurrentBgm);
		// Enemy 1 pays 20 experience and 100 gold, and the saved EnemyId is reset to 0.
		Assert.Equal(new[] { 20, 100, 0 }, new[] { Data.Experience, Data.Gold, PlayerPrefs.GetInt("EnemyId") });
		Assert.Null(Data.BattleStartTime);
		Assert.Equal("EXP：20Points", b.Exp.text);
		Assert.Equal("GOLD：100ゴールド", b.Gold.text);
		Assert.True(b.ResultPanel.activeSelf && b.ResultPanel.transform.FindChild("Title").gameObject.activeSelf);

		// 結果パネルが現れきってから、ボタンが戻りインタースティシャル 0
		Host.Seconds(0.5f);
		// Half a second in, the result objects are about half visible, and no ad has been shown
		// yet.
		Assert.InRange(b.ResultObjectList[0].GetComponent<Image>().color.a, 0.4f, 0.6f);
		Assert.Equal(0, ad.ShowCount);
		Assert.True(Host.Until(() => b.MenuButtonList[0].interactable, 40));
		Assert.True(b.MenuButtonList.All(m => m.interactable));
		Assert.Equal(1f, b.ResultPanel.GetComponent<Image>().color.a);
		// The ad is shown exactly once, only after the buttons are enabled.
		Assert.Equal(1, ad.ShowCount);
		// A tap on the result returns to the alchemy scene and switches back to the main BGM.
		Host.Tap();
		Assert.Equal("S3_Alchemy", Application.loadedLevelName);
		Assert.Equal("bgm_main", Sound.CurrentBgm);
	}

	[Fact]
	public void ResumedFightKeepsItsHpAndIsLostWhenTheTimeLimitHasPassed()
	{
		Data.EnemyId = 2;
		Data.EnemyHP = 15;
		Data.Gold = 500;
		// 60 − 20.5 = 39.5 minutes remain, shown as 40min; the stored HP of 15 is kept.
		Data.BattleStartTime = DateTime.Now.AddMinutes(-20.5);
		BattleController b = battle();
		Assert.Equal(new[] { 2, 15 }, new[] { Data.EnemyId, Data.EnemyHP });
		Assert.Equal("40min", timeLeft(b));
		Assert.Equal(60f, b.GuageRect.localPosition.x, 3);

		// 期限切れ: 敵が消え、経験値 0、ゴールドが 1 割減り、負けの画像
		Data.BattleStartTime = DateTime.Now.AddMinutes(-61);
		// Moving the start 61 minutes back makes the limit pass, so the fight ends within 300
		// frames.
		Assert.True(Host.Until(() => Data.EnemyId == 0, 300));
		// Losing pays no experience and takes a tenth of the gold: 500 − 50 = 450; HP stays at 15.
		Assert.Equal(new[] { 0, 450, 15 }, new[] { Data.Experience, Data.Gold, Data.EnemyHP });
		Assert.Equal("GOLD：-50ゴールド", b.Gold.text);
		Assert.Equal("EXP：0Points", b.Exp.text);
		Assert.Same(b.LoseImage, b.ResultPanel.GetComponent<Image>().sprite);
		Assert.False(b.ResultPanel.transform.FindChild("Title").gameObject.activeSelf);
		Assert.NotEqual("bgm_win", Sound.CurrentBgm);
		// Attacks after the loss change nothing.
		b.Attack();
		Assert.Equal(15, Data.EnemyHP);
		Assert.True(Host.Until(() => b.MenuButtonList[0].interactable, 80));
		Host.Seconds(5f);
		Assert.Equal(0f, b.EnemyImage.color.a);
		Host.Tap();
		Assert.Equal("S3_Alchemy", Application.loadedLevelName);
	}

	[Fact]
	public void TicketWinsInOneHitAndTheFirstClickClosesTheLevelUp()
	{
		// Two tickets and 90 experience; the win should push experience past the level-2
		// threshold.
		Data.TicketsCount = 2;
		Data.Experience = 90;
		Data.MonsterList.Add(3);
		BattleController b = battle();
		Assert.True(b.TicketPanel.activeSelf);
		// The ticket panel opens because tickets are held, and its message shows the count.
		Assert.Contains("2枚", b.TicketMessage.text);
		b.OnClick_TicketUseButton();
		Assert.False(b.TicketPanel.activeSelf || b.BattleStartPanel.activeSelf);
		// Using a ticket spends one (2 → 1) and sets HP to −1, so the single hit is the last
		// attack.
		Assert.Equal(new[] { 1, -1 }, new[] { Data.TicketsCount, Data.EnemyHP });
		Assert.True(Host.Until(() => b.DamageObj.activeSelf, 30));
		Assert.Equal("se_last_attack", Host.PlayedSounds.Last());
		// 90 plus enemy 1's 20 makes 110 and level 2; the wait is long to cover the fade and
		// result panel.
		Assert.True(Host.Until(() => b.LvUpCtrl.LvUpShow, 800));
		Assert.Equal(new[] { 110, 2 }, new[] { Data.Experience, Data.Level });
		Assert.Equal(Vector2.zero, b.LvUpCtrl.LvUpPanel.GetComponent<RectTransform>().anchoredPosition);
		// The first tap only slides the level-up panel off the origin; the scene stays.
		Host.Tap();
		Assert.Equal("S7_Battle", Application.loadedLevelName);
		Assert.NotEqual(Vector2.zero, b.LvUpCtrl.LvUpPanel.GetComponent<RectTransform>().anchoredPosition);
		// The second tap leaves for alchemy.
		Host.Tap();
		Assert.Equal("S3_Alchemy", Application.loadedLevelName);

		// 閉じるボタンはパネルを閉じるだけ
		Data.TicketsCount = 1;
		// A new battle with one ticket, closed rather than used.
		b = battle();
		b.OnClick_TicketPanelCloseButton();
		Assert.False(b.TicketPanel.activeSelf);
		Assert.Equal(1, Data.TicketsCount);
	}

	[Fact]
	public void AfterTheFirstFusionTheFightTakesTheCurrentMonstersEnemyAndNoPartyHitsForTwo()
	{
		// After the first fusion the enemy comes from the current monster: monster 2 gives enemy 3
		// with 30 HP, and the party slots are all empty.
		Data.AlchemyStatusList[0] = true;
		Data.CurrentMonster = 2;
		BattleController b = battle();
		Assert.Equal(new[] { 3, 30 }, new[] { Data.EnemyId, Data.EnemyHP });
		Assert.True(b.MonsterList.All(m => m == null));
		attack(b);
		// Without a party each attack deals 2: 30 − 2 = 28, and it is not the last attack.
		Assert.Equal(28, Data.EnemyHP);
		Assert.Equal("se_attack", Host.PlayedSounds.Last());
	}

	[Fact]
	public void FailedFusionGoesToBattleWithItsMusicAfterABlackFade()
	{
		Enter("S6_AlchemyFail", "S3_Alchemy");
		Build<AlchemyFailController>();
		// White beforehand, so the switch to black proves the fade started.
		GUI.color = Color.white;
		// Within two frames the battle music starts and the GUI colour turns black.
		Host.Frames(2);
		Assert.Equal("S7_bgm_1", Sound.CurrentBgm);
		Assert.Equal(new[] { 0f, 0f, 0f }, new[] { GUI.color.r, GUI.color.g, GUI.color.b });
		Assert.Equal("S6_AlchemyFail", Application.loadedLevelName);
		// The scene changes only later, then the fade back completes.
		Assert.True(Host.Until(() => Application.loadedLevelName == "S7_Battle", 100));
		Assert.True(Host.Until(() => Faded, 100));
		Assert.Equal(new[] { "S6_AlchemyFail", "S7_Battle" }, Host.LoadedScenes);
		// The battle scene records the failure scene as where it came from.
		Assert.Equal("S6_AlchemyFail", SceneUtil.PreviousScene);
	}

	[Fact]
	public void ClosingSlidesCrossFadeAtEachClickAndTheLastGoesToTheLogoWithAWhiteFade()
	{
		Enter("S18_GameEnd");
		// Three background colours, one per slide.
		var colors = new List<Color> { Color.black, new Color(1f, 0f, 0f), new Color(0f, 0f, 1f) };
		// Build は List<Color> を作れないので、シーンのとおりに手で置く
		GameObject go = Host.UI("GameEndController");
		// Kept inactive so the lists and images are assigned before the component's Awake runs.
		go.SetActive(false);
		GameEndController g = go.AddComponent<GameEndController>();
		g.BackColorList = colors;
		g.SpriteList = Enumerable.Range(0, 3).Select(i => Resources.Load<Sprite>("Sprites/GameEnd/slide_" + i)).ToList();
		Image image(string name) { return Host.UI(name, go, typeof(Image)).GetComponent<Image>(); }
		g.Background = image("Background");
		g.EvenImage = image("EvenImage");
		g.OddImage = image("OddImage");
		go.SetActive(true);
		Host.Frame();
		// The first slide sits on the even image over the first colour.
		Assert.Equal(colors[0], g.Background.color);
		Assert.Same(g.SpriteList[0], g.EvenImage.sprite);

		Host.Tap();
		// Each tap puts the next slide on the other image: slide 1 goes to the odd image.
		Assert.Same(g.SpriteList[1], g.OddImage.sprite);
		Host.Seconds(1.5f);
		// Halfway through the cross-fade, the odd image and the background's red channel (0 → 1)
		// are both near 0.5.
		Assert.InRange(g.OddImage.color.a, 0.4f, 0.6f);
		Assert.InRange(g.Background.color.r, 0.4f, 0.6f);
		// 切り替え中のクリックは数えない
		Host.Tap();
		Host.Seconds(1.6f);
		// Once the fade ends, the even image still holds slide 0 but is transparent.
		Assert.Same(g.SpriteList[0], g.EvenImage.sprite);
		Assert.Equal(new[] { 0f, 1f }, new[] { g.EvenImage.color.a, g.OddImage.color.a });
		Assert.Equal(colors[1], g.Background.color);

		Host.Tap();
		// Slide 2 goes back on the even image, alternating with the odd one.
		Assert.Same(g.SpriteList[2], g.EvenImage.sprite);
		Host.Seconds(3.1f);
		Assert.Equal(new[] { 1f, 0f }, new[] { g.EvenImage.color.a, g.OddImage.color.a });
		Assert.Equal(colors[2], g.Background.color);

		// Black first, so the switch to white on the last tap can be seen.
		GUI.color = Color.black;
		Host.Tap();
		Assert.Equal(new[] { 1f, 1f, 1f }, new[] { GUI.color.r, GUI.color.g, GUI.color.b });
		Host.Seconds(2.3f);
		// The white fade still holds the scene after 2.3 s; the logo loads within 20 more frames.
		Assert.Equal("S18_GameEnd", Application.loadedLevelName);
		Assert.True(Host.Until(() => Application.loadedLevelName == "S0_Logo", 20));
	}

	[Fact]
	public void FloatingObjectsBobInASineEachOutOfStep()
	{
		// AiryObj is looked up by name in the game assembly.
		Type airy = typeof(GameData).Assembly.GetType("AiryObj");
		var objects = Enumerable.Range(0, 3).Select(i => Host.UI("Airy" + i, null, airy)).ToArray();
		var ys = objects.Select(o => new List<float>()).ToArray();
		// Samples frames 0 to 200, 201 y-values per object.
		for (int f = 0; f <= 200; f++) {
			Host.Frame();
			for (int i = 0; i < 3; i++) {
				ys[i].Add(objects[i].transform.position.y);
			}
		}
		for (int i = 0; i < 3; i++) {
			// Amplitude is a public field read through reflection.
			float amplitude = (float)airy.GetField("Amplitude").GetValue(objects[i].GetComponent(airy));
			float swing = ys[i].Max() - ys[i].Min();
			// 2 フレームごとに A・sin を足すので、200 フレームで一周し、振れ幅は A / sin(2π/199)
			Assert.Equal(amplitude / Mathf.Sin(2 * Mathf.PI / 199), swing, amplitude * 0.5f + 0.001f);
			// After one full period each object is back within 2% of its swing of where it
			// started.
			Assert.True(Math.Abs(ys[i][200] - ys[i][0]) < 0.02f * swing + 0.001f);
		}
		// The peaks fall on different frames, so the objects do not bob in step.
		Assert.True(ys.Select(y => y.IndexOf(y.Max())).Distinct().Count() > 1);
	}
}
