/*
 * Chooses which story texts to show based on the scene that opened this one. Start configures the
 * TextController with those texts, the next scene and its BGM, the display type and the fade
 * timings. It fills the controller's StoryList from the StoryEntity list returned by
 * DbData.GetStory. OnEnable hides both AdMob banners whenever this component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// ストーリー画面に関するクラス。
/// </summary>
public class StoryController : MonoBehaviour
{
	#region 定数
	/// <summary>
	/// オープニングストーリーのストーリータイプ。
	/// </summary>
	private const int storyTypeOpening = 1;

	/// <summary>
	/// オープニングストーリーのストーリー番号（開始直後）。
	/// </summary>
	private const int storyNoOpening1 = 1;

	/// <summary>
	/// オープニングストーリーのストーリー番号（5日後）。
	/// </summary>
	private const int storyNoOpening2 = 2;

	/// <summary>
	/// ゲームクリアストーリーのストーリータイプ。
	/// </summary>
	private const int storyTypeGameClear = 2;

	/// <summary>
	/// エンディングストーリーのストーリータイプ。
	/// </summary>
	private const int storyTypeEnding = 3;

	/// <summary>
	/// 赤いエンディングストーリーのストーリー番号。
	/// </summary>
	private const int storyNoEnding1 = 1;

	/// <summary>
	/// 白いエンディングストーリーのストーリー番号。
	/// </summary>
	private const int storyNoEnding2 = 2;
	#endregion

	#region インスペクタから設定できるパブリック変数
	/// <summary>
	/// テキスト制御オブジェクト。
	/// </summary>
	public TextController TextControllerObj;
	#endregion

	#region プライベート変数
	/// <summary>
	///　ストーリーテキスト。
	/// </summary>
	private Text Story;

	/// <summary>
	/// ストーリーエンティティのリスト。
	/// </summary>
	private List<StoryEntity> storyList;

	/// <summary>
	/// ページ番号。
	/// </summary>
	private int pageNo;
	#endregion

	#region 初期化処理
	/// <summary>
	/// 初期化を行います。
	/// </summary>
	private void Start()
	{
		// ページ番号の初期化
		this.pageNo = 0;

		// The choice is keyed on PreviousScene, so one scene can show different stories; coming
		// from the title, the loaded scene's name decides between the opening and the game-clear
		// story.
		switch (SceneUtil.PreviousScene)
		{
			// スタート画面から
			case "S1_Title":
				// 1回目はオープニングストーリー
				if (Application.loadedLevelName.Equals("S9_Story"))
				{
					// Only when the loaded scene is S9_Story does the opening show, followed by
					// S2_Tutorial.
					this.storyList = DbData.GetStory(storyTypeOpening, storyNoOpening1);
					this.TextControllerObj.NextSceneName = "S2_Tutorial";
					this.TextControllerObj.NextSceneBGM = "S9_bgm_1";
				}
				else
				{
					// In any other scene, the game-clear story with number 1 plays and leads into
					// S9_Story.
					this.storyList = DbData.GetStory(storyTypeGameClear, storyNoOpening1);
					this.TextControllerObj.NextSceneName = "S9_Story";
					this.TextControllerObj.NextSceneBGM = "S9_bgm_2";
				}
				this.TextControllerObj.Type = TextController.DisplayType.TextFeed;
				this.TextControllerObj.SceneFadeInterval = 1f;
				this.TextControllerObj.SceneFadeOutColor = Color.black;
				break;

			// チュートリアル画面から
			case "S2_Tutorial":
				// Opening story number 2 is used after the tutorial.
				this.storyList = DbData.GetStory(storyTypeOpening, storyNoOpening2);
				this.TextControllerObj.NextSceneName = "S16_SilhouetteShop";
				this.TextControllerObj.NextSceneBGM = "bgm_main";
				this.TextControllerObj.Type = TextController.DisplayType.TextFeed;
				this.TextControllerObj.SceneFadeInterval = 1f;
				this.TextControllerObj.SceneFadeOutColor = Color.black;
				break;

			// エンディング画面から
			case "S11_GameClear":
				// Only EndingType1 and EndingType2 assign storyList, and the loop at the end of
				// Start needs it to be set.
				switch (SingletonMonoBehaviour<GameData>.Instance.EndingStatus)
				{
					case ConstValue.EndingType1:
						this.storyList = DbData.GetStory(storyTypeEnding, storyNoEnding1);
						break;
					case ConstValue.EndingType2:
						this.storyList = DbData.GetStory(storyTypeEnding, storyNoEnding2);
						break;
				}
				this.TextControllerObj.NextSceneName = "S18_GameEnd";
				this.TextControllerObj.NextSceneBGM = "S9_bgm_2";
				// The ending fades its text in rather than feeding it, with longer timings than
				// the other cases: 3 per text fade and 5 for the scene fade, against 1.
				this.TextControllerObj.Type = TextController.DisplayType.FadeIn;
				this.TextControllerObj.TextFadeInterval = 3f;
				this.TextControllerObj.SceneFadeInterval = 5f;
				this.TextControllerObj.SceneFadeOutColor = Color.black;
				break;

			// それ以外
			default:
				// Any other previous scene is handled like the non-opening branch of the title
				// case.
				this.storyList = DbData.GetStory(storyTypeGameClear, storyNoOpening1);
				this.TextControllerObj.NextSceneName = "S9_Story";
				this.TextControllerObj.NextSceneBGM = "S9_bgm_2";
				this.TextControllerObj.Type = TextController.DisplayType.TextFeed;
				this.TextControllerObj.SceneFadeInterval = 1f;
				this.TextControllerObj.SceneFadeOutColor = Color.black;
				break;
		}

		// ストーリーテキストの設定
		this.TextControllerObj.StoryList = new List<string>();
		// ImageList is left empty; only texts are supplied.
		this.TextControllerObj.ImageList = new List<Sprite>();
		// Only the Story text of each entity is passed on, in the order DbData.GetStory returns
		// them.
		foreach (StoryEntity e in this.storyList)
		{
			this.TextControllerObj.StoryList.Add(e.Story);
		}
	}
	#endregion

	#region スクリプトの有効化
	/// <summary>
	/// スクリプトの有効化処理
	/// </summary>
	private void OnEnable()
	{
		GameObject obj = GameObject.Find("AdMobUtility");
		// Both null checks let the story run when no AdMobUtility object or component is present.
		if (obj != null)
		{
			AdMobUtility admob = obj.GetComponent<AdMobUtility>();
			if (admob != null)
			{
				admob.HideBanner(AdmobPosition.TOP);
				admob.HideBanner(AdmobPosition.BOTTOM);
			}
		}
	}
	#endregion
}
