/*
 * Runs one timed battle against a saved enemy. Start either begins a new fight and saves its HP
 * and start time, or resumes a saved one, then sums the attack of the placed monsters. Each Attack
 * subtracts that sum from the saved HP and plays a shake whose callbacks show damage and redraw
 * the gauge. When HP runs out or the time limit passes, the enemy fades and OnComplete_EnemyHidden
 * settles rewards, clears the battle state and fades in the result panel. A cleared start time
 * switches Update from the countdown to tap-to-return.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class  BattleController :  MonoBehaviour
{
	public string AlchemySceneName; //錬金シーンの名前
	public string AlchemySceneBGM;  //錬金シーンのBGMの名前

	public string BattleWinBGM;	    //バトル勝利時のBGM名

	public string AttackSE;		    //攻撃SEの名前
	public string LastAttackSE;	    //とどめのSEの名前

	public GameObject EnemyObj;		//	敵画像のオブジェクト	シェイクアニメーションに使用

	public GameObject ResultPanel;	//	結果パネル
	public List<GameObject> ResultObjectList;	//	結果オブジェクトのリスト	Alpha値変更に使用

	public List<Button> MenuButtonList;		//	ボタンリスト
	public List<GameObject> MonsterList;	//	モンスター配置
	public List<GameObject> TimeLimitList;	//	討伐打ち切り時間表示リスト
	public RectTransform GuageRect;			//	ゲージ表示
	public RectTransform GuageBackRect;		//	ゲージ背景

	public Image EnemyImage;		//	敵画像
	public GameObject DamageObj;			//	ダメージ表示
	public List<Sprite> DamageSpriteList;	//	ダメージ画像リスト
	public List<Sprite> DamageTextList;		//	ダメージ画像リスト

	public Text Exp;		//	獲得EXP
	public Text Gold;		//	獲得Gold

	public LevelController LvUpCtrl;		//	レベルアップ画像

	public GameObject BattleStartPanel;		// バトル開始パネル
	public GameObject TicketPanel;			//	デビル撃退チケットパネル
	public Text TicketMessage;				//	デビル撃退チケットメッセージ

	public Sprite LoseImage;				// 敗北パネルの背景画像


	private  int enemyMaxHp;	//	敵の最大HP
	private  int limitTime;		//	期限（分）
	/// <summary>
	/// Holds the damage each Attack subtracts: the summed AttackPoint of the placed monsters, 2 if
	/// that sum is 0, or HP + 1 after a ticket is used.
	/// </summary>
	private  int attack;		//	攻撃回数
	private  int exp;			//	獲得経験値

	void Start ()
	{
		//  結果パネルを非表示
		ResultPanel.SetActive (false);
		//  ダメージ表示を非表示
		DamageObj.SetActive (false);

		//	ボタンを全て非活性に
		foreach (Button v in MenuButtonList) {
			v.interactable = false;
		}

		// 敵初期設定
		if (SingletonMonoBehaviour<GameData>.Instance.EnemyId.Equals (0)) {

			int idx = 0;
			//	錬金をやっている場合、	現在の錬金対象インデックスを取得
			if( SingletonMonoBehaviour<GameData>.Instance.AlchemyStatusList[0] == false )
			{
				idx = 0;
			}else{
				idx = SingletonMonoBehaviour<GameData>.Instance.CurrentMonster;
			}

			EnemyEntity pData = SingletonMonoBehaviour<DbData>.Instance.EnemyList[idx];

			// 敵初期設定
			enemyMaxHp = pData.MaxHp;
			limitTime = pData.LimitTime;

			// データ初期設定
			SingletonMonoBehaviour<GameData>.Instance.EnemyId = pData.EnemyId;
			SingletonMonoBehaviour<GameData>.Instance.EnemyHP = enemyMaxHp;
			// Update counts the limit from this time, and Attack needs it non-null; saving at once
			// lets a restart resume this fight.
			SingletonMonoBehaviour<GameData>.Instance.BattleStartTime = System.DateTime.Now;

			// データセーブ
			SingletonMonoBehaviour<GameData>.Instance.Save ();
		} else {
			// 敵初期設定
			EnemyEntity pData = 
				DbData.GetEnemy(SingletonMonoBehaviour<GameData>.Instance.EnemyId);
			enemyMaxHp = pData.MaxHp;
			// Resuming redraws the gauge from the saved HP; the new-fight branch leaves the gauge
			// as placed in the scene.
			limitTime = pData.LimitTime;

			// ゲージ再描画
			GuageRedraw ();
	    }

        //  モンスター配置
        for( int i=0; i < MonsterList.Count; i++ )
        {
            // Slots past the party size are destroyed; with 3 slots and 2 placed monsters, slot 2
            // goes and attack is the two AttackPoint values summed.
            if( SingletonMonoBehaviour<GameData>.Instance.MonsterList.Count < ( i + 1 ) )
            {
                //  存在しないオブジェクトは削除
                GameObject.Destroy( MonsterList[i] );
            }else{
                //  モンスター設定
		        MonsterEntity pData 
                    = DbData.GetMonster(SingletonMonoBehaviour<GameData>.Instance.MonsterList[i]);
                attack = attack + pData.AttackPoint;

                //	画像設定
                MonsterList[i].GetComponent<Image>().sprite =
                    SingletonMonoBehaviour<SpriteList>.Instance.GetMonster(pData.SpriteName);
            }
        }

        //	モンスター配置がない場合	攻撃力２として計算
        if( attack.Equals(0) ){
            // A sum of 0, for example with no monster placed, gives 2 damage per hit.
            attack = attack + 2;
        }

		// デビル撃退チケットがあれば
		if (0 < SingletonMonoBehaviour<GameData>.Instance.TicketsCount) {
			
			// デビル撃退チケットパネル表示
			TicketMessage.text = "デビル撃退チケットを" + 
				SingletonMonoBehaviour<GameData>.Instance.TicketsCount.ToString() + 
					"枚持っているぞ！一気にやっつける？";
			TicketPanel.SetActive(true);
		} else {
			// デビル撃退チケットパネル非表示
			TicketPanel.SetActive(false);
		}

    }


	void Update ()
	{
		//  討伐打ち切り時間描画処理
		if (SingletonMonoBehaviour<GameData>.Instance.BattleStartTime != null)
		{
			// BattleStartTime is nullable, so the difference is a nullable TimeSpan; the outer
			// check ensures Value exists.
			System.TimeSpan? remaining = 
				System.DateTime.Now - SingletonMonoBehaviour<GameData>.Instance.BattleStartTime;
			
			//  リミットの分から現在の経過時間（分）を引いて、残り時間を計算
			int time = limitTime - (int)remaining.Value.TotalMinutes;

			// Elapsed minutes are truncated: a 60-minute limit with 15.7 minutes gone gives 60 -
			// 15 = 45, shown as "45min"; at 0 or below the enemy fades out and
			// OnComplete_EnemyHidden takes the losing path, since HP is still above 0.
			if( 0 < time )
			{
				foreach( GameObject v in TimeLimitList )
				{
					// テキスト
					v.GetComponent<Text>().text = time.ToString() + "min";
				}
			}else{
			    //	描画処理
                iTween.ValueTo(gameObject,iTween.Hash(
                    "from"			,1f,
                    "to"			,0f,
                    "time"			,5f,
                    "onupdate"	    ,"SetEnemyImageAlpha",
                    "oncomplete"    ,"OnComplete_EnemyHidden"
                ));
			}
		}else{
			//  最前面タップ処理
			switch (Application.platform)
			{
			// With no fight running, a tap leaves for the alchemy scene; touch platforms check
			// touches that just began, others the left mouse button.
			case RuntimePlatform.IPhonePlayer:
			case RuntimePlatform.Android:
				for(int i=0;i<Input.touchCount; ++i){
					Touch touch = Input.GetTouch(i);
					switch(touch.phase){
					case TouchPhase.Began:
						// While the level-up flag is set, the first tap only clears it, and the
						// next tap changes scene.
						if(LvUpCtrl.LvUpShow == false){
							SceneUtil.SceneChange(AlchemySceneName,AlchemySceneBGM,false);
						}else{
							LvUpCtrl.LvUpShow = false;
						}
						break;
					default:
						break;
					}
				}
				break;
			default:
			    if(Input.GetMouseButtonDown(0))
			    {
				    if(LvUpCtrl.LvUpShow == false){
					    SceneUtil.SceneChange(AlchemySceneName,AlchemySceneBGM,false);
				    }else{
					    LvUpCtrl.LvUpShow = false;
				    }
			    }
			    break;
			}
	    }
	}

	//	バトル開始ボタン
	public void BattleStart()
	{
		//	バトル開始ボタンパネルを非表示に
		BattleStartPanel.SetActive(false);
	}

    //  攻撃  ここから ---------------------------------

    //  錬金結果ボタンで呼ばれる攻撃処理
	public  void Attack()
	{
		// Hits only while a fight runs and HP is left, so later taps do nothing. HP is saved
		// before the animation, and the shake grows with damage: attack 5 shakes 0.5 on each axis.
		if(SingletonMonoBehaviour<GameData>.Instance.BattleStartTime != null
            && 0 < SingletonMonoBehaviour<GameData>.Instance.EnemyHP)
        {
			//	ダメージ計算
			SingletonMonoBehaviour<GameData>.Instance.EnemyHP -= attack;

			// データセーブ
			SingletonMonoBehaviour<GameData>.Instance.Save ();

			//	敵のシェイク+ダメージ描画+ゲージ変化処理
			iTween.ShakePosition(EnemyObj,iTween.Hash(
				"delay"				,0.2f,
				"x"					,0.1 * attack,
				"y"					,0.1 * attack,
				"time"				,0.5f,
				"onstart"			,"OnStart_EnemyShake",
				"onstarttarget"		,gameObject,
				"oncomplete"		,"OnComplete_EnemyShake",
				"oncompletetarget"	,gameObject
			));
		}
	}

    //  シェイク開始	効果音再生＋ダメージ描画
	void OnStart_EnemyShake()
	{
		//  残りHP判定	何発目のSEか判断
		if(0 < SingletonMonoBehaviour<GameData>.Instance.EnemyHP) {
			// SEをもう一度再生
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(AttackSE);
		}else{
			//  最後の一発
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(LastAttackSE);
		}
		

		// ダメージ起点X
		float pointX = EnemyImage.transform.localPosition.x - 
			                    (EnemyImage.rectTransform.rect.width  / 4 ) + 
			                    ( (EnemyImage.rectTransform.rect.width  / 2 ) * Random.value );

		// ダメージ起点Y
		float pointY = EnemyImage.transform.localPosition.y - 
			                    (EnemyImage.rectTransform.rect.height / 4 ) + 
			                    ( (EnemyImage.rectTransform.rect.height / 2 ) * Random.value );


		// The point falls in the middle half of the image: for a 400-wide image the x offset runs
		// from -100 to +100, and likewise for y.
		DamageObj.transform.localPosition = new Vector2(pointX, pointY);

		// ダメージの背景をランダム選択
		int rand = Random.Range(0,DamageSpriteList.Count);
		// Random.Range with int bounds excludes the upper bound, so the index runs from 0 to Count
		// - 1.
		DamageObj.GetComponent<Image> ().sprite = DamageSpriteList [rand];

		// ダメージ文字をランダム選択
		int textIndex = Random.Range(0,DamageTextList.Count);

		// ダメージ文字の大きさを変える
		switch(textIndex){
		// Only text indices 0 to 2 set a scale; any further DamageTextList entry keeps the
		// previous hit's scale.
		case 0:
			DamageObj.transform.localScale = new Vector3(1, 1, 1);
			break;
		case 1:
			DamageObj.transform.localScale = new Vector3(2, 2, 1);
			break;
		case 2:
			DamageObj.transform.localScale = new Vector3(2.5f, 2.5f, 1);
			break;
		}

		// ダメージの文字の画像変更
		DamageObj.transform.FindChild("DamageText").GetComponent<Image>().sprite = DamageTextList[textIndex];

		// DamageObjを表示させる
		DamageObj.SetActive (true);
	}

	//	シェイク終了	
	void OnComplete_EnemyShake()
	{
		//  ゲージ再描画
		GuageRedraw ();

		// ダメージ画像 非表示
		DamageObj.SetActive (false);
		
		// 敵が倒された
		if (SingletonMonoBehaviour<GameData>.Instance.EnemyHP <= 0) {
			// 敵消滅Tween
            iTween.ValueTo(gameObject,iTween.Hash(
                "from"			,1f,
                "to"			,0f,
                "time"			,5f,
                "onupdate"	    ,"SetEnemyImageAlpha",
                "oncomplete"    ,"OnComplete_EnemyHidden"
            ));
		}
    }

    //  敵透過処理
	void SetEnemyImageAlpha(float value)
	{
		//  敵
		Color col = EnemyImage.color;
		col.a = value;																	
		EnemyImage.color =  col;												
	}

	//	敵消滅終了
	void OnComplete_EnemyHidden()
	{
		//  ボス撃破時
		if(SingletonMonoBehaviour<GameData>.Instance.EnemyId != 0){
			//	データベースから敵データ取得	（HP切れ負けた時のゴールド減少率を使用する）
			EnemyEntity pData = 
				DbData.GetEnemy(SingletonMonoBehaviour<GameData>.Instance.EnemyId);

			//	獲得ゴールド
			int gold = 0;

			//  敵死亡した？
			if(SingletonMonoBehaviour<GameData>.Instance.EnemyHP <= 0)
			{
				//  BGM差し替え
				SingletonMonoBehaviour<SoundManager>.Instance.StopBGM();
				SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(BattleWinBGM);
				
				//  レベルコンフィグから、獲得データを取得
				LevelConfigEntity LvData 
					= DbData.GetLevelConfig(SingletonMonoBehaviour<GameData>.Instance.Level);
				
				//  獲得経験値とゴールド
				exp = LvData.WinExp;
				// Win rewards come from the config row for the player's current Level, not from
				// the enemy row.
				gold = LvData.WinGold;

			}else{
				//	敗北（期限切れ）の場合

				//	獲得経験値はゼロ
				exp = 0;
				
				//	HP切れ負け	所持ゴールドが減る
				gold = (int)(SingletonMonoBehaviour<GameData>.Instance.Gold 
				             * pData.LoseGoldRate) * -1;

				//	敗北時専用背景に変更
				ResultPanel.GetComponent<Image>().sprite = LoseImage;

				//	勝利の文字を非表示に
				ResultPanel.transform.FindChild("Title").gameObject.SetActive(false);
			}
			
			//  獲得テキスト
			Exp.text = "EXP：" + exp.ToString("#,0") + "Points";
			// On a loss gold is negative: 10000 held at a rate of 0.3 gives (int)3000 * -1 =
			// -3000, shown with grouping as -3,000.
			Gold.text = "GOLD：" + gold.ToString("#,0") + "ゴールド";
			
			// 獲得した経験値とゴールドをデータに追加
			SingletonMonoBehaviour<GameData>.Instance.Experience += exp;
			// A loss adds the negative amount, deducting gold. The start time is cleared next,
			// which moves Update to tap-to-return. EnemyId 0 makes the next Start begin a new
			// fight and makes later calls here do nothing.
			SingletonMonoBehaviour<GameData>.Instance.Gold += gold;
			
			// 戦闘開始時間にNULLを代入
			SingletonMonoBehaviour<GameData>.Instance.BattleStartTime = null;
			
			// 敵情報を初期化
			SingletonMonoBehaviour<GameData>.Instance.EnemyId = 0;
			
			// データセーブ
			SingletonMonoBehaviour<GameData>.Instance.Save ();

			//	結果パネル透明度設定
			Color col = ResultPanel.GetComponent<Image>().color;
			// Alpha is set to 0 before the panel is activated, so it fades in from invisible over
			// 1 second.
			col.a = 0;
			ResultPanel.GetComponent<Image>().color = col;

			//  結果パネル表示
			ResultPanel.SetActive(true);
			
			//  結果、獲得経験値とゴールド描画処理
			iTween.ValueTo(gameObject,iTween.Hash(
				"from"			,0f,
				"to"			,1f,
				"time"			,1f,
				"onupdate"		,"SetResultPanelAlpha",
				"oncomplete"	,"OnComplete_ResultOutput"
			));
		}
	}

	//  かたきうち結果パネル透明度処理
	private void SetResultPanelAlpha(float value)
	{
		// Each listed Text or Image receives the panel's full color, so they take its RGB as well
		// as its alpha.
		Color col = ResultPanel.GetComponent<Image>().color;
		col.a = value;
		ResultPanel.GetComponent<Image>().color = col;

		//  合体結果オブジェクト	Alpha値設定
		foreach(GameObject v in ResultObjectList)
		{
            if( v.GetComponent<Text>() != null )
            {
			    v.GetComponent<Text>().color = col;
            }

            if( v.GetComponent<Image>() != null )
            {
			    v.GetComponent<Image>().color = col;
            }
		}
	}

	//	結果表示終了
	void OnComplete_ResultOutput()
	{
		//	行動ボタンを全て活性に
		foreach (Button v in MenuButtonList) {
			v.interactable = true;
		}
		
		// 広告インタースティシャル再生
		AdMobUtility ctrl = GameObject.Find("AdMobUtility").GetComponent<AdMobUtility>();
		ctrl.ShowInters( ConstValue.IntersIdxAlways );
	}

	// ゲージ再描画
	private void GuageRedraw()
	{
		// ゲージ移動
		float rate = (float)SingletonMonoBehaviour<GameData>.Instance.EnemyHP / (float)enemyMaxHp;
		float width = GuageRect.rect.width;
		// The bar slides right by the lost fraction of its width plus 10: width 200 with 50 of 100
		// HP gives 200 * 0.5 + 10 = 110; full HP gives 10.
		float change = width * (1 - rate) + 10f;
		GuageRect.localPosition = new Vector2 (change, GuageRect.localPosition.y);
	}

    /// <summary>
    /// Spends one ticket and sets damage to HP + 1, so the single Attack drops HP below 0: 30 HP
    /// gives attack 31 and HP -1, which plays the final-hit sound and leads to the winning path.
    /// </summary>
    public  void OnClick_TicketUseButton()
    {
        //  バトル開始パネルを非表示にする
        BattleStartPanel.SetActive(false);

		// デビル撃退チケットパネルを非表示にする
		TicketPanel.SetActive (false);

		// デビル撃退チケットは１回使用となる
		SingletonMonoBehaviour<GameData>.Instance.TicketsCount--;

		// 敵を撃破する値にする
		attack = SingletonMonoBehaviour<GameData>.Instance.EnemyHP + 1;
		Attack ();

    }
    public  void  OnClick_TicketPanelCloseButton()
    {
		// デビル撃退チケットパネルを非表示にする
		TicketPanel.SetActive (false);
    }
}
