using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Draws a full-screen color overlay in OnGUI. On fade-out, alpha runs from 0 to border, and on
/// fade-in it runs back to 0.
/// </summary>
public class FadeFilter : SingletonMonoBehaviour<FadeFilter>
{
    #region 定数　列挙代

    /// <summary>
    /// フェードの状態を表す定数
    /// </summary>
    enum State
    {
        Non,
        In,
        Out,
    }

    #endregion

    #region プロパティ

    /// <summary>
    /// 待機中の判定
    /// </summary>
    public bool IsIdle
    {
        get
        {
            // Also false after a FadeOut until a FadeIn or Cancel, and between the two halves of
            // FadeOutFadeIn, because those fade-outs pass statusChangeable false.
            return currentState == State.Non;
        }
    }

    #endregion

    #region メンバ変数
    /// <summary>
    /// フェードの種類を判別するための変数
    /// </summary>
    State currentState;

    /// <summary>
    /// フェードの初期化に使用するテクスチャ
    /// </summary>
    Texture2D fadeTexture;

    /// <summary>
    /// フェードに使用する色
    /// </summary>
    Color fadeColor;

    /// <summary>
    /// フェードの不透明度
    /// </summary>
    float alpha;

    #endregion

    #region Unityイベントメソッド

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void AwakeAtOnce()
    {
        // 状態の初期化
        currentState = State.Non;

        // テクスチャの初期化
        fadeTexture = new Texture2D(1, 1, TextureFormat.RGB24, false);
        // The texture is white; fadeColor is applied through GUI.color at draw time.
        fadeTexture.SetPixels(new Color[] { Color.white });
        fadeTexture.Apply();
    }

    /// <summary>
    /// GUIイベント
    /// </summary>
    void OnGUI()
    {
        // フェード中でないなら、以下の処理は実行しない
        if (IsIdle) return;

        // 描画色の設定
        GUI.color = new Color(fadeColor.r, fadeColor.g, fadeColor.b, alpha);

        // フェードの描画
        Rect drawRect = new Rect(0, 0, Screen.width, Screen.height);
        // Covers the whole screen on every GUI event while a fade runs.
        GUI.DrawTexture(drawRect, fadeTexture);
    }

    #endregion

    #region フェード関連のメソッド

    /// <summary>
    /// フェードをキャンセルする
    /// </summary>
    public void Cancel()
    {
        // フェードは IEnumerator で始めているので、名前では止まらない
        StopAllCoroutines();
        currentState = State.Non;
    }

    /// <summary>
    /// フェードイン
    /// </summary>
    public void FadeIn(Color color, float period, float border = 1.0f, System.Action action = null)
    {
        // フェード色
        fadeColor = color;
        // フェードインを開始
        StartCoroutine(_FadeIn(period, border, action));
    }

    /// <summary>
    /// フェードアウト
    /// </summary>
    public void FadeOut(Color color, float period, float border = 1.0f, System.Action action = null)
    {
        // フェード色
        fadeColor = color;
        // フェードアウトを開始（覆ったまま、フェードインかキャンセルまで待つ）
        StartCoroutine(_FadeOut(period, border, action, false));
    }

    /// <summary>
    /// 指定時間でフェードアウトしてから、指定時間でフェードインする
    /// </summary>
    public void FadeOutFadeIn(Color color,  float fadeOutInterval, float fadeInInterval, float border = 1.0f, System.Action fadeOutAction = null, System.Action fadeInAction = null)
    {
        // フェード色
        fadeColor = color;

        // 指定時間でフェードアウト
        StartCoroutine(_FadeOut
        (
            fadeOutInterval,
            border,
            () =>
            {
                // 引数に渡されたアクションを呼ぶ
                if (fadeOutAction != null) fadeOutAction();

                // 指定時間でフェードイン
                StartCoroutine(_FadeIn(fadeInInterval, border, fadeInAction));
            },
            false
         ));
    }

    #endregion

    #region コルーチン群
    /// <summary>
    /// フェードイン（コルーチン）
    /// </summary>
    IEnumerator _FadeIn(float period, float border, System.Action action, bool statusChangeable = true)
    {
        // フェード中に設定
        currentState = State.In;

        // 経過時間
        float time = 0;
        // The last alpha set can stop short of 0. Setting the state to Non afterwards is what
        // removes the overlay. E.g. with period 0.5 and border 1, alpha is about 0.5 at 0.25 s.
        while (time <= period)
        {
            // alpha is computed before time advances, so the first frame uses time 0.
            alpha = Mathf.Lerp(border, 0f, time / period);
            time += Time.deltaTime;
            yield return 0;
        }

        // 引数に渡されたアクションを呼ぶ
        if (action != null) action();

        // 待機状態にする
        if (statusChangeable) currentState = State.Non;
    }

    /// <summary>
    /// フェードアウト（コルーチン）
    /// </summary>
    IEnumerator _FadeOut(float period, float border, System.Action action, bool statusChangeable = true)
    {
        // フェード中に設定
        currentState = State.Out;

        // 経過時間
        float time = 0;
        // alpha can end slightly below border. In FadeOutFadeIn, the action then starts the
        // fade-in from border.
        while (time <= period)
        {
            alpha = Mathf.Lerp(0f, border, time / period);
            time += Time.deltaTime;
            yield return 0;
        }

        // 引数に渡されたアクションを呼ぶ
        if (action != null) action();

        // 待機状態にする
        if (statusChangeable) currentState = State.Non;
    }
    #endregion

}
