/*
 * xUnit tests that walk the alchemy flow scene by scene: choosing items and silhouettes, putting
 * items into the alchemy room's slots, the fusion sequence, the monster detail screen with its
 * bonuses, review prompt and video reward, and the collection list. The helpers build each scene's
 * controller with the child objects and components it looks up, such as buttons on prefabs, a slot
 * icon, and renderers and particles for the fusion, then run a frame. Each test first sets up the
 * shared Data, then checks UI state, Data in memory, and what saved() reads back through
 * Data.Load().
 */
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// 錬金: 素材とシルエットの選択、錬金部屋、合体、モンスター詳細、図鑑
public class AlchemyJobsTest : GameTest
{
	/// <summary>
	/// The tests compare these with Assert.Same, so the controllers must hold the very object this
	/// load returns.
	/// </summary>
	private static Sprite sprite(string path) { return Resources.Load<Sprite>("Sprites/" + path); }

	/// <summary>
	/// FindChild returns null when a path step is missing, so a wrong path fails here with a
	/// NullReferenceException rather than a clear assertion.
	/// </summary>
	private static Button button(Transform list, string path) { return list.FindChild(path).GetComponent<Button>(); }

	private static GameData saved()
	{
		// Reloads Data from the save, so the assertions see what was written and not only what is
		// in memory.
		Data.Load();
		return Data;
	}

	private static AlchemyController room()
	{
		Enter("S3_Alchemy", "S10_Harvest");
		// Both prefabs get Buttons to click, the selected prefab gets a Frame/Item image for its
		// slot icon, there is one Information text, and Execute and the warning start off, so the
		// controller itself has to turn them on.
		AlchemyController c = Build<AlchemyController>(a => {
			a.ItemPrefab.AddComponent<Button>();
			a.SelectedItemPrefab.AddComponent<Button>();
			Child(a.SelectedItemPrefab, "Frame/Item", typeof(Image));
			a.InformationList = new List<GameObject> { Host.UI("Information", a.gameObject, typeof(Text)) };
			a.ExecuteButton.interactable = false;
			a.WarningPanel.SetActive(false);
		});
		Host.Frame();
		return c;
	}

	// レベル3（スロット3つ）、ホムンクルスと素材1, 2, 4 を持って入る錬金部屋
	private static AlchemyController homunculusRoom()
	{
		// Level 3 is what gives the homunculus its third slot; the warning test shows two slots at
		// the default level.
		Data.Level = 3;
		Data.CurrentMonster = 3;
		Data.ItemList.AddRange(new[] { 1, 2, 4 });
		Data.PickupItemList.AddRange(new[] { 1, 2, 4 });
		return room();
	}

	// 合体の演出: AlchemyPracticeController が先に Start する
	private static Alchemist3DManager fusion()
	{
		Enter("S4_AlchemyPractice", "S3_Alchemy");
		AlchemyPracticeController practice = Build<AlchemyPracticeController>();
		Alchemist3DManager a = Build<Alchemist3DManager>(m => {
			// The practice controller is built first; the 3D manager gets sprite renderers on its
			// boxes and flash, an Icon mesh on each item object and particle systems, and then
			// becomes the practice controller's animation object.
			foreach (GameObject go in new[] { m.MonsterBox_0, m.MonsterBox_1, m.ExplodeFlash }) { go.AddComponent<SpriteRenderer>(); }
			m.ItemObjList.ForEach(go => Child(go, "Icon", typeof(MeshRenderer)));
			m.AfterEffect.AddComponent<ParticleSystem>();
			m.Particles = new[] { Host.UI("Particle", m.gameObject, typeof(ParticleSystem)) };
		});
		practice.AlchemyAnimation = a.gameObject;
		Host.Frame();
		return a;
	}

	private static MonsterDetailController detail(string previous)
	{
		Enter("S5_MonsterDetail", previous);
		LevelController level = Build<LevelController>();
		// The detail screen's level-up panel is the LevelController's own panel, so a level-up
		// shows up as moves of d.LevelUpPanel.
		MonsterDetailController d = Build<MonsterDetailController>(m => m.LevelUpPanel = (RectTransform)level.LvUpPanel.transform);
		Host.Frame();
		return d;
	}

	[Fact]
	public void ItemChoiceListsOwnedItemsAndTogglesThemOnThePickUpList()
	{
		// Items 1 and 3 are owned; only 3 is picked, and it also sits in the first slot.
		Data.ItemList.AddRange(new[] { 1, 3 });
		Data.PickupItemList.Add(3);
		Data.SetItemList.AddRange(new[] { 3, 0 });
		Enter("S12_ItemSelect", "S10_Harvest");
		ItemSelectController c = Build<ItemSelectController>(s => Row(s.ItemPrefab, new[] { "Name" }, new[] { "Image" }, new[] { "Button" }));
		Host.Frame();
		// Rows follow ItemList order, so Item0 is item 1 and Item1 is item 3.
		Assert.Equal(2, c.Items.childCount);
		Assert.Equal("水の石", c.Items.FindChild("Item0/Name").GetComponent<Text>().text);
		Assert.Same(sprite("Item/item_1"), c.Items.FindChild("Item0/Image").GetComponent<Image>().sprite);
		Assert.Equal("btn_release", button(c.Items, "Item1/Button").image.sprite.name);

		// Picking appends, so 3 stays first and 1 follows.
		Host.Click(button(c.Items, "Item0/Button"));
		Assert.Equal(new[] { 3, 1 }, Data.PickupItemList);
		Assert.Equal("btn_release", button(c.Items, "Item0/Button").image.sprite.name);
		// Releasing item 3 also clears it from its slot, so SetItemList goes from {3, 0} to {0,
		// 0}.
		Host.Click(button(c.Items, "Item1/Button"));
		Assert.Equal(new[] { 1 }, Data.PickupItemList);
		Assert.Equal("btn_set", button(c.Items, "Item1/Button").image.sprite.name);
		Assert.Equal(new[] { 0, 0 }, Data.SetItemList);
	}

	[Fact]
	public void SilhouetteChoiceListsOwnedSilhouettesAndSetsTheCurrentMonster()
	{
		// Status index i stands for monster i + 1: indices 0 and 2 are monsters 1 and 3, as the
		// click below sets CurrentMonster to 1.
		Data.SilhouetteStatusList[0] = Data.SilhouetteStatusList[2] = true;
		Data.CurrentMonster = 3;
		Enter("S13_SilhouetteSelect", "S10_Harvest");
		SilhouetteSelectController c = Build<SilhouetteSelectController>(s => Row(s.SilhouettePrefab, new[] { "Name" }, new[] { "Image" }, new[] { "Button" }));
		Host.Frame();
		// There are two rows, named by status index, so they are Silhouette0 and Silhouette2 with
		// no Silhouette1.
		Assert.Equal(2, c.Silhouettes.childCount);
		Assert.Equal("ホムンクルス", c.Silhouettes.FindChild("Silhouette2/Name").GetComponent<Text>().text);
		Assert.Same(sprite("Silhouette/silhouette_1"), c.Silhouettes.FindChild("Silhouette0/Image").GetComponent<Image>().sprite);
		// The current monster's button is disabled, and choosing another monster moves the
		// disabled state to that monster's button.
		Assert.False(button(c.Silhouettes, "Silhouette2/Button").interactable);

		Host.Click(button(c.Silhouettes, "Silhouette0/Button"));
		Assert.Equal(1, Data.CurrentMonster);
		Assert.False(button(c.Silhouettes, "Silhouette0/Button").interactable);
		Assert.True(button(c.Silhouettes, "Silhouette2/Button").interactable);
	}

	[Fact]
	public void AlchemyRoomPutsPickedItemsInSlotsAndGoesToTheFusion()
	{
		AlchemyController c = homunculusRoom();
		// Entering the room requests the always interstitial once.
		Assert.Equal(1, Private<List<InterstitialAd>>(AdMobUtility.instance, "interstitialList")[ConstValue.IntersIdxAlways].ShowCount);
		Assert.Equal("ホムンクルス", c.MonsterName.text);
		Assert.Same(sprite("Silhouette/silhouette_3"), c.SilhouetteObj.sprite);
		Assert.Equal(3, c.SelectedItems.transform.childCount);
		// The slots start empty, with one 0 in SetItemList per slot.
		Assert.Equal(new[] { 0, 0, 0 }, Data.SetItemList);
		Assert.NotNull(c.Items.FindChild("Item4"));
		Assert.False(c.WarningPanel.activeSelf);
		Assert.False(c.ExecuteButton.interactable);

		// Items fill the slots in click order: 2 and then 4 give {2, 4, 0}; a placed item leaves
		// the list, and the information text names the last one placed.
		Host.Click(button(c.Items, "Item2"));
		Host.Click(button(c.Items, "Item4"));
		Host.Frame();
		Assert.Equal(new[] { 2, 4, 0 }, Data.SetItemList);
		Assert.Same(sprite("Item/item_4"), c.SelectedItems.transform.FindChild("Select1/Frame/Item").GetComponent<Image>().sprite);
		Assert.Equal("錬金アイテム：スライムの核", c.InformationList[0].GetComponent<Text>().text);
		Assert.Null(c.Items.FindChild("Item2"));
		Assert.True(c.ExecuteButton.interactable);

		// Clicking a slot returns its item to the list and leaves a 0 in its place without
		// shifting the others.
		Host.Click(button(c.SelectedItems.transform, "Select0"));
		Host.Frame();
		Assert.Equal(new[] { 0, 4, 0 }, Data.SetItemList);
		Assert.NotNull(c.Items.FindChild("Item2"));
		Assert.True(c.ExecuteButton.interactable);
		Host.Click(button(c.SelectedItems.transform, "Select1"));
		// With every slot empty Execute turns off again; a single set item is enough to keep it
		// on.
		Assert.False(c.ExecuteButton.interactable);

		Host.Click(button(c.Items, "Item1"));
		// Execute with only item 1 set still loads the fusion scene, which starts the S4_bgm_1
		// track.
		c.OnClick_ExecuteButton();
		Host.Frame();
		Assert.Equal("S4_AlchemyPractice", Application.loadedLevelName);
		Assert.Equal("S4_bgm_1", Sound.CurrentBgm);
	}

	[Fact]
	public void AlchemyRoomDropsTheSlotsTheNextMonsterDoesNotNeed()
	{
		AlchemyController c = homunculusRoom();
		foreach (string item in new[] { "Item1", "Item2", "Item4" }) { Host.Click(button(c.Items, item)); }
		Assert.Equal(new[] { 1, 2, 4 }, Data.SetItemList);
		// スライム（素材2つ）に変えると、3つ目のスライムの核は部屋に戻る
		Data.CurrentMonster = 1;
		// Rebuilding the room re-reads CurrentMonster and cuts the slot list to the new monster's
		// length, returning item 4 to the list.
		c = room();
		Assert.Equal(2, c.SelectedItems.transform.childCount);
		Assert.Equal(new[] { 1, 2 }, Data.SetItemList);
		Assert.NotNull(c.Items.FindChild("Item4"));
		Assert.True(c.ExecuteButton.interactable);
	}

	[Fact]
	public void AlchemyRoomWarnsWhatToBuyAndKeepsExecuteOffWithoutASilhouette()
	{
		// With default Data there is neither a silhouette nor an item, so the warning asks for
		// both.
		AlchemyController c = room();
		Assert.Equal("鍛冶屋でシルエット、素材を買ってセットするんだ！", c.WarningText.text);
		Assert.True(c.WarningPanel.activeSelf);
		c.CloseWarningPanel();
		Assert.False(c.WarningPanel.activeSelf);

		// 前に置いた素材が枠に残っていても、シルエットがなければ実行できない
		Data.ItemList.Add(1);
		Data.PickupItemList.Add(1);
		// Item 1 is owned, picked and set, but there is no current monster, so the warning asks
		// only for a silhouette.
		Data.SetItemList[0] = 1;
		c = room();
		Assert.Equal("鍛冶屋でシルエットを買ってセットするんだ！", c.WarningText.text);
		Assert.Same(sprite("Item/item_1"), c.SelectedItems.transform.FindChild("Select0/Frame/Item").GetComponent<Image>().sprite);
		Assert.False(c.ExecuteButton.interactable);

		Data.CurrentMonster = 3;
		// Owning item 1 is not enough: with the pickup list cleared the room warns as if no items
		// were held.
		Data.PickupItemList.Clear();
		Data.SetItemList.Clear();
		c = room();
		Assert.Equal("鍛冶屋で素材を買ってセットするんだ！", c.WarningText.text);
		Assert.True(c.WarningPanel.activeSelf);
		// At the default level the homunculus room has two slots, against three at level 3.
		Assert.Equal(2, c.SelectedItems.transform.childCount);
	}

	[Fact]
	public void FusionOfTheMonstersItemsUsesThemUpAndMovesOnToTheDetailInWhite()
	{
		Data.CurrentMonster = 1;
		Data.ItemList.AddRange(new[] { 1, 2, 3 });
		Data.PickupItemList.AddRange(new[] { 1, 2, 3 });
		// The slime's two slots hold items 2 and 1; item 3 is owned and picked but not set.
		Data.SetItemList.AddRange(new[] { 2, 1 });
		Sound.PlayBGM("S4_bgm_1");
		Alchemist3DManager a = fusion();
		Assert.True(a.IsSuccess);
		Assert.Equal(2, a.ItemSpriteList.Count);
		// Only the set items are used up: 3 is left both in the saved ItemList and in
		// PickupItemList.
		Assert.Equal(new[] { 3 }, saved().ItemList);
		Assert.Equal(new[] { 3 }, Data.PickupItemList);
		Assert.Empty(Data.SetItemList);
		// A success gives no experience at this point; the detail screen pays it.
		Assert.Equal(0, Data.Experience);

		Assert.True(Host.Until(() => Application.loadedLevelName == "S5_MonsterDetail", 1000));
		// The sequence runs for more than 13.8 s of game time before the detail scene loads.
		Assert.True(Time.time > 13.8f);
		Assert.Equal(new[] { "S4_se_1" }, Host.PlayedSounds);
		Assert.Equal("bgm_main", Sound.CurrentBgm);
		// A success fades out in white; the failure in the next test fades in black.
		Assert.Equal(Color.white, Private<Color>(SingletonMonoBehaviour<FadeFilter>.Instance, "fadeColor"));
		Assert.Equal("S4_AlchemyPractice", SceneUtil.PreviousScene);
	}

	[Fact]
	public void FusionOfOtherItemsFailsWithFailExpAndMovesOnToTheFailScreen()
	{
		Data.CurrentMonster = 1;
		Data.ItemList.AddRange(new[] { 1, 3 });
		Data.PickupItemList.AddRange(new[] { 1, 3 });
		// Items 1 and 3 do not make a slime, so the fusion fails.
		Data.SetItemList.AddRange(new[] { 1, 3 });
		Alchemist3DManager a = fusion();
		Assert.False(a.IsSuccess);
		// A failure still uses up both set items and gives 10 experience.
		Assert.Equal(10, saved().Experience);
		Assert.Empty(Data.ItemList);
		Assert.True(Host.Until(() => Application.loadedLevelName == "S6_AlchemyFail", 1000));
		Assert.Equal(new[] { "S4_se_2" }, Host.PlayedSounds);
		Assert.False(Sound.IsPlay);
		Assert.Equal(Color.black, Private<Color>(SingletonMonoBehaviour<FadeFilter>.Instance, "fadeColor"));
	}

	[Fact]
	public void MonsterDetailAfterAFusionPaysTheBonusAndFadesInTheStory()
	{
		Data.CurrentMonster = 2;
		// Only monster 1 has been made before, so monster 2 is a first fusion and pays the full
		// bonus.
		Data.AlchemyStatusList[0] = true;
		MonsterDetailController d = detail("S4_AlchemyPractice");
		Assert.Equal("ゴーレム", d.MonsterName.text);
		Assert.Equal("EXP：100Points", d.SuccessExp.text);
		Assert.Equal("GOLD：500ゴールド", d.SuccessGold.text);
		Assert.False(d.BackButton.activeSelf);
		Assert.True(d.ReviewPanel.activeSelf);
		Assert.True(d.StoryPanel.activeSelf);
		Assert.False(d.StoryButton.interactable);
		Assert.Equal(0f, d.Story.color.a);

		// レベルアップのパネルが出ている間（と閉じてから1秒）はクリックでボーナスを閉じない
		Host.Seconds(1.1f);
		Assert.Equal(Vector2.zero, d.LevelUpPanel.anchoredPosition);
		Host.Tap();
		Assert.True(d.SuccessBonusPanel.activeSelf);
		Host.Seconds(4f);
		Host.Tap();
		Assert.NotEqual(Vector2.zero, d.LevelUpPanel.anchoredPosition);
		Assert.True(d.SuccessBonusPanel.activeSelf);
		Host.Seconds(1.1f);
		Host.Tap();
		Assert.False(d.SuccessBonusPanel.activeSelf);
		// Closing the bonus fades the story in, with the text and the first story panel going from
		// alpha 0 to 1.
		Assert.Equal(1f, d.Story.color.a);
		Assert.Equal(1f, d.StoryPanelList[0].GetComponent<Image>().color.a);

		d.OnClick_CloseButton();
		Assert.False(d.StoryPanel.activeSelf);
		Assert.True(d.StoryButton.interactable);
		GameData s = saved();
		// Saved after closing: 500G, 100 experience, level 2, and monster 2 (status index 1)
		// marked as made.
		Assert.Equal(new object[] { 500, 100, 2, true }, new object[] { s.Gold, s.Experience, s.Level, s.AlchemyStatusList[1] });
	}

	[Fact]
	public void MonsterDetailPaysATenthOnARepeatAndAsksForAReviewUntilAnswered()
	{
		Data.CurrentMonster = 1;
		// A first slime fusion pays 50 experience and 300G and does not ask for a review.
		Assert.False(detail("S4_AlchemyPractice").ReviewPanel.activeSelf);
		Assert.Equal(new[] { 50, 300 }, new[] { Data.Experience, Data.Gold });

		Data.CurrentMonster = 2;
		Data.AlchemyStatusList[1] = true;
		MonsterDetailController d = detail("S4_AlchemyPractice");
		// A monster that has already been made pays a tenth: 50G instead of 500 and 10 experience
		// instead of 100, so 50 + 10 = 60 and 300 + 50 = 350.
		Assert.Equal("GOLD：50ゴールド", d.SuccessGold.text);
		Assert.Equal(new[] { 60, 350 }, new[] { saved().Experience, Data.Gold });
		// Cancel only closes the panel and the next visit asks again; reject stores PostReview,
		// which stops the asking.
		d.OnClick_ReviewCancelButton();
		Assert.False(d.ReviewPanel.activeSelf);

		d = detail("S4_AlchemyPractice");
		Assert.True(d.ReviewPanel.activeSelf);
		d.OnClick_ReviewRejectButton();
		Assert.True(saved().PostReview);
		Assert.False(detail("S4_AlchemyPractice").ReviewPanel.activeSelf);

		Data.PostReview = false;
		// The review button opens the store page, read back through Host.LastUrl, and also stores
		// PostReview.
		detail("S4_AlchemyPractice").OnClick_ReviewButton();
		Assert.Equal("market://details?id=com.example.alchemist", Host.LastUrl);
		Assert.True(saved().PostReview);
	}

	[Fact]
	public void MonsterDetailFromTheCollectionShowsTheChosenMonsterAndSetsItInTheParty()
	{
		// Coming from S8_Collection, the screen shows SelectedMonster and pays no bonus, so gold
		// stays 0.
		Data.AlchemyStatusList[0] = Data.AlchemyStatusList[2] = true;
		Data.SelectedMonster = 3;
		Data.MonsterList.Add(1);
		MonsterDetailController d = detail("S8_Collection");
		Assert.Equal(new[] { "ホムンクルス", "攻撃力：8", "KEY:homun3" }, new[] { d.MonsterName.text, d.Attack.text, d.KeyCode.text });
		Assert.Same(sprite("Monster/monster_3"), d.MonsterImage.sprite);
		Assert.True(d.BackButton.activeSelf);
		Assert.False(d.SuccessBonusPanel.activeSelf || d.SuccessMessageList[0].activeSelf || d.ReviewPanel.activeSelf || d.StoryPanel.activeSelf);
		Assert.Same(d.SetButtonSprite, d.SetButtonImage.sprite);
		Assert.Equal(0, Data.Gold);

		// Set appends the shown monster to the party list and a second press removes it; the
		// button sprite follows each state.
		d.OnClick_SetButton();
		Assert.Equal(new[] { 1, 3 }, Data.MonsterList);
		Assert.Same(d.ReleaseButtonSprite, d.SetButtonImage.sprite);
		d.OnClick_SetButton();
		Assert.Equal(new[] { 1 }, Data.MonsterList);
		Assert.Same(d.SetButtonSprite, d.SetButtonImage.sprite);

		d.OnClick_StoryButton();
		Assert.True(d.StoryPanel.activeSelf);
		Assert.False(d.StoryButton.interactable);
		d.OnClick_CloseButton();
		Assert.False(d.StoryPanel.activeSelf);
		// Back loads S8_Collection, the scene passed to detail().
		d.OnClick_BackButton();
		Host.Frame();
		Assert.Equal("S8_Collection", Application.loadedLevelName);
	}

	[Fact]
	public void MonsterDetailVideoPaysTheStageMonstersRewardGold()
	{
		Data.AlchemyStatusList[0] = true;
		Data.SelectedMonster = 1;
		Sound.PlayBGM("bgm_main");
		MonsterDetailController d = detail("S8_Collection");
		Host.Frame();
		d.OnClick_PlayMovieButton();
		// Playing the video stops the BGM; it comes back once the video ends.
		Assert.False(Sound.IsPlay);
		Host.Frames(2);
		// 80G is the stage monster's reward_gold while only monster 1 has been made.
		Assert.Equal(80, saved().Gold);
		Assert.Equal("bgm_main", Sound.CurrentBgm);
		Assert.False(d.MovieRewardPanel.activeSelf);
		Host.Frames(2);
		// Two more frames are needed before the next video is ready again.
		Assert.True(GameObject.Find("AdfurikunMovieRewardUtility").GetComponent<AdfurikunMovieRewardUtility>().isPreparedMovieReward());

		// 全モンスター錬金後は、最後のホムンクルス（reward_gold 120）
		Data.AlchemyStatusList[1] = Data.AlchemyStatusList[2] = true;
		// The panel is reopened by hand because finishing the first video closed it.
		d.MovieRewardPanel.SetActive(true);
		d.OnClick_PlayMovieButton();
		Host.Frames(2);
		// 80 + 120 = 200 saved.
		Assert.Equal(200, saved().Gold);
		Assert.False(d.MovieRewardPanel.activeSelf);
	}

	[Fact]
	public void CollectionListsFusedMonstersTogglesThePartyAndOpensTheDetail()
	{
		Data.AlchemyStatusList[0] = Data.AlchemyStatusList[2] = true;
		Data.MonsterList.Add(3);
		Enter("S8_Collection", "S10_Harvest");
		CollectionController c = Build<CollectionController>(s => {
			// The detail scene name is set on the controller, and the test later expects that
			// scene to be loaded.
			s.MonsterDetailScenesName = "S5_MonsterDetail";
			Row(s.MonsterPrefab, new[] { "Frame/Name" }, new[] { "MonsterImage" }, new[] { "Frame/SetButton", "Frame/DetailButton" });
		});
		Host.Frame();
		// Rows are numbered in order here (Monsters0, Monsters1) for monsters 1 and 3, unlike the
		// silhouette list, which names its rows by status index.
		Assert.Equal(2, c.Monsters.childCount);
		Assert.Equal("スライム", c.Monsters.FindChild("Monsters0/Frame/Name").GetComponent<Text>().text);
		Assert.Same(sprite("Monster/monster_3"), c.Monsters.FindChild("Monsters1/MonsterImage").GetComponent<Image>().sprite);
		Func<int, Sprite> setSprite = i => button(c.Monsters, "Monsters" + i + "/Frame/SetButton").image.sprite;
		Assert.Equal(new[] { c.SetButtonSprite, c.ReleaseButtonSprite }, new[] { setSprite(0), setSprite(1) });

		// Adding monster 1 appends it after 3; removing 3 afterwards leaves {1}.
		Host.Click(button(c.Monsters, "Monsters0/Frame/SetButton"));
		Assert.Equal(new[] { 3, 1 }, Data.MonsterList);
		Assert.Equal(new[] { c.ReleaseButtonSprite, c.ReleaseButtonSprite }, new[] { setSprite(0), setSprite(1) });
		Host.Click(button(c.Monsters, "Monsters1/Frame/SetButton"));
		Assert.Equal(new[] { 1 }, Data.MonsterList);
		Assert.Same(c.SetButtonSprite, setSprite(1));

		// The detail button stores the row's monster (3) as SelectedMonster and loads the detail
		// scene, leaving S8_Collection as the previous scene.
		Host.Click(button(c.Monsters, "Monsters1/Frame/DetailButton"));
		Host.Frame();
		Assert.Equal(3, Data.SelectedMonster);
		Assert.Equal("S5_MonsterDetail", Application.loadedLevelName);
		Assert.Equal("S8_Collection", SceneUtil.PreviousScene);
	}
}
