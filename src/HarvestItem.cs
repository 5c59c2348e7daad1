/*
 * Controls one collectible item. A tap or click inside it queues it for the player's walk, pays
 * its reward or starts its reward video, clears its save slot, and floats and fades it out. Its
 * fields are filled by HarvestController.popupHarvestItem.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HarvestItem : MonoBehaviour
{
    //-------------------------
    // 変数
    //-------------------------
    public int HarvestItemId;
    public int ItemType;
    public string ItemGetSE;
    public int Gold;
    public int Experience;
    /// <summary>
    /// Save slot in GameData.HarvestItemList that is cleared when the item is collected.
    /// </summary>
    public int Index;
    public GameObject ParentObj;

    /// <summary>
    /// Set on collection, so further touches are ignored while the item animates out.
    /// </summary>
    private bool disabled;
    private AdfurikunMovieRewardUtility movieReward;
    private Image itemImage;

    //-------------------------
    // メソッド
    //-------------------------
    void Start()
    {
        // A video item with no ready video hides itself; the controller shows it again on a
        // PREPARED callback.
        if ( ItemType.Equals( (int)HarvestItemEntity.HarvestItemType.Movie ) )
        {
            // 動画アイテムの場合
            movieReward = GameObject.Find( "AdfurikunMovieRewardUtility" ).GetComponent<AdfurikunMovieRewardUtility>();
            if ( !movieReward.isPreparedMovieReward() )
            {
                gameObject.SetActive( false );
            }
        }
        itemImage = gameObject.GetComponent<Image>();
    }

    void Update()
    {
        if ( !disabled )
        {
            switch ( Application.platform )
            {
                case RuntimePlatform.Android:
                case RuntimePlatform.IPhonePlayer:
                    // for Android or iPhone
                    if ( 0 < Input.touchCount )
                    {
                        var rect = gameObject.GetComponent<RectTransform>();
                        // The loop stops as soon as one touch collects the item, so one object is
                        // never queued twice.
                        for ( int i = 0; i < Input.touchCount && !disabled; i++ )
                        {
                            var touch = Input.GetTouch( i );
                            // The hit box reaches one full rect width and height on each side of
                            // the object's position.
                            if ( gameObject.transform.position.x - rect.rect.width <= touch.position.x )
                            {
                                if ( touch.position.x <= gameObject.transform.position.x + rect.rect.width )
                                {
                                    if ( gameObject.transform.position.y - rect.rect.height <= touch.position.y )
                                    {
                                        if ( touch.position.y <= gameObject.transform.position.y + rect.rect.height )
                                        {
                                            GetItem();
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;

                default:
                    // for PC or other
                    if ( Input.GetMouseButtonDown( 0 ) )
                    {
                        var rect = gameObject.GetComponent<RectTransform>();
                        if ( gameObject.transform.position.x - rect.rect.width <= Input.mousePosition.x )
                        {
                            if ( Input.mousePosition.x <= gameObject.transform.position.x + rect.rect.width )
                            {
                                if ( gameObject.transform.position.y - rect.rect.height <= Input.mousePosition.y )
                                {
                                    if ( Input.mousePosition.y <= gameObject.transform.position.y + rect.rect.height )
                                    {
                                        GetItem();
                                    }
                                }
                            }
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Does nothing for a video item with no ready video. Otherwise it queues this object on the
    /// controller, pays out or hands over the reward, clears and saves the slot, and starts the
    /// exit animation.
    /// </summary>
    private void GetItem()
    {
        // 動画の用意がない動画アイテムは取らずに残す
        if ( ItemType.Equals( (int)HarvestItemEntity.HarvestItemType.Movie ) && ( movieReward == null || !movieReward.isPreparedMovieReward() ) )
        {
            return;
        }
        disabled = true;
        ParentObj.GetComponent<HarvestController>().GetItemList.Add( gameObject );

        // SE
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE( ItemGetSE );

        // データの更新
        switch ( ItemType )
        {
            default: // 通常素材
                SingletonMonoBehaviour<GameData>.Instance.Gold += Gold;
                SingletonMonoBehaviour<GameData>.Instance.Experience += Experience;
                break;

            case (int)HarvestItemEntity.HarvestItemType.Movie: // 動画アイテム
                if ( movieReward != null && movieReward.isPreparedMovieReward() )
                {
                    // The reward is only stored here; the controller pays it when the video
                    // reports SUCCESS.
                    ParentObj.GetComponent<HarvestController>().RewardGold = Gold;
                    ParentObj.GetComponent<HarvestController>().RewardExperience = Experience;
                    SingletonMonoBehaviour<SoundManager>.Instance.StopBGM();
                    movieReward.playMovieReward();
                }
                break;
        }

        // アイテムを獲得したら生活素材を削除
        SingletonMonoBehaviour<GameData>.Instance.HarvestItemList[ Index ] = 0;
        SingletonMonoBehaviour<GameData>.Instance.HarvestItemPosList[ Index ] = new Vector2( 0, 0 );
        SingletonMonoBehaviour<GameData>.Instance.Save();

        // アニメーション
        iTween.MoveTo( gameObject, iTween.Hash(
			"y", gameObject.transform.position.y + 60f, 
			"time", 1f,
			"oncompletetarget", gameObject,
			"oncomplete", "OnComplete_ItemGet"
		) );
		iTween.ValueTo( gameObject, iTween.Hash(
			"from", 1f, "to", 0f, "time", 1f,
			"onupdate", "SetImageAlpha"
		) );
    }

	private void SetImageAlpha( float value )
	{
		var color = itemImage.color;
		color.a = value;
		itemImage.color = color;
	}

	private void OnComplete_ItemGet()
	{
		// 獲得アニメーション終了
		gameObject.SetActive( false );
	}
}
