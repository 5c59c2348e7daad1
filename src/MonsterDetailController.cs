/*
 * Shows one monster's stats, story and placement button in one of two modes. Coming from the
 * alchemy practice scene, it pays the fusion bonus, marks the monster fused, saves, fades the
 * story in and may ask for a review. Coming from any other scene, it shows the selected monster
 * with a back button. Update treats the level-up panel's x position as its shown state and waits a
 * second after that panel leaves before letting a tap close the bonus panel. Buttons share to
 * social services, play a reward video whose callback adds gold, and record the review choice.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public  class  MonsterDetailController :  MonoBehaviour
{
    // オブジェクト
    public GameObject StoryPanel;                       // ストーリー
    public List<GameObject> StoryPanelList;             // ストーリー用パネルリスト

	public List<GameObject> SuccessMessageList;			// 成功メッセージリスト

    // UI
    public Image MonsterImage;
    public Text MonsterName;
    public Text Profile;
    public Text Attack;
    public Text Defense;
    public Text Speed;
    public Text Cleverness;
    public Text KeyCode;
    public Image StoryMonsterImage;
    public Text Story;
    public GameObject BackButton;
    public Image SetButtonImage;
    public Button StoryButton;
    
    // ボタン
    public Sprite SetButtonSprite;
    public Sprite ReleaseButtonSprite;

    // 動画リワードパネル、
    public GameObject MovieRewardPanel;

	// レベルアップパネル
	public RectTransform LevelUpPanel;

	// 成功ボーナスパネル
	public GameObject SuccessBonusPanel;
	public Text SuccessExp;
	public Text SuccessGold;

	// レビューパネル
	public GameObject ReviewPanel;

    private int monsterId;						// モンスターID
    private AdfurikunMovieRewardUtility movieReward;	// 動画リワード
	private bool successed;				// 合体成功したかどうか
	/// <summary>
	/// Set while the level-up panel sits at x 0 and cleared one second after it moves away; while
	/// set, taps do not close the bonus panel.
	/// </summary>
	private bool lvUp;					// レベルアップしたかどうか
	
    // 初期化
	void Start()
	{
		// ストーリーパネルを非表示
		StoryPanel.SetActive (false);

		// データ設定
		MonsterEntity pData = null;
		// The mode depends only on the previous scene's name; any other scene shows
		// SelectedMonster instead.
		if ("S4_AlchemyPractice".Equals (SceneUtil.PreviousScene)) {
			// 錬金から遷移した場合
			monsterId = SingletonMonoBehaviour<GameData>.Instance.CurrentMonster;
			
			// 成功ボーナスパネルを表示
			SuccessBonusPanel.SetActive(true);
			// 戻るボタンを非表示
			BackButton.SetActive(false);
			
			// A linear search finds the row index of CurrentMonster, and that index also selects
			// its AlchemyStatusList flag.
			for(int i=0;i<SingletonMonoBehaviour<DbData>.Instance.MonsterList.Count;i++)
			{
				if(monsterId.Equals(SingletonMonoBehaviour<DbData>.Instance.MonsterList[i].MonsterId))
				{
					pData = SingletonMonoBehaviour<DbData>.Instance.MonsterList[i];
					
					// The first fusion pays the full bonus. A repeat pays a tenth by integer
					// division, so 25 EXP gives 2 and anything under 10 gives 0.
					if(!SingletonMonoBehaviour<GameData>.Instance.AlchemyStatusList[i])
					{
						// 期待値を所持金に追加
						SingletonMonoBehaviour<GameData>.Instance.Experience += pData.SuccessExp;
						SingletonMonoBehaviour<GameData>.Instance.Gold += pData.SuccessGold;
						
						// 獲得EXP・ゴールド設定
						SuccessExp.text = "EXP：" + pData.SuccessExp.ToString("#,0") + "Points";
						SuccessGold.text = "GOLD：" + pData.SuccessGold.ToString("#,0") + "ゴールド";
					}
					else
					{
						// 期待値を所持金に追加
						SingletonMonoBehaviour<GameData>.Instance.Experience += pData.SuccessExp / 10;
						SingletonMonoBehaviour<GameData>.Instance.Gold += pData.SuccessGold / 10;
						
						// 獲得EXP・ゴールド設定
						SuccessExp.text = "EXP：" + (pData.SuccessExp / 10).ToString("#,0") + "Points";
						SuccessGold.text = "GOLD：" + (pData.SuccessGold / 10).ToString("#,0") + "ゴールド";
					}
					
					// 錬金済みステータス更新
					SingletonMonoBehaviour<GameData>.Instance.AlchemyStatusList[i] = true;
				}
			}
			
			//  データ保存
			SingletonMonoBehaviour<GameData>.Instance.Save();
			
			// フラグ設定
			successed = true;
		}else{
			// 選択したモンスターIDを取得
			monsterId = SingletonMonoBehaviour<GameData>.Instance.SelectedMonster;
			
			// Viewing mode hides every success message.
			foreach(GameObject v in SuccessMessageList)
			{
				v.SetActive(false);
			}
			
			// 成功ボーナスパネルを非表示
			SuccessBonusPanel.SetActive(false);
			// 戻るボタンを表示
			BackButton.SetActive(true);
			
			// フラグ設定
			successed = false;

			// モンスター情報取得
			pData = DbData.GetMonster (monsterId);
		}

		// モンスター情報設定
		MonsterImage.sprite = SingletonMonoBehaviour<SpriteList>.Instance.GetMonster(pData.SpriteName);
		MonsterName.text = pData.MonsterName;
		Profile.text = pData.Profile;
		Attack.text = "攻撃力：" + pData.AttackPoint.ToString ();
		Defense.text = "防御力：" + pData.DefensePoint.ToString ();
		Speed.text = "素早さ：" + pData.Speed.ToString ();
		Cleverness.text = "かしこさ：" + pData.Cleverness.ToString ();
		KeyCode.text = "KEY:" + pData.Keycode;

		// ストーリー設定
		StoryMonsterImage.sprite = SingletonMonoBehaviour<SpriteList>.Instance.GetMonster (pData.SpriteName);
		Story.text = pData.Story;

		// 配置ボタン設定
		if (SingletonMonoBehaviour<GameData>.Instance.MonsterList.Contains (monsterId)) {
			SetButtonImage.sprite = ReleaseButtonSprite;
		} else {
			SetButtonImage.sprite = SetButtonSprite;
		}

		// 合体成功した場合
		if (successed)
		{
			// ストーリー透明度設定
			SetStoryPanelAlpha(0f);
			
			// ストーリーパネルを表示
			StoryPanel.SetActive (true);
			
			// ボタンを非活性に
			StoryButton.interactable = false;


			// ストーリー透明度のTween実行
			iTween.ValueTo(gameObject,iTween.Hash(
				"from"			,0f,
				"to"			,1f,
				"time"			,3f,
				"onupdate"		,"SetStoryPanelAlpha"
			));

			// レビュー促進ダイアログ	ゲーム開始の２回目以降のステージクリアー時か？
			if(SingletonMonoBehaviour<GameData>.Instance.PostReview == false &&
			   1 < SingletonMonoBehaviour<GameData>.Instance.NowStage)
			{
				// The review prompt appears only after a fusion, while no review choice is saved
				// and NowStage is above 1.
				ReviewPanel.SetActive(true);
			} else{
				ReviewPanel.SetActive(false);
			}

		}else{
			ReviewPanel.SetActive(false);
		}

		// 動画リワード
		movieReward = GameObject.Find("AdfurikunMovieRewardUtility")?.GetComponent<AdfurikunMovieRewardUtility>();
		if(movieReward != null)
		{
			movieReward.setMovieRewardSrcObject( this.gameObject );
			if(!movieReward.isPreparedMovieReward())
			{
				movieReward.initializeMovieReward();
			}
		}

	}
	/// <summary>
	/// The level-up panel counts as shown when its anchored x is exactly 0; any other x counts as
	/// hidden.
	/// </summary>
	void Update()
	{
		// レベルアップパネルが表示されたら
		if (LevelUpPanel.anchoredPosition.x == 0f)
		{
			lvUp = true;
		}
		
		// Once the panel leaves, allowClose clears lvUp after one second, so the tap that
		// dismissed the level-up does not also close the bonus panel.
		if(lvUp)
		{
			// レベルアップパネルが非表示になったらから
			if (LevelUpPanel.anchoredPosition.x != 0f)
			{
				// レベルアップ表示フラグを戻す
				StartCoroutine("allowClose");
			}
		}else{
			
			// 成功メッソージパネルが表示されていたら
			if(SuccessBonusPanel.activeSelf)
			{
				// A tap or click closes the bonus panel only while the level-up panel is away from
				// x 0.
				if (LevelUpPanel.anchoredPosition.x != 0f){
					switch (Application.platform)
					{
					case RuntimePlatform.IPhonePlayer:
					case RuntimePlatform.Android:
						for(int i=0;i<Input.touchCount; ++i){
							Touch touch = Input.GetTouch(i);
							
							switch(touch.phase){
							case TouchPhase.Began:
								SuccessBonusPanel.SetActive(false);
								break;
							default:
								break;
							}
						}
						break;
					default:
						if (Input.GetMouseButtonDown(0)){
							SuccessBonusPanel.SetActive(false);
						}
						break;
					}
				}
			}
		}
	}

	// レベルアップ表示フラグを戻す
	private IEnumerator allowClose(){
		yield return new WaitForSeconds(1f);
		lvUp = false;
	}


    // ストーリーパネル透明度設定
	private  void SetStoryPanelAlpha(float value)
	{
		Color col;

		// Only alpha changes, so each image and the story text keep their RGB.
		for(int i=0;i<StoryPanelList.Count;i++){
			col = StoryPanelList [i].GetComponent<Image>().color;
			col.a = value;
			StoryPanelList [i].GetComponent<Image>().color = col;
		}

		col = Story.color;
		col.a = value;
		Story.color =  col;
	}


    // 配置ボタン処理
	public  void OnClick_SetButton()
	{
		// The same toggle as the collection screen: adding when three are placed drops the first
		// id. The sprite is set here directly.
		if (SingletonMonoBehaviour<GameData>.Instance.MonsterList.Contains (monsterId)) {
			// 配置解除
			SingletonMonoBehaviour<GameData>.Instance.MonsterList.Remove(monsterId);
			
			// 配置ボタンを非押下時の画像に変更
			SetButtonImage.sprite = SetButtonSprite;
		} else {
			// すでに３体配置されていれば
			if(SingletonMonoBehaviour<GameData>.Instance.MonsterList.Count.Equals(3)){
				// 一つ目削除
				SingletonMonoBehaviour<GameData>.Instance.MonsterList.RemoveAt(0);
			}
			
			// 配置
			SingletonMonoBehaviour<GameData>.Instance.MonsterList.Add(monsterId);
			
			// 配置ボタンを押下時の画像に変更
			SetButtonImage.sprite = ReleaseButtonSprite;
		}
	}

    // ストーリ−ボタン
	public  void OnClick_StoryButton()
	{
		// ストーリーボタンを非活性に
		StoryButton.interactable = false;
		// ストーリパネルを表示
		StoryPanel.SetActive (true);
	}

    // 閉じるボタン(ストーリーパネル)
	public  void OnClick_CloseButton()
	{
		// ストーリーパネルを非表示
		StoryPanel.SetActive (false);
		
		// ストーリーボタンを活性に
		StoryButton.interactable = true;
		
		if (successed)
		{
			successed = false;
		}
	}
	
    // 戻るボタン
	public  void OnClick_BackButton()
	{
		// Returns to whichever scene was loaded before; in fusion mode the back button is hidden.
		SceneUtil.SceneChange (SceneUtil.PreviousScene);
	}
	
    // lineボタン
	public  void OnClick_LineButton()
	{
		postSns(SnsUtil.SnsType.Line);
	}
	
    // twitterボタン
	public  void OnClick_TwitterButton()
	{
		postSns(SnsUtil.SnsType.Twitter);
	}
	
    // facebookボタン
	public  void OnClick_FacebookButton()
	{
		postSns(SnsUtil.SnsType.Facebook);
	}
	
    // SNSに投稿
	private  void postSns(SnsUtil.SnsType snsType)
	{
		// The share image path is built from the id: monster 12 uses "Sprites/Share/share_12".
		string filePath = "Sprites/Share/share_" + monsterId.ToString ();

		SnsUtil.PostMessage (snsType,
		    "☆☆「禁断の錬金術師」☆☆\n古（いにしえ）の錬金術が復活！選ばれし者を救え\n",
		    "http://apps.example/alchemist/",
		    filePath, SnsUtil.ImageType.PNG);
    }

    // ビデオボタン
	public  void OnClick_PlayMovieButton()
	{
		// Music stops before the video; the FINISH and ERROR_PLAY callbacks start it again.
		if(movieReward != null)
		{
            //BGMを停止
            SingletonMonoBehaviour<SoundManager>.Instance.StopBGM();

            //ビデオリワード再生
            movieReward.playMovieReward();
		}
	}

    // 閉じるボタン(ビデオリワードパネル)
	public  void OnClick_MovieRewardCloseButton()
	{
		MovieRewardPanel.SetActive (false);
	}

    // レビュー促進ダイアログ
    // はいボタン
	public  void OnClick_ReviewButton()
	{
		// Android Storeへ飛ぶ
		string url = "market://details?id=com.example.alchemist";
		ReviewPanel.SetActive (false);
		// Saving PostReview as true before opening the store page keeps Start from showing the
		// dialog again.
		SingletonMonoBehaviour<GameData>.Instance.PostReview = true;
		SingletonMonoBehaviour<GameData>.Instance.Save();
		Application.OpenURL(url);
    }

    // あとでにするボタン
	public  void OnClick_ReviewCancelButton()
	{
		//ダイアログを消す
		ReviewPanel.SetActive (false);
    }

    //送らないボタン
	public  void OnClick_ReviewRejectButton()
	{
		//ダイアログを消す。	もう表示しない
		ReviewPanel.SetActive (false);
		// Rejecting saves the same flag as accepting, so the dialog stops appearing. The later
		// button saves nothing, so the dialog can return after the next fusion.
		SingletonMonoBehaviour<GameData>.Instance.PostReview = true;
		SingletonMonoBehaviour<GameData>.Instance.Save();
    }

    //　ビデオリワード用コールバック関数(AdFurikun作成)
	public  void MovieRewardCallback(ArrayList vars)
	{
		// The status is the first element of the callback list; CLOSED, NONE, NONE_AD and OPEN
		// change nothing.
		AdfurikunMovieRewardUtility.ADF_MovieStatus status =
			(AdfurikunMovieRewardUtility.ADF_MovieStatus)vars[0];
		switch (status)
		{
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.CLOSED:
			break;
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.NONE:
			break;
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.NONE_AD:
			break;
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.OPEN:
			break;
		// Only a finished video pays out. The reward comes from the monster row indexed by
		// NowStage, kept at the last monster once every monster is fused.
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.FINISH:
			// 画面の向きを縦に戻す
			Screen.orientation = ScreenOrientation.Portrait;
			
            // BGMを再生
            SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(SingletonMonoBehaviour<SoundManager>.Instance.BG_BGM_NAME);

            //	次ステージ進出時獲得報酬を加算　
            // エラー対策: 全モンスター錬金後は最後のモンスター
            MonsterEntity pData = SingletonMonoBehaviour<DbData>.Instance.MonsterList[System.Math.Min(SingletonMonoBehaviour<GameData>.Instance.NowStage, SingletonMonoBehaviour<DbData>.Instance.MonsterList.Count - 1)];
            if(pData != null)
            {
                // With 10 monster rows and NowStage 12, Min picks row 9, and its RewardGold is
                // added and saved.
                SingletonMonoBehaviour<GameData>.Instance.Gold += pData.RewardGold;
                SingletonMonoBehaviour<GameData>.Instance.Save();
            }

			// The panel closes, and a new video is loaded for the next play.
			MovieRewardPanel.SetActive(false);
			if(movieReward != null){
				movieReward.reloadMovieReward();
			}

			break;
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.ERROR_PLAY:
			// 画面の向きを縦に戻す
			Screen.orientation = ScreenOrientation.Portrait;
			// BGMを再生
			SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(SingletonMonoBehaviour<SoundManager>.Instance.BG_BGM_NAME);

			// A failed play restores orientation and music the same way but pays nothing.
			if(MovieRewardPanel.activeSelf){
				MovieRewardPanel.SetActive(false);
			}
			if(movieReward != null)
			{
				movieReward.reloadMovieReward();
			}
			break;

		// Other statuses only reset the orientation.
		default:
			// 画面の向きを縦に戻す
			Screen.orientation = ScreenOrientation.Portrait;
            break;
		}
	}

}
