/*
 * Drives the table editor and debug screens through their buttons and input fields, then checks
 * the game data they write. dbEdit builds the editor from the real TableDefinition.xml, gives it a
 * canvas path for table buttons and column rows, and gives each column prefab Title and Value/Text
 * children. The helpers find controls by scene path, click table buttons and end edits. Editor
 * tests check that updates reach both Db and DbData and that NULLs and quotes round-trip. Debug
 * tests fill Data, check the fields and toggles shown, save, and check the scene it returns to.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// DB データ編集画面とデバッグ画面
public class DatabaseScreensTest : GameTest
{
	/// <summary>
	/// Paths where the editor places the table buttons and the column rows.
	/// </summary>
	private const string tables = "Canvas/TableInfo/Table/TableList";
	private const string contents = "Canvas/ColumnsInfo/ScrollView/Contents";

	// S98_DbDataEdit: 表ボタンとカラムの置き場、プレハブ（複数行テキストには目印に LayoutElement）
	private static DbDataEditController dbEdit()
	{
		GameObject canvas = Host.UI("Canvas");
		Child(canvas, "TableInfo/Table/TableList");
		return Build<DbDataEditController>(c => {
			// Reads the real table definition, so the table and column names asserted below come
			// from it.
			c.DbFile = new TextAsset(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "TableDefinition.xml")));
			c.Contents = Child(canvas, "ColumnsInfo/ScrollView/Contents");
			// The button prefab gets a Text child and a Button, so select can click it.
			Row(c.TableSelectButtonPrefab, new[] { "Text" }, new string[0], new string[0]).AddComponent<Button>();
			foreach (GameObject p in new[] { c.IntegerColumnPrefab, c.TextColumnPrefab, c.MultiTextColumnPrefab }) {
				Child(p, "Title", typeof(Text));
				Child(p, "Value", typeof(Image), typeof(InputField));
				Child(p, "Value/Text", typeof(Text));
			}
			// The multi-line prefab is told apart only by this LayoutElement.
			c.MultiTextColumnPrefab.AddComponent<LayoutElement>();
		});
	}

	private static string[] children(string path)
	{
		Transform t = GameObject.Find(path).transform;
		// Child names in order, i.e. the rows the editor created.
		return Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).name).ToArray();
	}

	private static InputField field(string column) { return Find<InputField>(contents + "/" + column + "/Value"); }

	/// <summary>
	/// Asserts that the click reached the button.
	/// </summary>
	private static void select(string table) { Assert.True(Host.Click(Find<Button>(tables + "/" + table))); }

	// キーを入れて編集を終える
	private static void key(string column, string value)
	{
		field(column).text = value;
		// Setting the text does not raise onEndEdit, so it is invoked by hand; ending the key edit
		// makes the editor load that row.
		field(column).onEndEdit.Invoke(value);
	}

	[Fact]
	public void DbEditWritesAnItemPriceThatDbDataShows()
	{
		Enter("S98_DbDataEdit", "S99_Debug");
		DbDataEditController edit = dbEdit();
		Host.Frame();
		// One button per table, in definition order.
		Assert.Equal(new[] { "monster", "item", "ticket", "enemy", "level_config" }, children(tables));
		Assert.Equal("item", Find<Text>(tables + "/item/Text").text);
		// 表を選ぶ前の更新は何もしない
		edit.OnClick_UpdateButton();
		Assert.Equal("", edit.Message.text);

		select("item");
		Assert.Equal(new[] { "item_id", "item_name", "sprite_name", "price" }, children(contents));
		Assert.Equal("価格", Find<Text>(contents + "/price/Title").text);
		key("item_id", "2");
		// Key 2 loads item 2's row: name, sprite and price 150.
		Assert.Equal(new[] { "土の石", "item_2", "150" }, new[] { field("item_name").text, field("sprite_name").text, field("price").text });
		// The key field is locked once its row is loaded.
		Assert.False(field("item_id").enabled);

		field("price").text = "999";
		edit.OnClick_UpdateButton();
		Assert.Equal("更新しました。", edit.Message.text);
		// Item 2 sits at index 1, and DbData sees the new price after the update.
		Assert.Equal(999, Db.ItemList[1].Price);
		Assert.Equal(999, DbData.GetItem(2).Price);

		field("price").text = "180";
		// Update-and-back writes 180 too, then leaves for the debug scene a frame later.
		edit.OnClick_UpdateBackButton();
		Host.Frame();
		Assert.Equal(180, DbData.GetItem(2).Price);
		Assert.Equal("S99_Debug", Application.loadedLevelName);

		// 収穫物の表も、書くと読み直す
		var columns = new List<TableDefinition.Column> { new TableDefinition.Column { Name = "harvest_item_id", PrimaryKey = true },
			new TableDefinition.Column { Name = "popup_rate", DataType = TableDefinition.ColumnType.realValue } };
		// Writes directly with a real-valued column: popup_rate 0.3 for harvest item 2.
		Db.DataUpdate("harvest_item", columns, new Dictionary<string, string> { { "harvest_item_id", "2" }, { "popup_rate", "0.3" } });
		// Harvest item 2 is at index 1 of the reloaded list.
		Assert.Equal(0.3, Db.HarvestItemList[1].PopupRate);
	}

	[Fact]
	public void DbEditSwitchesTablesAndKeepsNullsAndQuotes()
	{
		Enter("S98_DbDataEdit", "S99_Debug");
		DbDataEditController edit = dbEdit();
		Host.Frame();
		select("monster");
		// The monster table has 23 columns; hint uses the multi-line prefab.
		Assert.Equal(23, children(contents).Length);
		Assert.NotNull(GameObject.Find(contents + "/hint").GetComponent<LayoutElement>());
		key("monster_id", "1");
		Assert.Equal("4", field("release_item_id").text);

		// 空の NULL 可のカラムは NULL、引用符はそのまま
		field("monster_name").text = "スライム'改";
		field("release_item_id").text = "";
		edit.OnClick_UpdateButton();
		Assert.Equal("スライム'改", Db.MonsterList[0].MonsterName);
		Assert.Null(Db.MonsterList[0].ReleaseItemId);

		// 選んである表をもう一度押すと、メッセージだけ消える
		select("monster");
		Assert.Equal("", edit.Message.text);
		Assert.Equal("スライム'改", field("monster_name").text);

		// ほかの表へ移ると作り直し、戻って読むと NULL は空
		select("item");
		Host.Frame();
		Assert.Equal(new[] { "item_id", "item_name", "sprite_name", "price" }, children(contents));
		select("monster");
		Host.Frame();
		// Re-reading the row after the rebuild shows the NULL as an empty field and keeps the
		// quote.
		key("monster_id", "1");
		Assert.Equal(new[] { "スライム'改", "" }, new[] { field("monster_name").text, field("release_item_id").text });

		// Back leaves without updating.
		edit.OnClick_BackButton();
		Host.Frame();
		Assert.Equal("S99_Debug", Application.loadedLevelName);
	}

	// S99_Debug: 入力 14 と、シルエット 12、ヒント 12、錬金 3 のトグル
	private static DebugController debug()
	{
		return Build<DebugController>(c => {
			// 14 input fields, one per shown value.
			c.textSettingList = Enumerable.Range(0, 14).Select(i => Child(c.gameObject, "Input" + i, typeof(Image), typeof(InputField)).GetComponent<InputField>()).ToList();
			// 27 toggles: silhouette flags 0–11, hint flags 12–23, alchemy flags 24–26.
			c.flagSettingList = Enumerable.Range(0, 27).Select(i => Child(c.gameObject, "Flag" + i, typeof(Image), typeof(Toggle)).GetComponent<Toggle>()).ToList();
		});
	}

	private static int[] flagsOn(DebugController d)
	{
		// Indexes of the toggles that are on.
		return Enumerable.Range(0, d.flagSettingList.Count).Where(i => d.flagSettingList[i].isOn).ToArray();
	}

	[Fact]
	public void DebugShowsGameDataAndSaveWritesItBackAndReturns()
	{
		DateTime battle = new DateTime(2016, 4, 1, 10, 30, 0);
		Data.Level = 2;
		Data.Experience = 150;
		Data.Gold = 800;
		Data.BattleStartTime = battle;
		Data.EnemyId = 3;
		Data.EnemyHP = 12;
		Data.SnsRegistTime = battle.AddDays(1);
		Data.ItemPopupTimeList.AddRange(new DateTime?[] { null, battle });
		// Silhouette 1, hint 0 and alchemy 2 map to toggles 1, 12 + 0 = 12 and 24 + 2 = 26.
		Data.SilhouetteStatusList[1] = Data.HintStatusList[0] = Data.AlchemyStatusList[2] = true;
		Enter("S99_Debug", "S10_Harvest");
		DebugController d = debug();
		Host.Frame();
		string sns = battle.AddDays(1).ToString();
		// Dates are shown with DateTime.ToString, and null dates as empty fields.
		Assert.Equal(new[] { "2", "150", "800", battle.ToString(), "3", "12", sns, "", battle.ToString(), "", "", "", "", sns },
			d.textSettingList.Select(f => f.text));
		Assert.Equal(new[] { 1, 12, 26 }, flagsOn(d));

		d.textSettingList[0].text = "3";
		d.textSettingList[2].text = "5000";
		// An empty date field saves as null.
		d.textSettingList[3].text = "";
		// Field 7 is the first item popup time.
		d.textSettingList[7].text = battle.ToString();
		d.flagSettingList[1].isOn = false;
		// Toggle 13 is hint flag 12 + 1 = 13 − 12 = 1.
		d.flagSettingList[13].isOn = true;
		d.OnClick_SaveButton();
		Assert.Equal(new object[] { 3, 5000, null, battle }, new object[] { Data.Level, Data.Gold, Data.BattleStartTime, Data.ItemPopupTimeList[0] });
		Assert.False(Data.SilhouetteStatusList[1]);
		Assert.True(Data.HintStatusList[1]);
		// Save also writes PlayerPrefs.
		Assert.Equal(5000, PlayerPrefs.GetInt("Gold"));
		Host.Frame();
		Assert.Equal("S10_Harvest", Application.loadedLevelName);
	}

	[Fact]
	public void DebugKeepsItsReturnSceneAcrossTheDbScreenAndSavesNothingOnABadField()
	{
		Enter("S99_Debug", "S3_Alchemy");
		DebugController d = debug();
		Host.Frame();
		d.OnClick_DataEditButton();
		Host.Frame();
		Assert.Equal("S98_DbDataEdit", Application.loadedLevelName);
		// DB 画面の戻る
		SceneUtil.SceneChange("S99_Debug");
		Host.Frame();
		// The return trip builds a new debug screen.
		d = debug();
		Host.Frame();

		d.textSettingList[0].text = "4";
		// "12x" is not a number: nothing is saved and the scene stays.
		d.textSettingList[2].text = "12x";
		d.OnClick_SaveButton();
		Host.Frames(2);
		Assert.Equal("S99_Debug", Application.loadedLevelName);
		Assert.False(PlayerPrefs.HasKey("Level"));

		d.textSettingList[2].text = "12";
		d.OnClick_SaveButton();
		Host.Frame();
		// Returns to alchemy, the scene before debug, not the DB screen it was just on.
		Assert.Equal("S3_Alchemy", Application.loadedLevelName);
		Assert.Equal(4, PlayerPrefs.GetInt("Level"));
	}

	[Fact]
	public void DebugReturnsToTitleWhenOpenedFirstAndAllClearRestartsAtLogo()
	{
		Enter("S99_Debug");
		DebugController d = debug();
		Host.Frame();
		d.OnClick_SaveButton();
		Host.Frame();
		// With no earlier scene, Save goes to the title.
		Assert.Equal("S1_Title", Application.loadedLevelName);

		Data.Gold = 500;
		// Saved so that All Clear has a PlayerPrefs key to delete.
		Data.Save();
		Sound.PlayBGM("bgm_main");
		Enter("S99_Debug", "S10_Harvest");
		d = debug();
		Host.Frame();
		// All Clear resets Data, deletes the saved keys, stops the music and restarts at the logo.
		d.OnClick_AllClearButton();
		Host.Frame();
		Assert.Equal("S0_Logo", Application.loadedLevelName);
		Assert.Equal(0, Data.Gold);
		Assert.False(PlayerPrefs.HasKey("Gold"));
		Assert.False(Sound.IsPlay);
	}
}
