/*
 * Holds the player's progress as one shared instance and persists it through Unity's PlayerPrefs.
 * Save writes each scalar under its own key and each list as a count key plus one key per index
 * (Item0, Item1, …). Load rebuilds every list from those counts, fills in defaults for missing
 * keys, and sets the loaded flag that IsLoaded reads. DataClear deletes all PlayerPrefs and calls
 * Load, so the state falls back to those defaults. Date values and bool lists go through
 * GameDataUtil. The first-play flag and StartTime are written by the IsFirstPlay setter, not by
 * Save.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameData : SingletonMonoBehaviour<GameData>
{
	/// <summary>
	/// PSでの初回起動チェック用キー
	/// </summary>
	private const string keyFirstPlay                  = "FirstPlay";
	/// <summary>
	/// Each constant is a PlayerPrefs key, and the list keys also serve as prefixes with the
	/// element index appended. Renaming one makes Load miss values saved under the old name.
	/// </summary>
	private const string keyStartTime				   = "StartTime";
	private const string keyLevel                      = "Level";
	private const string keyExperience                 = "Experience";
	private const string keyGold                       = "Gold";
	private const string keyCurrentMonster             = "CurrentMonster";
	private const string keyItemCount                  = "ItemCount";
	private const string keyItem                       = "Item";
	private const string keyPickupItemCount            = "PickupItemCount";
	private const string keyPickupItem                 = "PickupItem";
	private const string keySetItemCount               = "SetItemCount";
	private const string keySetItem                    = "SetItem";
	private const string keyTicketsCount               = "TicketsCount";
	private const string keySilhouetteStatus           = "SilhouetteStatus";
	private const string keyHintStatus                 = "HintStatus";
	private const string keyAlchemyStatus              = "AlchemyStatus";
	private const string keyMonsterCount               = "MonsterCount";
	private const string keyMonster                    = "Monster";
	private const string keyBattleStartTime            = "BattleStartTime";
	private const string keyEnemyId                    = "EnemyId";
	private const string keyEnemyHP                    = "EnemyHP";
	private const string keySnsRegistTime              = "SnsRegistTime";
	private const string keyHarvestItemCount           = "HarvestItemCount";
	private const string keyHarvestItem                = "HarvestItem";
	private const string keyHarvestItemPosX            = "HarvestItemPosX";
	private const string keyHarvestItemPosY            = "HarvestItemPosY";
	private const string keyItemPopupCount             = "ItemPopupCount";
	private const string keyItemPopupTime              = "ItemPopupTime";
	private const string keyPostReview                 = "PostReview";
	private const string keyEndingStatus               = "EndingStatus";

	/// <summary>
	/// Starts every list empty so the properties are non-null before Load runs; Load then replaces
	/// these lists with new ones.
	/// </summary>
	public GameData()
	{
		this.ItemList = new List<Int32>();
		this.PickupItemList = new List<Int32>();
		this.SetItemList = new List<Int32>();
		this.SilhouetteStatusList = new List<Boolean>();
		this.HintStatusList = new List<Boolean>();
		this.AlchemyStatusList = new List<Boolean>();
		this.MonsterList = new List<Int32>();
		this.HarvestItemList = new List<Int32>();
		this.HarvestItemPosList = new List<Vector2>();
		this.ItemPopupTimeList = new List<DateTime?>();
	}

	public Boolean FirstPlay{ get; set; }
	public DateTime? StartTime { get; set; }
	public Int32 Level { get; set; }
	public Int32 Experience { get; set; }
	public Int32 Gold { get; set; }
	public Int32 CurrentMonster { get; set; }
	public List<Int32> ItemList { get; set; }
	public List<Int32> PickupItemList { get; set; }
	public List<Int32> SetItemList { get; set; }
	public Int32 TicketsCount { get; set; }
	public List<Boolean> SilhouetteStatusList { get; set; }
	public List<Boolean> HintStatusList { get; set; }
	public List<Boolean> AlchemyStatusList { get; set; }
	public List<Int32> MonsterList { get; set; }
	public DateTime? BattleStartTime { get; set; }
	public Int32 EnemyId { get; set; }
	public Int32 EnemyHP { get; set; }
	public DateTime? SnsRegistTime { get; set; }
	public List<Int32> HarvestItemList { get; set; }
	public List<Vector2> HarvestItemPosList{ get; set; }
	public List<DateTime?> ItemPopupTimeList { get; set; }
	public Boolean PostReview { get; set; }
	public Int32 EndingStatus { get; set; }

	public enum EnumSubMenuIndex
	{
		ItemSelect       = 1,
		SilhouetteSelect = 2,
		TicketSelect     = 3,
		ItemShop         = 4,
		SilhouetteShop   = 5,
		TicketShop       = 6,
	}

	/// <summary>
	/// 初回起動チェック
	/// </summary>
	public Boolean IsFirstPlay
	{
		get { return this.FirstPlay; }
		set
		{
			// Only the change from true to false records StartTime, as DateTime's default value,
			// and saves it; setting false again or setting true leaves StartTime alone.
			if (this.FirstPlay && !value) {
				this.StartTime = default(DateTime);
				GameDataUtil.SaveDateTimeData (keyStartTime, this.StartTime);
            }

			this.FirstPlay = value;
			//初回起動かどうかの識別のためInt化して値を保持
			PlayerPrefs.SetInt (keyFirstPlay, value ? 0 : 1);
			// Saves at once, so the flag persists even if Save is never called. The stored int is
			// inverted, with 0 meaning first play, which matches the check in Load.
			PlayerPrefs.Save ();
		}
	}
	/// <summary>
	/// 動画課金チェック
	/// </summary>
	public Boolean IsShowMovieShop
	{
		get {
            // Reading has a side effect: each read advances buyCount, which wraps from 10 to 0.
            // Starting from 0, reads one to nine return false and the tenth returns true, then the
            // cycle repeats. buyCount is never saved, so the cycle restarts with each new
            // instance.
            buyCount++;
            if (buyCount.Equals (10)) {
		        buyCount = 0;
            }

            //buyCount が初期値のとき動画購入フラグ発生
            return buyCount.Equals (0);
        }
	}

	/// <summary>
	/// 現在進行中のステージ
	/// </summary>
	public Int32 NowStage
	{
		get{
			// Returns the index of the first false entry, so [true, true, false, false] gives 2.
			// An empty list, or one whose entries are all true, gives 0.
			for (var i = 0; i < this.AlchemyStatusList.Count; i++) {
				if (this.AlchemyStatusList [i] == false) {
					return i;
				}
			}
			return 0;
		}
	}
	/// <summary>
	/// モンスター選択front/behind index
	/// </summary>
	public Int32 SelectedMonster
	{
		// Like SnsPanelShowTime and MovieBonusStartTime below, this value is neither written by
		// Save nor read by Load, so it lasts only as long as the instance.
		get;
		set;
	}
	/// <summary>
	/// SNSPanelを表示する時間
	/// snsControllerで表示状態から閉じた時点の時刻を保持
	/// </summary>
	public DateTime? SnsPanelShowTime
	{
		get;
		set;
	}
	/// <summary>
	/// 動画広告ボーナス開始時刻
	/// </summary>
    public DateTime? MovieBonusStartTime
    {
        get;
        set;
    }

	/// <summary>
	/// データの保存
	/// </summary>
	public void Save()
	{
		PlayerPrefs.SetInt (keyLevel, this.Level);
		PlayerPrefs.SetInt (keyExperience, this.Experience);
		PlayerPrefs.SetInt (keyGold, this.Gold);
		PlayerPrefs.SetInt (keyCurrentMonster, this.CurrentMonster);

		// A list is stored as its count plus one key per element, so two items give ItemCount=2,
		// Item0 and Item1. When a list shrinks, keys above the new count remain in PlayerPrefs,
		// but Load never reads past the count.
		PlayerPrefs.SetInt (keyItemCount, this.ItemList.Count);
		for (Int32 i = 0; i < this.ItemList.Count; i++)
		{
			PlayerPrefs.SetInt (keyItem + i.ToString (), this.ItemList[i]);
		}

		PlayerPrefs.SetInt (keyPickupItemCount, this.PickupItemList.Count);
		for (Int32 i = 0; i < this.PickupItemList.Count; i++)
		{
			PlayerPrefs.SetInt (keyPickupItem + i.ToString (), this.PickupItemList[i]);
		}

		PlayerPrefs.SetInt (keySetItemCount, this.SetItemList.Count);
		for (Int32 i = 0; i < this.SetItemList.Count; i++)
		{
			PlayerPrefs.SetInt (keySetItem + i.ToString (), this.SetItemList[i]);
		}

		PlayerPrefs.SetInt (keyTicketsCount, this.TicketsCount);
		GameDataUtil.SaveBoolList (keySilhouetteStatus, this.SilhouetteStatusList);
		GameDataUtil.SaveBoolList (keyHintStatus, this.HintStatusList);
		GameDataUtil.SaveBoolList (keyAlchemyStatus, this.AlchemyStatusList);

		PlayerPrefs.SetInt (keyMonsterCount, this.MonsterList.Count);
		for (Int32 i = 0; i < this.MonsterList.Count; i++)
		{
			PlayerPrefs.SetInt (keyMonster + i.ToString (), this.MonsterList[i]);
		}

		GameDataUtil.SaveDateTimeData (keyBattleStartTime, this.BattleStartTime);
		PlayerPrefs.SetInt(keyEnemyId, this.EnemyId);
		PlayerPrefs.SetInt (keyEnemyHP, this.EnemyHP);
		GameDataUtil.SaveDateTimeData(keySnsRegistTime, this.SnsRegistTime);

		PlayerPrefs.SetInt (keyHarvestItemCount, this.HarvestItemList.Count);
		// HarvestItemPosList is indexed with the same i, so it must hold at least as many entries
		// as HarvestItemList or this loop throws.
		for (Int32 i = 0; i < this.HarvestItemList.Count; i++)
		{
			PlayerPrefs.SetInt (keyHarvestItem + i.ToString (), this.HarvestItemList[i]);
			PlayerPrefs.SetFloat (keyHarvestItemPosX + i.ToString (), this.HarvestItemPosList[i].x);
			PlayerPrefs.SetFloat (keyHarvestItemPosY + i.ToString (), this.HarvestItemPosList[i].y);
		}

		PlayerPrefs.SetInt (keyItemPopupCount, this.ItemPopupTimeList.Count);
		for (Int32 i = 0; i < this.ItemPopupTimeList.Count; i++)
		{
			GameDataUtil.SaveDateTimeData (keyItemPopupTime + i.ToString (), this.ItemPopupTimeList[i]);
		}

		// レビュー投稿
		PlayerPrefs.SetInt(keyPostReview, this.PostReview ? 1 : 0);

		//エンディングステータス
		PlayerPrefs.SetInt (keyEndingStatus, this.EndingStatus);

		// Writes all the keys set above to disk in one call.
		PlayerPrefs.Save();
	}

	/// <summary>
	/// データの読み込み
	/// </summary>
	public void Load()
	{
		// New lists replace the old ones, so any references held elsewhere to the previous lists
		// do not see the loaded data.
		this.ItemList = new List<Int32>();
		this.PickupItemList = new List<Int32>();
		this.SetItemList = new List<Int32>();
		this.SilhouetteStatusList = new List<Boolean>();
		this.HintStatusList = new List<Boolean>();
		this.AlchemyStatusList = new List<Boolean>();
		this.MonsterList = new List<Int32>();
		this.HarvestItemList = new List<Int32>();
		this.HarvestItemPosList= new List<Vector2>();
		this.ItemPopupTimeList = new List<DateTime?>();

		//初回起動チェック
		if(!PlayerPrefs.HasKey (keyFirstPlay) || PlayerPrefs.GetInt (keyFirstPlay).Equals (0)){
			// A missing key counts as first play, and so does the stored 0 that the IsFirstPlay
			// setter writes for true.
			this.FirstPlay = true;
		}else{
			this.FirstPlay = false;
		}
		this.StartTime = GameDataUtil.LoadDateTimeData (keyStartTime);
		// Level defaults to 1, while the other counters default to 0 when nothing has been saved.
		this.Level = PlayerPrefs.GetInt (keyLevel, 1);
		this.Experience = PlayerPrefs.GetInt (keyExperience, 0);
		this.Gold = PlayerPrefs.GetInt (keyGold, 0);
		this.CurrentMonster = PlayerPrefs.GetInt (keyCurrentMonster, 0);

		Int32 itemCount = PlayerPrefs.GetInt (keyItemCount, 0);
		for (Int32 i = 0; i < itemCount; i++)
		{
			this.ItemList.Add (PlayerPrefs.GetInt (keyItem + i.ToString ()));
		}

		Int32 pickupItemCount = PlayerPrefs.GetInt (keyPickupItemCount, 0);
		for (Int32 i = 0; i < pickupItemCount; i++)
		{
			this.PickupItemList.Add (PlayerPrefs.GetInt (keyPickupItem + i.ToString ()));
		}

		Int32 setItemCount = PlayerPrefs.GetInt (keySetItemCount, 0);
		for (Int32 i = 0; i < setItemCount; i++)
		{
			this.SetItemList.Add (PlayerPrefs.GetInt (keySetItem + i.ToString ()));
		}

		// No default is given, so a missing key yields PlayerPrefs' own default of 0.
		this.TicketsCount = PlayerPrefs.GetInt (keyTicketsCount);
		this.SilhouetteStatusList = GameDataUtil.LoadBoolList (keySilhouetteStatus);
		this.HintStatusList = GameDataUtil.LoadBoolList (keyHintStatus);
		this.AlchemyStatusList = GameDataUtil.LoadBoolList (keyAlchemyStatus);

		Int32 monsterCount = PlayerPrefs.GetInt (keyMonsterCount, 0);
		for (Int32 i = 0; i < monsterCount; i++)
		{
			this.MonsterList.Add (PlayerPrefs.GetInt (keyMonster + i.ToString ()));
		}

		this.BattleStartTime = GameDataUtil.LoadDateTimeData (keyBattleStartTime);
		this.EnemyId = PlayerPrefs.GetInt (keyEnemyId, 0);
		this.EnemyHP = PlayerPrefs.GetInt (keyEnemyHP, 0);
		this.SnsRegistTime = GameDataUtil.LoadDateTimeData (keySnsRegistTime);

		Int32 harvestItemCount = PlayerPrefs.GetInt (keyHarvestItemCount, 0);
		// Each position is rebuilt from separate X and Y float keys under the same index, which
		// keeps the two harvest lists the same length.
		for (Int32 i = 0; i < harvestItemCount; i++)
		{
			this.HarvestItemList.Add (PlayerPrefs.GetInt (keyHarvestItem + i.ToString ()));
			this.HarvestItemPosList.Add (new Vector2 (PlayerPrefs.GetFloat (keyHarvestItemPosX + i.ToString ()),
				PlayerPrefs.GetFloat (keyHarvestItemPosY + i.ToString ())));
		}

		Int32 itemPopupTimeCount = PlayerPrefs.GetInt (keyItemPopupCount, 0);
		for (Int32 i = 0; i < itemPopupTimeCount; i++)
		{
			this.ItemPopupTimeList.Add(GameDataUtil.LoadDateTimeData (keyItemPopupTime + i.ToString()));
		}

		// レビュー投稿
		if(!PlayerPrefs.HasKey(keyPostReview) || PlayerPrefs.GetInt(keyPostReview).Equals(0)){
			PostReview = false;
		}else{
			PostReview = true;
		}

		// エンディングステータス
		this.EndingStatus = PlayerPrefs.GetInt (keyEndingStatus, 0);

		// Set last, so IsLoaded reports true only after every field above has been read.
		this.loaded = true;
	}

	/// <summary>
	/// データ削除
	/// </summary>
	public void DataClear()
	{
		// Removes every PlayerPrefs key, including those written by other code, then reloads. This
		// leaves FirstPlay true and every value at its default.
		PlayerPrefs.DeleteAll ();
		this.Load ();
	}

	/// <summary>
	/// Loadが完了しているか
	/// </summary>
	public Boolean IsLoaded()
	{
		return this.loaded;
	}



	/********** プライベートメンバ **********/
	private Boolean loaded;		//Load完了しているかのフラグ
	private Int32 buyCount;		//動画購入状態か判断の為の変数
}
