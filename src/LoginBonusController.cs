/*
 * Grants 100 gold once per calendar day, tracked by a saved list of flags per month. A click after
 * 2 s closes the panel and asks for an interstitial ad.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoginBonusController : MonoBehaviour
{
    //-------------------------
    // 定数
    //-------------------------
    public const string KeyLoginBonus = "LoginBonus";
    private const int loginBonus = 100;

    //-------------------------
    // 変数
    //-------------------------
    public GameObject LoginBonusPanel;
    public Text BonusMessage;

    public string LoginBonusSE;

    private DateTime loadTime;

    //-------------------------
    // メソッド
    //-------------------------
    void Start ()
    {
        loadTime = DateTime.Now;
        // The key adds the year and month, and the flag for day d sits at index d − 1.
        List<bool> datas = GameDataUtil.LoadBoolList( KeyLoginBonus + loadTime.ToString( "yyyyMM" ) );
        if ( !datas[ loadTime.Day - 1 ] )
        {
            // ボーナス
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE( LoginBonusSE );
            SingletonMonoBehaviour<GameData>.Instance.Gold += loginBonus;
            BonusMessage.text = loginBonus.ToString() + "ゴールド";
            datas[ loadTime.Day - 1 ] = true;
            GameDataUtil.SaveBoolList( KeyLoginBonus + loadTime.ToString( "yyyyMM" ), datas );
            PlayerPrefs.Save();
        }
        else
        {
            // ボーナスなし
            LoginBonusPanel.SetActive( false );
        }
    }

    void Update()
    {
        var span = DateTime.Now - loadTime;

        // Any click after the first 2 s hides the panel; every such later click also asks the ad
        // utility for an interstitial.
        if ( 2 < span.TotalSeconds && Input.GetMouseButtonDown( 0 ) )
        {
            LoginBonusPanel.SetActive( false );
            var admob = GameObject.Find( "AdMobUtility" );
            if ( admob != null )
            {
                var utility = admob.GetComponent<AdMobUtility>();
                if ( utility != null )
                {
                    utility.ShowInters( ConstValue.IntersIdxAlways );
                }
            }
        }
    }
}
