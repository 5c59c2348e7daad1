/*
 * Debug screen that copies fields of the GameData singleton into input fields and toggles, lets
 * them be edited, and writes them back. Both directions map by list position: text fields 0 to 13
 * go to fixed GameData members, and toggles 0 to 11, 12 to 23 and 24 onward go to three status
 * lists. The Inspector order of textSettingList and flagSettingList must therefore match these
 * positions. Start loads GameData if needed before DataInit fills the controls, and it records
 * which scene to return to. Saving runs DataSet and then GameData.Save; a failed DataSet reloads
 * GameData and keeps this screen open.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

/// <summary>
/// デバッグ画面を制御するクラス。
/// </summary>
public class DebugController : MonoBehaviour
{
	#region フィールド
	/// <summary>
	/// 「前の画面」格納用キーフィールド。
	/// </summary>
	private const string keyPreviousScene = "DebugPreviousScene";

	/// <summary>
	/// テキスト入力のリスト。
	/// </summary>
	public List<InputField> textSettingList;

	/// <summary>
	/// フラグ設定のリスト。
	/// </summary>
	public List<Toggle> flagSettingList;
	#endregion

	#region 初期化処理
	/// <summary>
	/// 初期化を行います。
	/// </summary>
	private void Start()
	{
		// データベースから読み込んでいない場合は、再読み込みする
		if (!SingletonMonoBehaviour<GameData>.Instance.IsLoaded())
		{
			// DataInit reads GameData right after this, so the data must already be loaded.
			SingletonMonoBehaviour<GameData>.Instance.Load();
		}

		// データの初期化
		this.DataInit();

		// 「前の画面」を格納
		if (!"S98_DbDataEdit".Equals(SceneUtil.PreviousScene))
		{
			// Coming back from the DB edit screen leaves the stored scene unchanged, so Save and
			// Close return to the scene that opened the debug screen and not to the DB edit
			// screen.
			PlayerPrefs.SetString(DebugController.keyPreviousScene, SceneUtil.PreviousScene);
		}
	}
	#endregion

	#region データ初期化処理
	/// <summary>
	/// データを初期化します。
	/// </summary>
	private void DataInit()
	{
		for (int i = 0; i < this.textSettingList.Count; i++)
		{
			// Each index maps to one GameData member; indexes past 13 match no case and are left
			// as they are.
			switch (i)
			{
				case 0:
					this.textSettingList[i].text = Convert.ToString(SingletonMonoBehaviour<GameData>.Instance.Level);
					break;
				case 1:
					this.textSettingList[i].text = Convert.ToString(SingletonMonoBehaviour<GameData>.Instance.Experience);
					break;
				case 2:
					this.textSettingList[i].text = Convert.ToString(SingletonMonoBehaviour<GameData>.Instance.Gold);
					break;
				case 3:
					// Unset times show as empty text, and DataSet turns empty text back into null.
					this.textSettingList[i].text = SingletonMonoBehaviour<GameData>.Instance.BattleStartTime == null ? string.Empty : Convert.ToString(SingletonMonoBehaviour<GameData>.Instance.BattleStartTime);
					break;
				case 4:
					this.textSettingList[i].text = Convert.ToString(SingletonMonoBehaviour<GameData>.Instance.EnemyId);
					break;
				case 5:
					this.textSettingList[i].text = Convert.ToString(SingletonMonoBehaviour<GameData>.Instance.EnemyHP);
					break;
				case 6:
					this.textSettingList[i].text = SingletonMonoBehaviour<GameData>.Instance.SnsRegistTime == null ? string.Empty : Convert.ToString(SingletonMonoBehaviour<GameData>.Instance.SnsRegistTime);
					break;
				case 7:
				case 8:
				case 9:
				case 10:
				case 11:
					// Fields 7 to 11 show ItemPopupTimeList entries 0 to 4, and entries the list
					// lacks show as empty; with 3 entries, fields 10 and 11 are blank.
					if (i - 7 < SingletonMonoBehaviour<GameData>.Instance.ItemPopupTimeList.Count)
					{
						this.textSettingList[i].text = SingletonMonoBehaviour<GameData>.Instance.ItemPopupTimeList[i - 7] == null ? string.Empty : Convert.ToString(SingletonMonoBehaviour<GameData>.Instance.ItemPopupTimeList[i - 7]);
					}
					else
					{
						this.textSettingList[i].text = string.Empty;
					}
					break;
				case 12:
					this.textSettingList[i].text = SingletonMonoBehaviour<GameData>.Instance.SnsPanelShowTime == null ? string.Empty : Convert.ToString(SingletonMonoBehaviour<GameData>.Instance.SnsPanelShowTime);
					break;
				case 13:
					this.textSettingList[i].text = SingletonMonoBehaviour<GameData>.Instance.SnsRegistTime == null ? string.Empty : Convert.ToString(SingletonMonoBehaviour<GameData>.Instance.SnsRegistTime);
					break;
			}
		}

		for (int i = 0; i < this.flagSettingList.Count; i++)
		{
			// Toggles 0 to 11 map to SilhouetteStatusList, 12 to 23 to HintStatusList at i − 12,
			// and 24 onward to AlchemyStatusList at i − 24; toggle 26 reads AlchemyStatusList[2].
			if (0 <= i && i <= 11)
			{
				this.flagSettingList[i].isOn = SingletonMonoBehaviour<GameData>.Instance.SilhouetteStatusList[i];
			}
			else if (12 <= i && i <= 23)
			{
				this.flagSettingList[i].isOn = SingletonMonoBehaviour<GameData>.Instance.HintStatusList[i - 12];
			}
			else
			{
				this.flagSettingList[i].isOn = SingletonMonoBehaviour<GameData>.Instance.AlchemyStatusList[i - 24];
			}
		}
	}
	#endregion

	#region データ設定処理
	/// <summary>
	/// データを設定します。
	/// </summary>
	/// <returns>成功ならtrue、失敗ならfalse。</returns>
	private bool DataSet()
	{
		// Any parse or index error aborts the whole set and returns false; the saved data is then
		// read back, so fields assigned before the error lose their new values.
		try
		{
			// int.Parse throws on empty or non-numeric text, so the numeric fields cannot be left
			// blank without sending the method to the catch below.
			for (int i = 0; i < this.textSettingList.Count; i++)
			{
				switch (i)
				{
					case 0:
						SingletonMonoBehaviour<GameData>.Instance.Level = int.Parse(this.textSettingList[i].text);
						break;
					case 1:
						SingletonMonoBehaviour<GameData>.Instance.Experience = int.Parse(this.textSettingList[i].text);
						break;
					case 2:
						SingletonMonoBehaviour<GameData>.Instance.Gold = int.Parse(this.textSettingList[i].text);
						break;
					case 3:
						// Empty text clears the time to null; any other text must be parseable by
						// DateTime.Parse.
						if (!string.IsNullOrEmpty(this.textSettingList[i].text))
						{
							SingletonMonoBehaviour<GameData>.Instance.BattleStartTime = DateTime.Parse(this.textSettingList[i].text);
						}
						else
						{
							SingletonMonoBehaviour<GameData>.Instance.BattleStartTime = null;
						}
						break;
					case 4:
						SingletonMonoBehaviour<GameData>.Instance.EnemyId = int.Parse(this.textSettingList[i].text);
						break;
					case 5:
						SingletonMonoBehaviour<GameData>.Instance.EnemyHP = int.Parse(this.textSettingList[i].text);
						break;
					case 6:
						if (!string.IsNullOrEmpty(this.textSettingList[i].text))
						{
							SingletonMonoBehaviour<GameData>.Instance.SnsRegistTime = DateTime.Parse(this.textSettingList[i].text);
						}
						else
						{
							SingletonMonoBehaviour<GameData>.Instance.SnsRegistTime = null;
						}
						break;
					case 7:
					case 8:
					case 9:
					case 10:
					case 11:
						if (!string.IsNullOrEmpty(this.textSettingList[i].text))
						{
							// Non-empty text writes index i − 7 directly, and an index beyond the
							// list's count throws into the catch; empty text clears an entry only
							// when that index exists.
							SingletonMonoBehaviour<GameData>.Instance.ItemPopupTimeList[i - 7] = DateTime.Parse(this.textSettingList[i].text);
						}
						else if (i - 7 < SingletonMonoBehaviour<GameData>.Instance.ItemPopupTimeList.Count)
						{
							SingletonMonoBehaviour<GameData>.Instance.ItemPopupTimeList[i - 7] = null;
						}
						break;
					case 12:
						if (!string.IsNullOrEmpty(this.textSettingList[i].text))
						{
							SingletonMonoBehaviour<GameData>.Instance.SnsPanelShowTime = DateTime.Parse(this.textSettingList[i].text);
						}
						else
						{
							SingletonMonoBehaviour<GameData>.Instance.SnsPanelShowTime = null;
						}
						break;
					case 13:
						if (!string.IsNullOrEmpty(this.textSettingList[i].text))
						{
							SingletonMonoBehaviour<GameData>.Instance.SnsRegistTime = DateTime.Parse(this.textSettingList[i].text);
						}
						else
						{
							SingletonMonoBehaviour<GameData>.Instance.SnsRegistTime = null;
						}
						break;
				}
			}

			for (int i = 0; i < this.flagSettingList.Count; i++)
			{
				if (0 <= i && i <= 11)
				{
					SingletonMonoBehaviour<GameData>.Instance.SilhouetteStatusList[i] = this.flagSettingList[i].isOn;
				}
				else if (12 <= i && i <= 23)
				{
					SingletonMonoBehaviour<GameData>.Instance.HintStatusList[i - 12] = this.flagSettingList[i].isOn;
				}
				else
				{
					SingletonMonoBehaviour<GameData>.Instance.AlchemyStatusList[i - 24] = this.flagSettingList[i].isOn;
				}
			}

			return true;
		}
		catch (Exception)
		{
			SingletonMonoBehaviour<GameData>.Instance.Load();
			// false keeps OnClick_SaveButton from saving and changing scene, so the user stays on
			// this screen.
			return false;
		}
	}
	#endregion

	#region 全データクリアボタン押下処理
	/// <summary>
	/// 全データクリアボタン押下時の処理を行います。
	/// </summary>
	public void OnClick_AllClearButton()
	{
		SingletonMonoBehaviour<GameData>.Instance.DataClear();
		// After clearing, the screen goes to S0_Logo rather than to the stored previous scene.
		SceneUtil.SceneChange("S0_Logo", string.Empty, true);
	}
	#endregion

	#region 保存ボタン押下処理
	/// <summary>
	/// 保存ボタン押下時の処理を行います。
	/// </summary>
	public void OnClick_SaveButton()
	{
		if (this.DataSet())
		{
			// データの保存
			SingletonMonoBehaviour<GameData>.Instance.Save();
			// S1_Title is the fallback when no previous scene has ever been stored.
			SceneUtil.SceneChange(PlayerPrefs.GetString(DebugController.keyPreviousScene, "S1_Title"));
		}
	}
	#endregion

	#region 閉じるボタン押下処理
	/// <summary>
	/// 閉じるボタン押下時の処理を行います。
	/// </summary>
	public void OnClick_CloseButton()
	{
		// Closing writes nothing back, so edits that were not saved are discarded.
		SceneUtil.SceneChange(PlayerPrefs.GetString(DebugController.keyPreviousScene, "S1_Title"));
	}
	#endregion

	#region DBデータ操作ボタン押下処理
	/// <summary>
	/// DBデータ操作ボタン押下時の処理を行います。
	/// </summary>
	public void OnClick_DataEditButton()
	{
		SceneUtil.SceneChange("S98_DbDataEdit");
	}
	#endregion
}
