/*
 * Button handlers for the item menu. Each one loads a shop or selection scene with the main BGM,
 * then asks AdMobUtility for an interstitial under the IntersIdx5Cycle setting. All six handlers
 * take the same two steps and differ only in the target scene.
 */
using UnityEngine;

public class ItemMenuController : MonoBehaviour 
{
    public void OnClick_ItemSelectButton()
    {
        // With bgmRestart false, bgm_main keeps playing without a restart when it is already the
        // current track. Any other track is switched to bgm_main.
        SceneUtil.SceneChange("S12_ItemSelect", "bgm_main", false);

        // 広告
        AdMobUtility admob = GameObject.Find("AdMobUtility").GetComponent<AdMobUtility>();
        // Needs a GameObject named AdMobUtility that carries this component. If none is found,
        // Find returns null and the GetComponent call throws.
        admob.ShowInters(ConstValue.IntersIdx5Cycle);
    }

    public void OnClick_SilhouetteSelectButton()
    {
        SceneUtil.SceneChange("S13_SilhouetteSelect", "bgm_main", false);

        // 広告
        AdMobUtility admob = GameObject.Find("AdMobUtility").GetComponent<AdMobUtility>();
        admob.ShowInters(ConstValue.IntersIdx5Cycle);
    }

    public void OnClick_GoldSelectButton()
    {
        SceneUtil.SceneChange("S14_TicketsView", "bgm_main", false);

        // 広告
        AdMobUtility admob = GameObject.Find("AdMobUtility").GetComponent<AdMobUtility>();
        admob.ShowInters(ConstValue.IntersIdx5Cycle);
    }

    public void OnClick_ItemShopButton()
    {
        SceneUtil.SceneChange("S15_ItemShop", "bgm_main", false);

        // 広告
        AdMobUtility admob = GameObject.Find("AdMobUtility").GetComponent<AdMobUtility>();
        admob.ShowInters(ConstValue.IntersIdx5Cycle);
    }

    public void OnClick_SilhouetteShopButton()
    {
        SceneUtil.SceneChange("S16_SilhouetteShop", "bgm_main", false);

        // 広告
        AdMobUtility admob = GameObject.Find("AdMobUtility").GetComponent<AdMobUtility>();
        admob.ShowInters(ConstValue.IntersIdx5Cycle);
    }

    public void OnClick_GoldShopButton()
    {
        SceneUtil.SceneChange("S17_TicketsShop", "bgm_main", false);

        // 広告
        AdMobUtility admob = GameObject.Find("AdMobUtility").GetComponent<AdMobUtility>();
        admob.ShowInters(ConstValue.IntersIdx5Cycle);
    }
}
