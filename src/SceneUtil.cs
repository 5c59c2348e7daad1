/*
 * Static helpers that switch scenes and keep the BGM in step, recording the scene and BGM they
 * leave in PreviousScene and PreviousBgm. The plain overload only records and loads. The BGM
 * overload plays or stops a track first. The fade overloads cancel any running FadeFilter fade and
 * start BGM fades on SoundManager. They load the scene from the callback that fires once the
 * screen is fully covered, after which FadeFilter fades back in. SceneBack reloads the recorded
 * scene, optionally with its recorded BGM.
 */
using UnityEngine;

public class SceneUtil
{
    /// <summary>
    /// Set from the loaded scene name on each switch. It is null until the first switch.
    /// </summary>
    public static string PreviousScene = null;

    /// <summary>
    /// The BGM that was current before the latest switch, as read from SoundManager when the switch
    /// was made.
    /// </summary>
    public static string PreviousBgm = null;

    /// <summary>
    /// シーン切替
    /// </summary>
    public static void SceneChange(string nextScene)
    {
        PreviousBgm = SingletonMonoBehaviour<SoundManager>.Instance.CurrentBgm;
        PreviousScene = Application.loadedLevelName;
        Application.LoadLevel(nextScene);
    }

    /// <summary>
    /// シーン切替
    /// </summary>
    public static void SceneChange(string nextScene, string bgmName, bool bgmRestart = true)
    {
        PreviousBgm = SingletonMonoBehaviour<SoundManager>.Instance.CurrentBgm;
        // A null or empty name stops any playing BGM. Otherwise the track is played unless it is
        // already current and bgmRestart is false.
        if (string.IsNullOrEmpty(bgmName))
        {
            if(SingletonMonoBehaviour<SoundManager>.Instance.IsPlay)
            {
                SingletonMonoBehaviour<SoundManager>.Instance.StopBGM();
            }
        }
        else
        {
            // Example: with bgm_main current, asking for bgm_main with bgmRestart false makes no
            // call, while bgmRestart true restarts it through PlayBGM.
            if (!bgmName.Equals(SingletonMonoBehaviour<SoundManager>.Instance.CurrentBgm) || bgmRestart)
            {
                SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(bgmName);
            }
        }
                
        PreviousScene = Application.loadedLevelName;
        Application.LoadLevel(nextScene);
    }

    /// <summary>
    /// シーン切替
    /// </summary>
    public static void SceneChange(string nextScene, float fadeInterval, Color fadeOutColor)
    {
        // フェードを取り除く
        SingletonMonoBehaviour<FadeFilter>.Instance.Cancel();

        // シーンを切り替える
        SingletonMonoBehaviour<FadeFilter>.Instance.FadeOutFadeIn
        (
            fadeOutColor,
            fadeInterval / 2,
            fadeInterval / 2,
            1f,
            () => SceneChange(nextScene)
        );
    }

    /// <summary>
    /// シーン切替
    /// </summary>
    public static void SceneChange(string nextScene, string bgmName, float fadeInterval, Color fadeOutColor, bool bgmRestart = true)
    {
        // Half of fadeInterval goes to the fade-out and half to the fade-in, for both the screen
        // and a playing BGM. For example, 2 seconds gives 1 second each.
        float interval = fadeInterval / 2;
        // 切替を頼んだときの BGM を、読み込み後の PreviousBgm にする
        string previousBgm = SingletonMonoBehaviour<SoundManager>.Instance.CurrentBgm;

        if (SingletonMonoBehaviour<SoundManager>.Instance.IsPlay)
        {   
            // With bgmRestart false, only a track that is already current is left alone.
            if (bgmRestart || !bgmName.Equals(SingletonMonoBehaviour<SoundManager>.Instance.CurrentBgm))
            {
                SingletonMonoBehaviour<SoundManager>.Instance.FadeOutBGM(interval);
                SingletonMonoBehaviour<SoundManager>.Instance.FadeInBGM(bgmName, interval);
            }
        }
        else
        {
            if (bgmRestart || !bgmName.Equals(SingletonMonoBehaviour<SoundManager>.Instance.CurrentBgm))
            {
                // With nothing playing, the new track fades in over the whole interval instead of
                // half of it.
                SingletonMonoBehaviour<SoundManager>.Instance.FadeInBGM(bgmName, fadeInterval);
            }
        }

        // フェードを取り除く
        SingletonMonoBehaviour<FadeFilter>.Instance.Cancel();

        // シーンを切り替える
        SingletonMonoBehaviour<FadeFilter>.Instance.FadeOutFadeIn
        (
            fadeOutColor,
            interval,
            interval,
            1f,
            () => { SceneChange(nextScene); PreviousBgm = previousBgm; }
        );

    }

    /// <summary>
    /// シーン切替
    /// </summary>
    public static void SceneChange(string nextScene, string bgmName, float fadeOutInterval, float fadeInInterval, Color fadeOutColor)
    {
        // 切替を頼んだときの BGM を、読み込み後の PreviousBgm にする
        string previousBgm = SingletonMonoBehaviour<SoundManager>.Instance.CurrentBgm;
        // Unlike the other BGM fade overload, this one has no bgmRestart check. The named track is
        // always faded in, even when it is already current.
        if (SingletonMonoBehaviour<SoundManager>.Instance.IsPlay)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.FadeOutBGM(fadeOutInterval);
        }

        SingletonMonoBehaviour<SoundManager>.Instance.FadeInBGM(bgmName, fadeInInterval);
        
        // フェードを取り除く
        SingletonMonoBehaviour<FadeFilter>.Instance.Cancel();

        // シーンを切り替える
        SingletonMonoBehaviour<FadeFilter>.Instance.FadeOutFadeIn
        (
            fadeOutColor,
            fadeOutInterval,
            fadeInInterval,
            1f,
            () => { SceneChange(nextScene); PreviousBgm = previousBgm; }
        );
    }

    /// <summary>
    /// 前のシーンへ戻る
    /// </summary>
    public static void SceneBack()
    {
        // Loads PreviousScene without changing the BGM.
        SceneChange(PreviousScene);
    }

    /// <summary>
    /// 前のシーンへ戻る
    /// </summary>
    public static void SceneBack(bool bgmRestart)
    {
        // Restores the scene and the BGM recorded by the last switch. If PreviousBgm is null or
        // empty, the string overload stops playback.
        SceneChange(PreviousScene, PreviousBgm, bgmRestart);
    }
}
