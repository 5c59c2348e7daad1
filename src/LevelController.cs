/*
 * Watches experience each frame and runs the level-up popup. While lvup is false, Update compares
 * GameData.Experience with the current level's NextExp from DbData. When Experience reaches it,
 * Update sets the popup text, raises and saves the level, and starts two timed coroutines. After
 * one second, showLevelUp pauses the BGM, plays a sound and moves the panel on screen. After five
 * seconds, allowClose sets lvup and resumes the BGM. From then on a touch or click hides the panel
 * and clears lvup, so checking resumes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LevelController : MonoBehaviour 
{
    private Vector2 hiddenPosition = new Vector2(10000, 10000);
    public GameObject LvUpPanel;
    public Text LvUpComment;
    public bool LvUpShow;
    private bool lvup;
    private string currentBgm;

    // Use this for initialization
    void Start () 
    {
        // LevelUp画面
        this.LvUpPanel.GetComponent<RectTransform>().anchoredPosition = hiddenPosition;

        this.lvup = false;
    }

    // Update is called once per frame
    void Update () 
    {
        if (!this.lvup)
        {
            // Row Level - 1 holds the current level, so Level 3 reads row 2. A null NextExp means
            // there is no threshold, so nothing happens.
            if (null != SingletonMonoBehaviour<DbData>.Instance.LevelConfigList[SingletonMonoBehaviour<GameData>.Instance.Level - 1].NextExp)
            {
                // 次レベルに必要な経験値
                int nextExp = SingletonMonoBehaviour<DbData>.Instance.LevelConfigList[SingletonMonoBehaviour<GameData>.Instance.Level - 1].NextExp.Value;

                // Example: NextExp 100 and Experience 120 at Level 3. The text comes from row 3
                // and Level becomes 4.
                if (nextExp <= SingletonMonoBehaviour<GameData>.Instance.Experience)
                {
                    // 吹き出しの文面
                    this.LvUpComment.text = SingletonMonoBehaviour<DbData>.Instance.LevelConfigList[SingletonMonoBehaviour<GameData>.Instance.Level].LevelupComment;

                    // レベルアップ
                    SingletonMonoBehaviour<GameData>.Instance.Level++;
                    SingletonMonoBehaviour<GameData>.Instance.Save();

                    // This branch keeps running until allowClose sets lvup five seconds later. So
                    // if experience also covers the new level's NextExp, another level-up starts
                    // in a later frame.
                    StartCoroutine("showLevelUp");
                    StartCoroutine("allowClose");
                }
            }
        }
        else
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                case RuntimePlatform.IPhonePlayer:
                    
                    // Any touch that begins in this frame closes the panel. Setting lvup false
                    // returns Update to the experience check.
                    for (int i = 0; i < Input.touchCount; i++)
                    {
                        Touch t = Input.GetTouch(i);
                        if (t.phase == TouchPhase.Began)
                        {
                            this.LvUpPanel.GetComponent<RectTransform>().anchoredPosition = hiddenPosition;
                            this.lvup = false;
                        }
                    }
                    break;

                default:

                    // On other platforms, a left mouse press does the same as a touch.
                    if (Input.GetMouseButtonDown(0))
                    {
                        this.LvUpPanel.GetComponent<RectTransform>().anchoredPosition = hiddenPosition;
                        this.lvup = false;
                    }
                    break;
            }
        }
    }

    // レベルアップウィンドウ表示
    IEnumerator showLevelUp()
    {
        yield return new WaitForSeconds(1);

        // The playing track is remembered before it is stopped, so allowClose can resume it by
        // name.
        currentBgm = SingletonMonoBehaviour<SoundManager>.Instance.CurrentBgm;
        SingletonMonoBehaviour<SoundManager>.Instance.StopBGM();

        // SE再生
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("se_levelup");

        this.LvUpPanel.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
    }

    // ウィンドウを閉じれるようにする
    IEnumerator allowClose()
    {
        // Taps are ignored until this point, four seconds after the panel appears.
        yield return new WaitForSeconds(5);

        this.lvup = true;
        this.LvUpShow = true;

        SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(currentBgm);
    }
}
