/// <summary>
/// Holds shared compile-time constants: scene names, each scene's music clip name, ad slot indices,
/// social-posting timing and text, and ending type codes. Because each member is const, its value
/// is copied into the code that uses it at compile time, so a change here takes effect only once
/// every user is rebuilt.
/// </summary>
public class ConstValue {
    #region シーン名
    // Sは、Sceneの意味
    public const string LogoSceneName = "S0_Logo";
    public const string TitleSceneName = "S1_Title";
    public const string TutorialSceneName = "S2_Tutorial";
    public const string AlchemySceneName = "S3_Alchemy";
    public const string AlchemyPracticeSceneName = "S4_AlchemyPractice";
    public const string MonsterDetailSceneName = "S5_MonsterDetail";
    public const string AlchemyFailSceneName = "S6_AlchemyFail";
    public const string BattleSceneName = "S7_Battle";
    public const string CollectionSceneName = "S8_Collection";
    public const string StorySceneName = "S9_Story";
    public const string HarvestSceneName = "S10_Harvest";
    public const string GameClearSceneName = "S11_GameClear";
    public const string ItemSelectSceneName = "S12_ItemSelect";
    public const string SilhouetteSelectSceneName = "S13_SilhouetteSelect";
    public const string TicketsViewSceneName = "S14_TicketsView";
    public const string ItemShopSceneName = "S15_ItemShop";
    public const string SilhouetteShopSceneName = "S16_SilhouetteShop";
    public const string TicketsShopSceneName = "S17_TicketsShop";
    public const string GameEndSceneName = "S18_GameEnd";

    /// <summary>
    /// This scene has its own S98 number, apart from the S0 to S18 sequence, and has no music
    /// constant below.
    /// </summary>
    public const string DbDataEditSceneName = "S98_DbDataEdit";
    #endregion


    #region BGM名

    // Sは、Sceneの意味
    public const string TitleSceneBGM = "S1_bgm_1";
    public const string TutorialSceneBGM = "";
    public const string AlchemySceneBGM = "bgm_main";
    public const string AlchemyPracticeSceneBGM = "S4_bgm_1";
    public const string MonsterDetailSceneBGM = "bgm_main";
    public const string AlchemyFailSceneBGM = "";
    public const string BattleSceneBGM = "S7_bgm_1";
    public const string CollectionSceneBGM = "bgm_main";
    public const string StorySceneBGM = "S9_bgm_1";
    public const string HarvestSceneBGM = "S10_bgm_1";
    public const string GameClearSceneBGM = "S9_bgm_2";
    public const string ItemSelectSceneBGM = "bgm_main";
    public const string SilhouetteSelectSceneBGM = "bgm_main";
    public const string TicketsViewSceneBGM = "bgm_main";
    public const string ItemShopSceneBGM = "bgm_main";
    public const string SilhouetteShopSceneBGM = "bgm_main";
    public const string TicketsShopSceneBGM = "bgm_main";
    public const string GameEndSceneBGM = "S9_bgm_2";

    /// <summary>
    /// These repeat the literals of StorySceneName and StorySceneBGM rather than referring to them,
    /// so renaming the story scene or its clip means editing both places.
    /// </summary>
    public const string FirstPlaySceneName = "S9_Story";
    public const string FirstPlaySceneBGM = "S9_bgm_1";
    /// <summary>
    /// These likewise copy HarvestSceneName and HarvestSceneBGM, so keep the four values in step.
    /// </summary>
    public const string UsualSceneName = "S10_Harvest";
    public const string UsualSceneBGM = "S10_bgm_1";
    /// <summary>
    /// Uses the same clip name as GameClearSceneBGM and GameEndSceneBGM.
    /// </summary>
    public const string EndingBGM = "S9_bgm_2";

    #endregion


    #region 広告関連
    // KiiWrapper.Ads定義と合わせること
    // バナー
    public const int BannerIdxTop = 0;
    public const int BannerIdxBottom = 1;

    // インタースティシャル
    public const int IntersIdxAlways = 0;
    /// <summary>
    /// The interstitial indices continue the 0-based sequence, and their values are what the ads
    /// definitions must agree with.
    /// </summary>
    public const int IntersIdx5Cycle = 1;
    public const int IntersIdx10Cycle = 2;
    #endregion

    #region SNS関連
    /// <summary>
    /// Going by the trailing notes, this span counts days while SnsPostingSpan counts minutes, so
    /// 360 there is a quarter of a day.
    /// </summary>
    public const int SnsPopupSpan = 5;    // 5日
    public const int SnsPostingSpan = 360;    // 1日＝1440分
    public const string SnsPostMessage = "☆☆「禁断の錬金術師」☆☆\n古（いにしえ）の錬金術が復活！選ばれし者を救え\n";
    public const string SnsPostUrl = "http://apps.studio.example/alchemist/";
    #endregion

    #region エンディングタイプ
    /// <summary>
    /// Ending types are numbered from 1, unlike the 0-based ad indices above.
    /// </summary>
    public const int EndingType1 = 1;
    public const int EndingType2 = 2;
    #endregion
}
