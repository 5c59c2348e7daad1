/*
 * When its button is clicked, plays the sound effect named in SoundEffect through the shared
 * SoundManager.
 */
using UnityEngine;

public class ClickSound : MonoBehaviour 
{
    public string SoundEffect;

    /// <summary>
    /// ボタンクリック処理
    /// </summary>
    public void OnClick()
    {
        // SEを再生する
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(this.SoundEffect);
    }
}
