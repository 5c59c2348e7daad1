/*
 * Shows a share panel on a timer and pays a gold bonus when the player posts. The panel is hidden
 * by moving it off-screen rather than deactivating it. While it is hidden, Update uses two
 * timestamps in GameData to decide when to show it again. The first frame after show is set resets
 * the text and buttons, and a post then swaps the message to the bonus amount. From then on, the
 * next tap closes the panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// SNSパネル表示制御
/// </summary>
public class SnsController : MonoBehaviour
{
    public GameObject SnsPanel;
    public Text Message;
    public List<GameObject> ButtonList;

    /// <summary>
    /// パネル非表示地点
    /// </summary>
    private Vector2 hiddenPosition = new Vector2(10000, 10000);

    /// <summary>
    /// パネル表示
    /// </summary>
    private bool show;

    /// <summary>
    /// SNS登録後の制御
    /// 登録後に表示するラベルをタッチしたらパネルを閉じる為の制御
    /// </summary>
    private bool shareAfter;

    //------------------------------------------------------
    void Start()
    {
        Hidden();
    }

    //------------------------------------------------------
    void Update()
    {
        if (show)
        {
            // A non-zero x marks the first displayed frame. After the panel moves to the origin, x
            // is 0 and later frames only watch for the close tap.
            if (SnsPanel.GetComponent<RectTransform>().anchoredPosition.x != 0)
            {
                Message.text = "シェアしてGOLDゲットのチャンス！";
                foreach (GameObject obj in ButtonList)
                {
                    obj.SetActive(true);
                }

                SnsPanel.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                shareAfter = false;
            }
            else
            {
                // SNSポスト後のメッセージ表示中なら、画面タッチでパネルを閉じる
                if (shareAfter && Input.GetMouseButtonDown(0))
                {
                    // shareAfter is set only by postSns, so before a post the panel can close only
                    // through the cancel button.
                    Hidden();
                }
            }
        }
        else
        {
            // 表示時刻が記録されているか
            if (SingletonMonoBehaviour<GameData>.Instance.SnsPanelShowTime != null)
            {
                // 前回表示して5分経過しているか
                TimeSpan span = DateTime.Now - SingletonMonoBehaviour<GameData>.Instance.SnsPanelShowTime.Value;
                // For example, if the panel was last stamped at 10:00, nothing happens at 10:04,
                // and the timer checks proceed from 10:05 onward.
                if (5 <= span.TotalMinutes)
                {
                    // 登録時刻が記録されていれば
                    if (SingletonMonoBehaviour<GameData>.Instance.SnsRegistTime != null)
                    {
                        // 登録して6時間経過しているか
                        span = DateTime.Now - (DateTime)SingletonMonoBehaviour<GameData>.Instance.SnsRegistTime;

                        // SnsPostingSpan is compared against TotalMinutes, so its value is a
                        // number of minutes since the last post.
                        if (ConstValue.SnsPostingSpan <= span.TotalMinutes)
                        {
                            // Re-stamping the show time restarts the 5-minute wait that applies
                            // after this panel is closed.
                            SingletonMonoBehaviour<GameData>.Instance.SnsPanelShowTime = DateTime.Now;

                            show = true;
                        }
                    }
                    else
                    {
                        SingletonMonoBehaviour<GameData>.Instance.SnsPanelShowTime = DateTime.Now;

                        show = true;
                    }
                }
            }
            else
            {
                // On the first run the show time is only recorded, so the panel first appears at
                // least 5 minutes later.
                SingletonMonoBehaviour<GameData>.Instance.SnsPanelShowTime = DateTime.Now;
            }
        }
    }

    //------------------------------------------------------
    public void OnClick_LineButton()
    {
        postSns(SnsUtil.SnsType.Line);
    }

    //------------------------------------------------------
    public void OnClick_TwitterButton()
    {
        postSns(SnsUtil.SnsType.Twitter);
    }

    //------------------------------------------------------
    public void OnClick_FacebookButton()
    {
        postSns(SnsUtil.SnsType.Facebook);
    }

    //------------------------------------------------------
    private void postSns(SnsUtil.SnsType snsType)
    {
        // The current stage selects both the share image and the monster whose bonus is paid.
        int index = SingletonMonoBehaviour<GameData>.Instance.NowStage;

        // For example, stage 3 gives the resource path "Sprites/Share/share_3". This path uses the
        // stage before it is clamped below.
        string imagePath = "Sprites/Share/share_" + index;

        SnsUtil.PostMessage(snsType
                            , "☆☆「禁断の錬金術師」☆☆\n古（いにしえ）の錬金術が復活！選ばれし者を救え\n"
                            , "http://apps.example/alchemist/"
                            , imagePath
                            , SnsUtil.ImageType.PNG);

        // 登録時間を覚える
        SingletonMonoBehaviour<GameData>.Instance.SnsRegistTime = DateTime.Now;

        // エラー対策
        index = index < SingletonMonoBehaviour<DbData>.Instance.MonsterList.Count ? index : SingletonMonoBehaviour<DbData>.Instance.MonsterList.Count - 1;

        // ボーナス付与
        MonsterEntity mons = SingletonMonoBehaviour<DbData>.Instance.MonsterList[index];
        // The index was clamped to the last monster, so with 10 monsters and stage 10 the bonus
        // comes from index 9.
        SingletonMonoBehaviour<GameData>.Instance.Gold += mons.ShareBonus;
        // This save stores both the added gold and the new SnsRegistTime, which delays the next
        // appearance by SnsPostingSpan.
        SingletonMonoBehaviour<GameData>.Instance.Save();

        // メッセージ切り替え
        Message.text = mons.ShareBonus + "ゴールドGET！";

        foreach (GameObject obj in ButtonList)
        {
            obj.SetActive(false);
        }

        // アイテム画面ならボタン描画更新
        if ("S15_ItemShop".Equals(Application.loadedLevelName))
        {
            // Gold changed, so the item shop buttons are redrawn. This runs only when the loaded
            // scene is "S15_ItemShop".
            FindObjectOfType<ItemShopController>().ButtonRedraw();
        }

        // This lets Update close the panel on the next mouse-down or touch.
        shareAfter = true;
    }

    //------------------------------------------------------
    public void OnClick_CancelButton()
    {
        Hidden();
    }

    //------------------------------------------------------
    public void Hidden()
    {
        show = false;
        // Clearing show sends Update back to the timer branch. The cancel button and the
        // tap-to-close both end here.
        SnsPanel.GetComponent<RectTransform>().anchoredPosition = hiddenPosition;
    }
}
