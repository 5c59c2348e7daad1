/*
 * Runs the title screen. Start reloads the saved game, places the start button, shows the ending
 * and restart buttons only once an ending is reached, and hides the ad banners. Each button
 * handler is gated by the pause flag so a second click cannot start another scene change; the
 * restart and cancel handlers only toggle the warning panel, so they clear the flag again. A new
 * game, whether from a first start or a confirmed restart, writes default data through
 * SetDefaultData before moving to the story scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;

public class TitleController : MonoBehaviour
{
	/// <summary>
	/// フェード時間
	/// </summary>
	private const float fadeInterval = 3.0f;

	/// <summary>
	/// HarvestItem表示エリア
	/// </summary>
	public RectTransform HarvestFrame;

	/// <summary>
	/// ボタン配置
	/// </summary>
	public RectTransform StartButton;
	public GameObject EndingButton;
	public GameObject RestartButton;

	/// <summary>
	/// データ初期化
	/// </summary>
	public GameObject WarningPanel;
	public Button OkButton;
	public Button CancelButton;

	/// <summary>
	/// 広告類
	/// </summary>
	private AdMobUtility admob;
	/// <summary>
	/// 広告関係のフラグ
	/// </summary>
	private bool pause;

	// Use this for initialization
	void Start()
	{
		//Logoのオブジェクト削除
		Destroy(FindObjectOfType(typeof(LogoController)));
		// Reloading here replaces GameData's lists, so everything below reads the saved state.
		SingletonMonoBehaviour<GameData>.Instance.Load ();

		// ゲームクリアしていたらエンディングボタンを表示
		if (SingletonMonoBehaviour<GameData>.Instance.EndingStatus != (int)Common.EndingStatus.NoEnding)
		{
			// ボタン配置
			this.StartButton.anchorMin = new Vector2(0.5f, 0.3f);
			this.StartButton.anchorMax = new Vector2(0.5f, 0.3f);

			// 表示
			EndingButton.SetActive(true);
			RestartButton.SetActive(true);
		}else{
			// ボタン配置
			this.StartButton.anchorMin = new Vector2(0.5f, 0.25f);
			this.StartButton.anchorMax = new Vector2(0.5f, 0.25f);

			// 非表示
			EndingButton.SetActive(false);
			RestartButton.SetActive(false);
		}

		WarningPanel.SetActive (false);

		// タイトルシーンではAdmobを非表示にする
		GameObject admobObj = GameObject.Find("AdMobUtility");
		if (admobObj != null) {
			AdMobUtility admob = admobObj.GetComponent<AdMobUtility> ();
			if (admob != null) {
				admob.HideBanner (AdMobUtility.BANNER_TYPE.BOTTOM);
				admob.HideBanner (AdMobUtility.BANNER_TYPE.TOP);
			}
		}
	}

	/// <summary>
	/// スタートボタンの呼び出し
	/// </summary>
	public void OnClick_StartButton()
	{
		if (!pause) {
			pause = true;
			StartButton.gameObject.GetComponent<Button> ().interactable = false;

			// The default data is written before IsFirstPlay is cleared, and clearing it also
			// saves StartTime through the GameData setter.
			if (SingletonMonoBehaviour<GameData>.Instance.IsFirstPlay)
			{
				this.SetDefaultData();
				SingletonMonoBehaviour<GameData>.Instance.IsFirstPlay = false;
				// 初回のみストーリーへ
				SceneUtil.SceneChange("S9_Story", "S9_bgm_1", fadeInterval, Color.white, true);
			}else{
				GameObject admobObj = GameObject.Find("AdMobUtility");
				if (admobObj != null) {
					AdMobUtility admob = admobObj.GetComponent<AdMobUtility> ();
					if (admob != null) {
						admob.ShowBanner (AdMobUtility.BANNER_TYPE.BOTTOM);
						admob.ShowBanner (AdMobUtility.BANNER_TYPE.TOP);
					}
				}

				// A nonzero EnemyId means a battle was in progress, so play resumes there;
				// otherwise it goes to the harvest scene.
				if(SingletonMonoBehaviour<GameData>.Instance.EnemyId != 0){
					SceneUtil.SceneChange("S7_Battle", "S7_bgm_1", true);
				}else{
					SceneUtil.SceneChange("S10_Harvest", "S10_bgm_1", true);
				}
			}
		}
	}

	/// <summary>
	/// エンディングボタンの呼び出し
	/// </summary>
	public void OnClick_EndingButton()
	{
		if (!pause) {
			pause = true;
			EndingButton.GetComponent<Button> ().interactable = false;
			SceneUtil.SceneChange ("S11_GameClear", "S9_bgm_2", fadeInterval, Color.white, true);
		}
	}

	/// <summary>
	/// リスタートボタンの呼び出し
	/// </summary>
	public void OnClick_RestartButton()
	{
		if (!pause) {
			pause = true;
			RestartButton.GetComponent<Button> ().interactable = false;
			//リスタート前確認メッセージ表示
			WarningPanel.SetActive (true);
			OkButton.interactable = true;
			CancelButton.interactable = true;
			pause = false;
		}
	}

	/// <summary>
	/// ウインドウOkボタン
	/// </summary>
	public void OnClick_OkButton()
	{
		if (!pause) {
			pause = true;
			OkButton.interactable = false;
			// DataClear wipes all saved keys and reloads, which makes FirstPlay true again;
			// setting it to false afterwards records StartTime and saves the flag, just as on a
			// first start.
			SingletonMonoBehaviour<GameData>.Instance.DataClear ();
			this.SetDefaultData ();
			SingletonMonoBehaviour<GameData>.Instance.IsFirstPlay = false;
			SceneUtil.SceneChange ("S9_Story", "S9_bgm_1", fadeInterval, Color.white, true);
		}
	}
	/// <summary>
	/// ウインドウCancelボタン
	/// </summary>
	public void OnClick_CancelButton()
	{
		if (!pause) {
			pause = true;
			CancelButton.interactable = false;
			WarningPanel.SetActive (false);
			RestartButton.GetComponent<Button> ().interactable = true;
			pause = false;

		}
	}


	private void SetDefaultData()
	{
		//所持金550
		SingletonMonoBehaviour<GameData>.Instance.Gold = 550;

		//ログインボーナスのdefaultデータ保存
		DateTime now = DateTime.Now;
		List<Boolean> flagList = new List<Boolean> ();
		for (int i = 0; i < 32; i++) {
			flagList.Add (false);
		}
		// Keeps one flag per day of the month, with 32 slots so day 31 still fits. Today's slot is
		// set true (day 5 sets index 4), and the list is saved under a key ending in the year and
		// month as six digits.
		flagList[now.Day - 1] = true;
		GameDataUtil.SaveBoolList("LoginBonus" + now.ToString("yyyyMM"), flagList);

        // Adds 20 harvest items to the existing list: one each of ids 3, 4 and 2, two of id 5, and
        // fifteen of id 1.
        for (var i = 0; i < 20; i++)
		{
			switch (i)
            {
                case 0:
                    SingletonMonoBehaviour<GameData>.Instance.HarvestItemList.Add(3); //さそり草
                    break;
                case 1:
                    SingletonMonoBehaviour<GameData>.Instance.HarvestItemList.Add(4); //小枝
                    break;
                case 2:
                case 3:
                    SingletonMonoBehaviour<GameData>.Instance.HarvestItemList.Add(5); //小石
                    break;
                case 4:
                    SingletonMonoBehaviour<GameData>.Instance.HarvestItemList.Add(2); //大きい木の葉
                    break;
                default:
                    SingletonMonoBehaviour<GameData>.Instance.HarvestItemList.Add(1); //薬草
                    break;
            }

			// Random.value lies in [0,1], so each coordinate falls within the frame centred on 0.
			// For a width of 400 and a value of 0.75, x = 300 - 200 = 100.
			var itemX = (this.HarvestFrame.rect.width) * UnityEngine.Random.value - (this.HarvestFrame.rect.width / 2);
            var itemY = (this.HarvestFrame.rect.height) * UnityEngine.Random.value - (this.HarvestFrame.rect.height / 2);

            SingletonMonoBehaviour<GameData>.Instance.HarvestItemPosList.Add(new Vector2(itemX, itemY));
        }
		
		// 初期データを保存
		SingletonMonoBehaviour<GameData>.Instance.Save();
	}
}
