/*
 * Runs the harvest screen. Collectible items appear in a frame at timed intervals, the player
 * figure walks to each tapped item, and reward videos can grant gold or start a timed fast-spawn
 * bonus. Start rebuilds the saved items and spawns the ones owed for the time spent away. Update
 * then spawns new items, moves the player through the queue that HarvestItem fills, and drives the
 * bonus, the offer panel and the button timers. Slot ids, positions and per-type spawn times live
 * in GameData and are saved after each change. MovieRewardCallback turns the video outcome
 * (movieType) into rewards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HarvestController : MonoBehaviour
{
    //-------------------------
    // 定数
    //-------------------------
    private const double popupIntervalNormal = 1.5; // 生活素材出現のインターバル（通常）
    /// <summary>
    /// Both intervals are in seconds and are compared with TotalSeconds since lastPopupTime; the
    /// 1.5 s normal interval also sets the catch-up rate in Start.
    /// </summary>
    private const double popupIntervalBonus = 0.25; // 生活素材出現のインターバル（大盤振る舞い時）
	private const int maxPopupCount = 20; // 生活素材出現の最大数
	/// <summary>
	/// In seconds, measured from bonusStartTime in Update.
	/// </summary>
	private const int bonusTime = 15; // 大盤振る舞い継続時間
    /// <summary>
    /// In minutes: the cooldown before the bonus button may show again, counted from
    /// GameData.MovieBonusStartTime.
    /// </summary>
    private const int bonusSpan = 60; // 大盤振る舞いの間隔

    //-------------------------
    // 変数
    //-------------------------
    public Transform HarvestFrame;            // 生活素材を表示する領域
	public GameObject HarvestItemObj;         // 生活素材オブジェクト

	public GameObject PlayerObj;              // プレイヤーオブジェクト
    /// <summary>
    /// Queue of tapped item objects, appended by HarvestItem.GetItem; Update walks the player to
    /// element 0 and OnComplete_PlayerMoved removes it.
    /// </summary>
    public List<GameObject> GetItemList;      // 獲得した生活素材のリスト

	public GameObject MovieRewardPanel;       // 動画報酬パネル
    /// <summary>
    /// Gold threshold: the reward panel opens on the frame where gold first climbs from below this
    /// value to at least it. Start takes it from the current stage's monster (reward_offer); while
    /// null the panel never opens from this check.
    /// </summary>
    private int? RewardOffer;                 // 他の動画報酬をオファーした時のゴールド値
    public int RewardGold;                    // 動画報酬ゴールド
    public int RewardExperience;              // 動画報酬経験値

    /// <summary>
    /// Gold as it was at the end of the previous Update, so the offer check fires only on the frame
    /// gold crosses RewardOffer.
    /// </summary>
    private int preGold;                      // 動画報酬オファー判定用
    private bool movieBonus;                  // 動画大盤振る舞い中フラグ
    public GameObject MovieBonusButton;       // 動画大盤振る舞いボタン
	public GameObject BonusStart;             // 動画大盤振る舞い開始アイキャッチ
    public GameObject BonusFinish;            // 動画大盤振る舞い終了アイキャッチ
    private DateTime bonusStartTime;          // 動画大盤振る舞い開始時間

    /// <summary>
    /// Time of the newest spawn; Update spawns again once the current interval has passed since it.
    /// </summary>
    private DateTime? lastPopupTime;          // 前回の生活素材出現時間
    /// <summary>
    /// Running totals of the item rates, aligned with DbData.HarvestItemList, so one random draw
    /// picks a type.
    /// </summary>
    private double[] popupRates;              // 生活素材出現確率
    /// <summary>
    /// Per-type minimum gap in minutes between two spawns of the same type; null means no limit.
    /// </summary>
    private int?[] popupIntervals;            // 生活素材出現インターバル
    private bool moving;                      // プレイヤー移動中フラグ

    private int preLevel;                     // 前回のレベル
    private LevelConfigEntity levelConfig;    // レベル設定情報
    /// <summary>
    /// Save slot of the video item on screen, or -1 when there is none; keeps at most one video
    /// item alive.
    /// </summary>
    private int movieItemIndex = -1;          // 動画素材インデックス

    /// <summary>
    /// Which control started the current video: 0 the video item, 1 the reward panel button, 2 the
    /// bonus button.
    /// </summary>
    private int movieType;                    // 再生した動画タイプ
    /// <summary>
    /// Last status from the movie utility; getNewHarvestItem offers a video item only while this is
    /// PREPARED.
    /// </summary>
    private AdfurikunMovieRewardUtility.ADF_MovieStatus movieRewardStatus;

    //-------------------------
    // メソッド
    //-------------------------
    void Start ()
	{
        // レベル設定情報を取得
        levelConfig = DbData.GetLevelConfig( SingletonMonoBehaviour<GameData>.Instance.Level );

        // 生活素材出現確率を取得
        popupRates = new double[ SingletonMonoBehaviour<DbData>.Instance.HarvestItemList.Count ];
        // Example: rates 0.5, 0.3 and 0.2 give totals 0.5, 0.8 and 1.0, and a draw of 0.6 then
        // selects index 1.
        popupIntervals = new int?[ SingletonMonoBehaviour<DbData>.Instance.HarvestItemList.Count ];
        for ( int i = 0; i < popupRates.Length; i++ )
        {
            popupRates[ i ] = ( i == 0 ) ? SingletonMonoBehaviour<DbData>.Instance.HarvestItemList[ i ].PopupRate : popupRates[ i - 1 ] + SingletonMonoBehaviour<DbData>.Instance.HarvestItemList[ i ].PopupRate;
            popupIntervals[ i ] = SingletonMonoBehaviour<DbData>.Instance.HarvestItemList[ i ].PopupInterval;
        }

        // 出現時間をセーブデータから取得
        if ( SingletonMonoBehaviour<GameData>.Instance.ItemPopupTimeList.Count == 0 )
        {
            // First run: every type is stamped with now, so the per-type gaps start from the first
            // launch.
            for ( int i = 0; i < popupRates.Length; i++ )
            {
                SingletonMonoBehaviour<GameData>.Instance.ItemPopupTimeList.Add( DateTime.Now );
            }
        }

        GetItemList = new List<GameObject>();

        // セーブデータから生活素材一覧を作成
        for ( int i = 0; i < SingletonMonoBehaviour<GameData>.Instance.HarvestItemList.Count; i++ )
        {
            // A slot id of 0 means the slot is empty; filled slots are rebuilt at their saved
            // positions by passing the slot index.
            if ( SingletonMonoBehaviour<GameData>.Instance.HarvestItemList[ i ] != 0 )
            {
                popupHarvestItem( DbData.GetHarvestItem( SingletonMonoBehaviour<GameData>.Instance.HarvestItemList[ i ] ), i );
            }
        }

        // セーブデータのタイムスタンプから新規出現数を計算
        foreach ( var popup in SingletonMonoBehaviour<GameData>.Instance.ItemPopupTimeList )
        {
            // Finds the newest non-null per-type spawn time; this becomes the start point for the
            // catch-up count.
            if ( lastPopupTime != null )
            {
                if ( popup == null )
                {
                    continue;
                }
                else if ( lastPopupTime < popup )
                {
                    lastPopupTime = popup;
                }
            }
            else
            {
                lastPopupTime = popup;
            }
        }

        // 最後に表示した時間から計算
        if ( lastPopupTime != null )
        {
            // Catch-up: one item per 1.5 s away, capped by the free slots. Example: 30 s away
            // gives 20, and with 5 slots filled the limit is 15, so 15 items spawn.
            var span = DateTime.Now - lastPopupTime;
            var count = (int)(span.Value.TotalSeconds / popupIntervalNormal);
            var limit = maxPopupCount;

            foreach ( var itemId in SingletonMonoBehaviour<GameData>.Instance.HarvestItemList )
            {
                if ( !itemId.Equals( 0 ) )
                {
                    limit--;
                }
            }

            if ( 0 < count && 0 < limit )
            {
                for ( int i = 0; i < count && i < limit; i++ )
                {
                    popupHarvestItem( getNewHarvestItem(), -1 );
                }
                SingletonMonoBehaviour<GameData>.Instance.Save();
            }
        }
        else
        {
            lastPopupTime = DateTime.Now;
        }

        // 動画報酬ユーティリティの取得
        var movie = GameObject.Find( "AdfurikunMovieRewardUtility" ).GetComponent<AdfurikunMovieRewardUtility>();
        // With no prepared video the bonus button stays hidden and loading starts; otherwise the
        // button follows the 60-minute cooldown.
        if ( movie != null )
        {
            // Registers this object with the movie utility.
            movie.setMovieRewardSrcObject( gameObject );
            if ( !movie.isPreparedMovieReward() )
            {
                // 動画未取得
                MovieBonusButton.SetActive( false );
                movie.initializeMovieReward();
            }
            else
            {
                if ( SingletonMonoBehaviour<GameData>.Instance.MovieBonusStartTime.HasValue )
                {
                    var span = DateTime.Now - SingletonMonoBehaviour<GameData>.Instance.MovieBonusStartTime.Value;
                    MovieBonusButton.SetActive( bonusSpan < span.TotalMinutes );
                }
                else
                {
                    MovieBonusButton.SetActive( true );
                }
                // Marks the video as ready locally so video items can be drawn before any callback
                // arrives.
                movieRewardStatus = AdfurikunMovieRewardUtility.ADF_MovieStatus.PREPARED;
            }
        }
        else
        {
            MovieBonusButton.SetActive( false );
        }

        // The offer threshold is read only when the current stage has a monster entry.
        if ( SingletonMonoBehaviour<GameData>.Instance.NowStage < SingletonMonoBehaviour<DbData>.Instance.MonsterList.Count )
        {
            RewardOffer = SingletonMonoBehaviour<DbData>.Instance.MonsterList[ SingletonMonoBehaviour<GameData>.Instance.NowStage ].RewardOffer;
        }
        preGold = SingletonMonoBehaviour<GameData>.Instance.Gold;
        preLevel = SingletonMonoBehaviour<GameData>.Instance.Level;

        // BonusStart starts at scale 0 because it scales in from 0 to 1; BonusFinish keeps scale 1
        // because it fades out by alpha instead.
        BonusStart.transform.localScale = new Vector3( 0f, 0f, 1f );
        BonusStart.SetActive( false );
        BonusFinish.transform.localScale = new Vector3( 1f, 1f, 1f );
        BonusFinish.SetActive( false );
    }

    /// <summary>
    /// Runs once per frame: ends the bonus, spawns at most one item, starts player moves, expires
    /// the video item, and checks the gold offer and the bonus cooldown.
    /// </summary>
    void Update()
	{
        // 動画大盤振る舞い終了
        if ( movieBonus )
        {
            var span = DateTime.Now - bonusStartTime;
            if ( bonusTime < span.TotalSeconds )
            {
                movieBonus = false;
                // Fades the finish banner from alpha 1 to 0 over 5 s through SetImageAlpha, then
                // OnComplete_BonusFinish hides it.
                BonusFinish.SetActive( true );

				// アイキャッチを消す
				iTween.ValueTo( gameObject, iTween.Hash(
					"from", 1f, "to", 0f, "time", 5f, 
					"onupdate", "SetImageAlpha",
					"oncomplete", "OnComplete_BonusFinish"
				) );
            }
        }

        // 新規オブジェクト出現間隔取得
        var childCount = HarvestFrame.transform.childCount - 1;
        // Subtracts one from the child count for the Player child, which GetMovieItem also skips.
        // The interval is 0.25 s during the bonus and 1.5 s otherwise.
        double interval = movieBonus ? popupIntervalBonus : popupIntervalNormal;

		// 前回オブジェクトの出現から一定時間経ったら生活素材を出現
		if (lastPopupTime != null)
		{
            var span = DateTime.Now - lastPopupTime;
			if ( interval < span.Value.TotalSeconds && childCount < maxPopupCount )
			{
                // popupHarvestItem resets lastPopupTime, so the next spawn waits a full interval;
                // once the frame holds 20 items, no more appear.
                popupHarvestItem( getNewHarvestItem(), -1 );
                SingletonMonoBehaviour<GameData>.Instance.Save();
            }
		}
		else
		{
			lastPopupTime = DateTime.Now;
		}

		// 生活素材を獲得したら獲得アニメーション
		if ( 0 < GetItemList.Count && !moving )
		{
            // プレイヤー向きを反転
			bool isLeft = (PlayerObj.transform.position.x < GetItemList[0].transform.position.x) ? true : false;
			// Reads the y component of the rotation quaternion, which is 0 unturned and 1 after a
			// 180-degree turn about y; the player turns only when the facing has to change.
			if (isLeft)
			{
				if (PlayerObj.transform.rotation.y == 0)
				{
					PlayerObj.transform.Rotate( 0f, 180f, 0f );
				}
			}
			else if (!isLeft)
			{
				if (PlayerObj.transform.rotation.y == 1)
				{
					PlayerObj.transform.Rotate( 0f, -180f, 0f );
				}
			}

			// 生活素材へ移動
			float time = (1 < GetItemList.Count ) ? 0.2f : 0.5f;
			// The move takes 0.2 s while more items are queued and 0.5 s for a single item. moving
			// blocks new moves until OnComplete_PlayerMoved clears it.
			iTween.MoveTo( PlayerObj, iTween.Hash(
				"x", GetItemList[ 0 ].transform.position.x, 
				"y", GetItemList[ 0 ].transform.position.y,
                "time", time,
                "oncompletetarget", gameObject,
				"oncomplete", "OnComplete_PlayerMoved"
			) );

            moving = true;
        }

		// 出現した動画アイテムがしばらく取得されなかったら削除
		if ( -1 < movieItemIndex )
		{
            // Measures the age from the video type's spawn time, which getNewHarvestItem stamped.
            // After 180 s untapped, the slot is cleared and saved and the object is destroyed.
            var span = DateTime.Now - SingletonMonoBehaviour<GameData>.Instance.ItemPopupTimeList[ SingletonMonoBehaviour<DbData>.Instance.HarvestItemList.FindIndex( item => item.ItemType.Equals( (int)HarvestItemEntity.HarvestItemType.Movie ) ) ];
            if ( 180d < span.Value.TotalSeconds )
			{
                SingletonMonoBehaviour<GameData>.Instance.HarvestItemList[ movieItemIndex ] = 0;
                SingletonMonoBehaviour<GameData>.Instance.HarvestItemPosList[ movieItemIndex ] = new Vector2( 0, 0 );
                SingletonMonoBehaviour<GameData>.Instance.Save();

                Destroy( GetMovieItem() );
                movieItemIndex = -1;
			}
		}

		// 動画報酬のオファーを考える
		if ( RewardOffer != null && preGold < RewardOffer.Value && RewardOffer.Value <= SingletonMonoBehaviour<GameData>.Instance.Gold )
		{
			var movie = GameObject.Find( "AdfurikunMovieRewardUtility" ).GetComponent<AdfurikunMovieRewardUtility>();
			if ( movie != null && movie.isPreparedMovieReward() )
			{
				MovieRewardPanel.SetActive( true );
			}
		}

		// レベルアップしたらレベル設定情報取得
		if ( preLevel < SingletonMonoBehaviour<GameData>.Instance.Level )
		{
			// Only items spawned after the level-up use the new gold and experience base.
			levelConfig = DbData.GetLevelConfig( SingletonMonoBehaviour<GameData>.Instance.Level );
		}

		// 大盤振る舞いボタンを出してよいか判定
		if ( !MovieBonusButton.activeSelf && SingletonMonoBehaviour<GameData>.Instance.MovieBonusStartTime.HasValue )
		{
			// Shows the hidden bonus button again once more than 60 minutes have passed since the
			// last bonus click and a video is ready.
			var span = DateTime.Now - SingletonMonoBehaviour<GameData>.Instance.MovieBonusStartTime.Value;
			if ( bonusSpan < span.TotalMinutes )
			{
				var movie = GameObject.Find( "AdfurikunMovieRewardUtility" ).GetComponent<AdfurikunMovieRewardUtility>();
				if ( movie != null && movie.isPreparedMovieReward() )
				{
					MovieBonusButton.SetActive( true );
				}
			}
		}

		preGold = SingletonMonoBehaviour<GameData>.Instance.Gold;
        preLevel = SingletonMonoBehaviour<GameData>.Instance.Level;
    }
    
    //-------------------------
    // 動画再生終了コールバック
    //-------------------------
    public void MovieRewardCallback( ArrayList vars )
	{
		// vars[0] carries the status; every case except NOT_PREPARED and the two comment-only
		// cases acts on it.
		movieRewardStatus = (AdfurikunMovieRewardUtility.ADF_MovieStatus)vars[ 0 ];   
        AdfurikunMovieRewardUtility movie;

        switch ( movieRewardStatus )
        {
            case AdfurikunMovieRewardUtility.ADF_MovieStatus.NOT_PREPARED:
                break;

            // A video item that HarvestItem.Start hid for lack of a video is shown again here.
            case AdfurikunMovieRewardUtility.ADF_MovieStatus.PREPARED:
                // リワード動画の準備が出来た時に通る。
                if ( -1 < movieItemIndex )
                {
                    GetMovieItem().SetActive( true );
                }
                if ( SingletonMonoBehaviour<GameData>.Instance.MovieBonusStartTime.HasValue )
                {
                    var span = DateTime.Now - SingletonMonoBehaviour<GameData>.Instance.MovieBonusStartTime.Value;
                    MovieBonusButton.SetActive( bonusSpan < span.TotalMinutes );
                }
                else
                {
                    MovieBonusButton.SetActive( true );
                }
                break;

            case AdfurikunMovieRewardUtility.ADF_MovieStatus.INVALIDATED:
                // リワード動画の再生をrequiredTime以下で中止した時に通る。
                break;

            case AdfurikunMovieRewardUtility.ADF_MovieStatus.FINISHED:
                // リワード動画の再生が終了した時に通る。
                break;

            // Orientation and music are restored because music was stopped before the video
            // played.
            case AdfurikunMovieRewardUtility.ADF_MovieStatus.SUCCESS:
                // リワード動画の再生が終了し、requiredTime以上の再生が取れていた時に通る。
                // 報酬を付与
                Screen.orientation = ScreenOrientation.Portrait;
                SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM( "S10_bgm_1" );

                switch ( movieType )
                {
                    // Pays out the RewardGold and RewardExperience that HarvestItem.GetItem
                    // stored; its save slot was already cleared there.
                    case 0:
                        // 生活素材から再生した
                        SingletonMonoBehaviour<GameData>.Instance.Gold += RewardGold;
                        SingletonMonoBehaviour<GameData>.Instance.Experience += RewardExperience;
                        RewardGold = 0;
                        RewardExperience = 0;
                        SingletonMonoBehaviour<GameData>.Instance.Save();

                        movieItemIndex = -1;
                        break;

                    // RewardGold was set from the stage monster in OnClick_PlayMovieButton.
                    case 1:
                        // 動画報酬ボタンから再生した
                        movieType = 0;
                        SingletonMonoBehaviour<GameData>.Instance.Gold += RewardGold;
                        SingletonMonoBehaviour<GameData>.Instance.Experience += RewardExperience;
                        RewardGold = 0;
                        RewardExperience = 0;
                        SingletonMonoBehaviour<GameData>.Instance.Save();
                        break;

                    // Scales BonusStart in from 0 to 1 over 1 s; OnComplete_BonusStart then turns
                    // the bonus on.
                    case 2:
                        // 動画大盤振る舞いボタンから再生した
                        movieType = 0;
                        BonusStart.SetActive( true );

						// 開始をお知らせ
						iTween.ValueTo( gameObject, iTween.Hash(
							"from", 0f, "to", 1f, "time", 1f, 
							"onupdate", "SetImageScale", 
							"oncomplete", "OnComplete_BonusStart"
						) );

						break;
                }

                if ( -1 < movieItemIndex )
                {
                    GetMovieItem().SetActive( false );
                }
                // The status is now SUCCESS rather than PREPARED, so no video item is drawn until
                // a later PREPARED callback.
                MovieBonusButton.SetActive( false );
                MovieRewardPanel.SetActive( false );

                movie = GameObject.Find( "AdfurikunMovieRewardUtility" ).GetComponent<AdfurikunMovieRewardUtility>();
                if ( movie != null )
                {
                    movie.reloadMovieReward();
                }
                break;

            // On error nothing is paid, the pending rewards are cleared, and movieType returns to
            // 0.
            case AdfurikunMovieRewardUtility.ADF_MovieStatus.ERROR:
                // リワード動画の再生に失敗した時に通る。
                Screen.orientation = ScreenOrientation.Portrait;
                SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM( "S10_bgm_1" );

                switch ( movieType )
                {
                    case 0:
                        movieItemIndex = -1;
                        break;

                    case 1:
                        movieType = 0;
                        break;

                    case 2:
                        movieType = 0;
                        break;
                }

                RewardGold = 0;
                RewardExperience = 0;

                if ( -1 < movieItemIndex )
                {
                    GetMovieItem().SetActive( false );
                }
                MovieBonusButton.SetActive( false );
                MovieRewardPanel.SetActive( false );

                movie = GameObject.Find( "AdfurikunMovieRewardUtility" ).GetComponent<AdfurikunMovieRewardUtility>();
                if ( movie != null )
                {
                    movie.reloadMovieReward();
                }
                break;

            default:
                Screen.orientation = ScreenOrientation.Portrait;
                break;
        }
    }

    //-------------------------
    // 動画アイテム
    //-------------------------
    private GameObject GetMovieItem()
    {
        // Finds the video item by its ItemType Movie and skips the Player child. Returns null when
        // none exists.
        for ( int i = 0; i < HarvestFrame.childCount; i++ )
        {
            var item = HarvestFrame.GetChild( i );
            if ( !"Player".Equals( item.name ) )
            {
                if ( item.gameObject.GetComponent<HarvestItem>().ItemType == (int)HarvestItemEntity.HarvestItemType.Movie )
                {
                    return item.gameObject;
                }
            }
        }
        return null;
    }

    //-------------------------
    // 大盤振る舞い開始
    //-------------------------
    private void SetImageScale( float value )
    {
        // Called on each tween step with a value from 0 to 1.
        BonusStart.transform.localScale = new Vector3( value, value, 1f );
    }
    /// <summary>
    /// Waits 2 s after the scale-in, then starts the 15 s bonus timer.
    /// </summary>
    private IEnumerator OnComplete_BonusStart()
    {
		yield return new WaitForSeconds( 2f );

		movieBonus = true;
        bonusStartTime = DateTime.Now;
        // Iterates over a copy because popupHarvestItem may append to the slot list. It spawns one
        // item for each empty slot in that copy.
        foreach ( var itemId in SingletonMonoBehaviour<GameData>.Instance.HarvestItemList.ToArray() )
        {
            if ( itemId.Equals( 0 ) )
            {
                // 空の場所があったら出現させる
                popupHarvestItem( getNewHarvestItem(), -1 );
            }
        }
        SingletonMonoBehaviour<GameData>.Instance.Save();

        BonusStart.transform.localScale = new Vector3( 0f, 0f, 1f );
        BonusStart.SetActive( false );
	}

    //-------------------------
    // 大盤振る舞い終了
    //-------------------------
    private void SetImageAlpha( float value )
	{
        // The tween drives alpha from 1 to 0; the other color channels are kept.
        var color = BonusFinish.GetComponent<Image>().color;
        color.a = value;
        BonusFinish.GetComponent<Image>().color = color;
	}
    private void OnComplete_BonusFinish()
	{
        BonusFinish.SetActive( false );
	}

    //-------------------------
    // プレイヤー移動完了コールバック
    //-------------------------
    private void OnComplete_PlayerMoved()
	{
		// Removes the reached item. If two or more remain, it drops all but the newest, so a burst
		// of taps leaves only one more walk. Example: 4 queued leave 1.
		Destroy( GetItemList[ 0 ] );
		GetItemList.RemoveAt( 0 );
        if ( 1 < GetItemList.Count )
        {
            while ( 1 < GetItemList.Count )
            {
                Destroy( GetItemList[ 0 ] );
                GetItemList.RemoveAt( 0 );
            }
        }

        moving = false;
	}

    //-------------------------
    // 素材出現テーブル
    //-------------------------
    private HarvestItemEntity getNewHarvestItem()
    {
        // Random.value lies in 0..1, and the first running total above it picks the type.
        var rand = UnityEngine.Random.value;
        for ( int i = 0; i < popupRates.Length; i++ )
        {
            if ( rand < popupRates[ i ] )
            {
                // 同種の素材の最小間隔判定
                if ( SingletonMonoBehaviour<GameData>.Instance.ItemPopupTimeList[ i ] != null )
                {
                    var span = DateTime.Now - SingletonMonoBehaviour<GameData>.Instance.ItemPopupTimeList[ i ].Value;
                    if ( popupIntervals[ i ] != null && span.TotalMinutes < popupIntervals[ i ].Value )
                    {
                        // This type spawned fewer than its interval minutes ago, so the whole draw
                        // is repeated.
                        return getNewHarvestItem();
                    }
                }

                var item = SingletonMonoBehaviour<DbData>.Instance.HarvestItemList[ i ];
                if ( item.ItemType.Equals( (int)HarvestItemEntity.HarvestItemType.Movie ) )
                {
                    // 動画アイテムは一つだけ
                    if ( -1 < movieItemIndex || !movieRewardStatus.Equals( AdfurikunMovieRewardUtility.ADF_MovieStatus.PREPARED ) )
                    {
                        // 出現数が一つ以上で空いていないか準備動画がなければランダム
                        return getNewHarvestItem();
                    }
                    // Claims the single video slot now; popupHarvestItem overwrites this 0 with
                    // the real slot index.
                    movieItemIndex = 0;
                }
                SingletonMonoBehaviour<GameData>.Instance.ItemPopupTimeList[ i ] = DateTime.Now;
                return item;
            }
        }
        // No running total was above the draw (for example a draw equal to the last total), so it
        // draws again.
        return getNewHarvestItem();
    }

    //-------------------------
    // 生活素材出現
    //-------------------------
    private void popupHarvestItem( HarvestItemEntity item, int index )
    {
        // A negative index spawns a new item in a fresh slot at a random position; a non-negative
        // index restores a saved slot.
        var itemObj = Instantiate( HarvestItemObj );
        itemObj.transform.SetParent( HarvestFrame );
        itemObj.GetComponent<Image>().sprite = SingletonMonoBehaviour<SpriteList>.Instance.GetHarvestItem( item.SpriteName );

        if ( index < 0 )
        {
            index = getItemIndex();

            var pos = new Vector2();
            // Picks a random point centered in the frame: with width 600 and a draw of 0.25, x is
            // 150 − 300 = −150, so x ranges over ±width/2.
            pos.x = HarvestFrame.gameObject.GetComponent<RectTransform>().rect.width * UnityEngine.Random.value - HarvestFrame.gameObject.GetComponent<RectTransform>().rect.width / 2f;
            pos.y = HarvestFrame.gameObject.GetComponent<RectTransform>().rect.height * UnityEngine.Random.value - HarvestFrame.gameObject.GetComponent<RectTransform>().rect.height / 2f;

            // The slot either extends both parallel lists or overwrites the entry at index,
            // keeping ids and positions aligned.
            if ( SingletonMonoBehaviour<GameData>.Instance.HarvestItemList.Count - 1 < index )
            {
                SingletonMonoBehaviour<GameData>.Instance.HarvestItemList.Add( item.HarvestItemId );
                SingletonMonoBehaviour<GameData>.Instance.HarvestItemPosList.Add( new Vector2( pos.x, pos.y ) );
            }
            else
            {
                SingletonMonoBehaviour<GameData>.Instance.HarvestItemList[ index ] = item.HarvestItemId;
                SingletonMonoBehaviour<GameData>.Instance.HarvestItemPosList[ index ] = new Vector2( pos.x, pos.y );
            }

            lastPopupTime = DateTime.Now;
        }

        if ( item.ItemType.Equals( (int)HarvestItemEntity.HarvestItemType.Movie ) )
        {
            movieItemIndex = index;
        }

        itemObj.name = "Item" + index.ToString();
        // The position always comes from the saved list, so restored items and new items use the
        // same source.
        itemObj.GetComponent<RectTransform>().anchoredPosition = SingletonMonoBehaviour<GameData>.Instance.HarvestItemPosList[ index ];
        itemObj.GetComponent<RectTransform>().sizeDelta = new Vector2( item.Width, item.Height );
        itemObj.transform.localScale = new Vector3( 1f, 1f, 1f );

        var harvest = itemObj.GetComponent<HarvestItem>();
        harvest.HarvestItemId = item.HarvestItemId;
        harvest.ItemType = item.ItemType;
        harvest.ItemGetSE = item.SeName;
        // Rewards scale with the level base and are truncated: a base of 10 with rate 0.35 gives 3
        // gold.
        harvest.Gold = (int)(levelConfig.HarvestGold * item.GoldRate);
        harvest.Experience = (int)(levelConfig.HarvestExp * item.ExpRate);
        harvest.Index = index;
        harvest.ParentObj = gameObject;
    }

    //-------------------------
    // 生活素材出現インデックス獲得
    //-------------------------
    private int getItemIndex()
    {
        // 最大数以下ならばリストの最後に登録
        if ( SingletonMonoBehaviour<GameData>.Instance.HarvestItemList.Count < maxPopupCount )
        {
            // Until 20 slots exist, a new slot is appended at the end.
            return SingletonMonoBehaviour<GameData>.Instance.HarvestItemList.Count;
        }

        // 素材一覧から空きを見つける
        for ( int i = 0; i < maxPopupCount; i++ )
        {
            // Reuses the first empty slot (id 0).
            if ( SingletonMonoBehaviour<GameData>.Instance.HarvestItemList[ i ] == 0 )
            {
                return i;
            }
        }

        // 一つ手前の採取素材に上書き
        return 0;
    }

    //-------------------------
    // UI
    //-------------------------
    public void OnClick_PlayMovieButton()
	{
		// Both panels are hidden even when no video is ready.
		MovieBonusButton.SetActive( false );
		MovieRewardPanel.SetActive( false );

		var movie = GameObject.Find( "AdfurikunMovieRewardUtility" ).GetComponent<AdfurikunMovieRewardUtility>();
		if ( movie != null && movie.isPreparedMovieReward() )
		{
			movieType = 1;
			// Sets the gold that MovieRewardCallback pays on SUCCESS with movieType 1.
			RewardGold = SingletonMonoBehaviour<DbData>.Instance.MonsterList[ SingletonMonoBehaviour<GameData>.Instance.NowStage ].RewardGold;
			SingletonMonoBehaviour<SoundManager>.Instance.StopBGM();
			movie.playMovieReward();
		}
	}
	public void OnClick_MovieBonusButton()
	{
		MovieBonusButton.SetActive( false );
		MovieRewardPanel.SetActive( false );

		// 大盤振る舞い開始
		SingletonMonoBehaviour<GameData>.Instance.MovieBonusStartTime = DateTime.Now;

		var movie = GameObject.Find( "AdfurikunMovieRewardUtility" ).GetComponent<AdfurikunMovieRewardUtility>();
		if ( movie != null && movie.isPreparedMovieReward() )
		{
			movieType = 2;
			SingletonMonoBehaviour<SoundManager>.Instance.StopBGM();
			movie.playMovieReward();
		}
	}
	public void OnClick_MovieRewardCloseButton()
	{
		MovieRewardPanel.SetActive( false );
	}

	public void OnClick_RestButton()
    {
        // アプリ一覧に飛ばす
        Application.OpenURL("http://apps.example");
    }
}
