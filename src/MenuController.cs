/*
 * Handles the header menu buttons, each of which switches to its own scene unless that scene is
 * already loaded. Every button follows the same order: force portrait orientation, save GameData,
 * then ask beginEnding whether the ending should play instead. When beginEnding returns true, the
 * button loads the game-clear scene with a black fade rather than its own scene. beginEnding
 * writes a new EndingStatus and saves it, so it returns true at most once for a given save.
 */
using UnityEngine;

/// <summary>
/// ヘッダーメニュー表示コンポーネント
/// </summary>
public class MenuController : MonoBehaviour
{
    /// <summary>
    /// 画面遷移のフェード間隔
    /// </summary>
    private const float fadeInterval = 3;

    // 広告表示制御
    AdMobUtility admob;

    //------------------------------------------------------
    // Use this for initialization
    void Start()
    {
        // The scene must contain an object named "AdMobUtility", because GameObject.Find returns
        // null otherwise and GetComponent then throws a NullReferenceException.
        admob = GameObject.Find("AdMobUtility").GetComponent<AdMobUtility>();
    }

    //------------------------------------------------------
    // ヘッダーのアイテムボタンを押した際の処理
    public void OnClick_ItemButton()
    {
        // Pressing the button for the scene already on screen does nothing at all: there is no
        // save and no ending check.
        if (!Application.loadedLevelName.Equals("S16_SilhouetteShop"))
        {
            Screen.orientation = ScreenOrientation.Portrait;

            // GameData is saved before the ending check, and beginEnding saves again only if it
            // changes EndingStatus.
            SingletonMonoBehaviour<GameData>.Instance.Save();

            // エンディングの有無を確認
            if (beginEnding())
            {
                // Only the game-clear transition uses the longer overload with fadeInterval and a
                // black fade colour.
                SceneUtil.SceneChange("S11_GameClear", "S9_bgm_2", fadeInterval, Color.black, true);
            }
            else
            {
                SceneUtil.SceneChange("S16_SilhouetteShop", "bgm_main", false);
            }
        }
    }

    /// <summary>
    /// Harvest button; it follows the same guard, save and ending-check order as the other
    /// handlers.
    /// </summary>
    public void OnClick_HarvestButton()
    {
        if (!Application.loadedLevelName.Equals("S10_Harvest"))
        {
            Screen.orientation = ScreenOrientation.Portrait;

            SingletonMonoBehaviour<GameData>.Instance.Save();

            // エンディングの有無を確認
            if (beginEnding())
            {
                SceneUtil.SceneChange("S11_GameClear", "S9_bgm_2", fadeInterval, Color.black, true);
            }
            else
            {
                SceneUtil.SceneChange("S10_Harvest", "S10_bgm_1", false);
            }
        }
    }

    //------------------------------------------------------
    // ヘッダーの作業部屋ボタンを押した際の処理
    public void OnClick_AlchemyButton()
    {
        if (!Application.loadedLevelName.Equals("S3_Alchemy"))
        {
            Screen.orientation = ScreenOrientation.Portrait;

            SingletonMonoBehaviour<GameData>.Instance.Save();

            // エンディングの有無を確認
            if (beginEnding())
            {
                SceneUtil.SceneChange("S11_GameClear", "S9_bgm_2", fadeInterval, Color.black, true);
            }
            else
            {
                SceneUtil.SceneChange("S3_Alchemy", "bgm_main", false);
            }
        }
    }

    //------------------------------------------------------
    // ヘッダーの図鑑ボタンを押した際の処理
    public void OnClick_CollectionButton()
    {
        if (!Application.loadedLevelName.Equals("S8_Collection"))
        {
            Screen.orientation = ScreenOrientation.Portrait;

            SingletonMonoBehaviour<GameData>.Instance.Save();

            // エンディングの有無を確認
            if (beginEnding())
            {
                SceneUtil.SceneChange("S11_GameClear", "S9_bgm_2", fadeInterval, Color.black, true);
            }
            else
            {
                SceneUtil.SceneChange("S8_Collection", "bgm_main", false);
            }
        }
    }

    //------------------------------------------------------
    private bool beginEnding()
    {
        // The ending triggers once the stage reaches the monster count and no ending state is set
        // yet. For example, with 10 monsters and NowStage 10, the check 10 <= 10 passes, provided
        // EndingStatus is still NoEnding.
        if (SingletonMonoBehaviour<DbData>.Instance.MonsterList.Count <= SingletonMonoBehaviour<GameData>.Instance.NowStage &&
            SingletonMonoBehaviour<GameData>.Instance.EndingStatus == (int)Common.EndingStatus.NoEnding)
        {
            bool canBossBattle = false;
            // Any single true hint flag allows the boss battle. If every flag is false, or the
            // list is empty, the status becomes SeenEnding instead.
            foreach (bool flag in SingletonMonoBehaviour<GameData>.Instance.HintStatusList)
            {
                if (flag)
                {
                    canBossBattle = true;
                    break;
                }
            }

            if (canBossBattle)
            {
                SingletonMonoBehaviour<GameData>.Instance.EndingStatus = (int)Common.EndingStatus.CanBossBattle;
            }
            else
            {
                SingletonMonoBehaviour<GameData>.Instance.EndingStatus = (int)Common.EndingStatus.SeenEnding;
            }

            // After this save EndingStatus is no longer NoEnding, so later button presses fail the
            // second condition and take the normal scene change.
            SingletonMonoBehaviour<GameData>.Instance.Save();

            return true;
        }
        else
        {
            return false;
        }
    }
}
