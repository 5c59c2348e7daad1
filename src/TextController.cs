/*
 * Shows StoryList lines in this object's UI Text, either typed out character by character
 * (TextFeed) or faded out and in with iTween (FadeIn), with an optional image per line. Clicks
 * advance the lines, and windowStatus tracks whether a line is still showing, finished, or the
 * last one is done. After the last line, a click changes to NextSceneName, with no fade only when
 * TextFadeInterval is zero.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class TextController : MonoBehaviour
{
	/// <summary>
	/// 表示様式
	/// </summary>
	public enum DisplayType {
		TextFeed = 1, // テキスト送り
		FadeIn = 2,   // フェードイン
	}

	// プレハブから指定される変数
	public DisplayType Type = DisplayType.TextFeed; // 表示様式
	public List<string> StoryList; // 表示するストーリー
	public List<Sprite> ImageList; // 表示する画像
	public float TextFadeInterval = 3.0f; // テキストのフェードイン時間
	public float TextFadeOutterval = 0.5f; // テキストのフェードアウト時間
	public string NextSceneName; // 次のシーン名
	public string NextSceneBGM; // 次のシーンのBGM名
	public float SceneFadeInterval = 3.0f; // シーンのフェードイン時間
	public Color SceneFadeOutColor = Color.white; // シーンのフェードアウト色
	public Image ImageObject; // Image型のオブジェクト
	[SerializeField, Range (0.001f, 0.3f)]
	public float IntervalForCharacterDisplay = 0.05f; // 1文字の表示にかかる時間

	private string currentText = string.Empty; // 現在の文字列
	private Sprite currentImage; // 現在の画像
	private float timeUntilDisplay = 0; // 表示にかかる時間
	private float timeElapsed = 0; // 文字列表示開始からの経過時間
	private int currentLine = 0; // 現在の行(StoryListのインデックス)
	private int lastUpdateCharacter = -1; // 表示中の文字数

	/// <summary>
	/// 0：文字列表示中
	/// 1：文字列表示完了時
	/// 2：最終ストーリー表示完了
	/// </summary>
	private int windowStatus = 0;

	/// <summary>
	/// ストーリーの文字列表示完了かどうかを返す
	/// </summary>
	private bool IsCompleteDisplayText {
		// timeElapsed holds the Time.time at which the current line started, not a duration.
		get { return Time.time > timeElapsed  + timeUntilDisplay; }
	}

	/// <summary>
	/// エフェクトの更新処理
	/// </summary>
	private void Update()
	{
		switch (Type) {
		case DisplayType.TextFeed:
			// フェードイン／アウト中は、入力を受け付けない。
			if (!SingletonMonoBehaviour<FadeFilter>.Instance.IsIdle) {
				// Returning here also delays the first line until the fade filter is idle.
				return;
			}

			// 最初の1行目を表示
			if (timeElapsed == 0 &&
				0 < StoryList.Count) {
				// timeElapsed is zero only before the first line is set, so this starts the first
				// line once; an empty StoryList shows nothing.
				SetNextLine();
			}

			// マウスクリック時
			if (Input.GetMouseButtonDown(0)) {
				// Setting timeUntilDisplay to zero makes the division below yield infinity, which
				// Clamp01 turns into 1, so the full line appears in this same frame.
				if (!IsCompleteDisplayText) {
					// 表示が完了していない場合は即座にすべての文字列を表示させる
					timeUntilDisplay = 0;
				} else {
					// SetNextLine sets status 2 as soon as the last line starts, so the first
					// click after that line has fully appeared leaves the scene.
					switch (windowStatus) {
					case 0:
						break;
					case 1:
						SetNextLine();
						break;
					case 2:
						// テキストフェードインが0秒の場合はフェード無しで遷移
						if (TextFadeInterval.Equals(0)) {
							// The last argument is true only when NextSceneBGM differs from the
							// BGM currently playing.
							SceneUtil.SceneChange(NextSceneName, NextSceneBGM, !NextSceneBGM.Equals(SingletonMonoBehaviour<SoundManager>.Instance.CurrentBgm));
						} else {
							// 次のシーンに移るため、次のシーンのBGM情報を渡す
							SceneUtil.SceneChange(NextSceneName, NextSceneBGM, SceneFadeInterval, SceneFadeOutColor, !NextSceneBGM.Equals(SingletonMonoBehaviour<SoundManager>.Instance.CurrentBgm));
						}
						break;
					}
				}
			}

			if (!string.IsNullOrEmpty(currentText)) {
				// 現在の文字数から表示する文字数を求める
				int displayTextCount;
				// In the frame a line is set, the elapsed time is zero, so no characters are
				// shown; the guard also keeps 0/0 from producing NaN.
				if (Time.time - timeElapsed != 0) {
					// Example: a 20-character line at 0.05 s per character gives timeUntilDisplay
					// 1.0; 0.5 s in, Clamp01(0.5) * 20 shows 10 characters.
					displayTextCount = (int)(Mathf.Clamp01((Time.time - timeElapsed) / timeUntilDisplay) * currentText.Length);
				} else {
					displayTextCount = 0;
				}

				// 表示する文字数が前回から変わっていたら表示を更新する
				if (displayTextCount != lastUpdateCharacter) {
					gameObject.GetComponent<Text>().text = currentText.Substring(0, displayTextCount);
					if (ImageObject != null) {
						ImageObject.sprite = currentImage;
					}
					lastUpdateCharacter = displayTextCount;
					// 文字列表示完了
					if (windowStatus == 0) {
						// Status moves to 1 on the first redraw of a line, including the
						// zero-character one, but is never moved off 2.
						windowStatus = 1;
					}
				}
			}
			break;
		case DisplayType.FadeIn:
			switch (windowStatus) {
			case 0:
				// At currentLine 0 the first fade starts without a click. Once all lines are
				// shown, one click sets status 2 and a further click changes scene.
				if (currentLine.Equals(0) || Input.GetMouseButtonDown(0)) {
					if (currentLine < StoryList.Count) {
						windowStatus = 1;
						// iTween calls SetTextAlpha and the completion methods on this object by
						// name, so renaming them breaks the sequence; status 1 ignores clicks
						// until OnComplete_TextDisplay resets it.
						iTween.ValueTo(gameObject, iTween.Hash(
							"from", 1f,
							"to", 0f,
							"time",  TextFadeOutterval,
							"onupdate", "SetTextAlpha",
							"oncomplete", "OnComplete_TextHidden"));

					} else {
						windowStatus = 2;
					}
				}
				break;
			case 1:
				break;
			case 2:
				if (Input.GetMouseButtonDown(0)) {
					// テキストフェードインが0秒の場合はフェード無しで遷移
					if (TextFadeInterval.Equals(0)) {
						SceneUtil.SceneChange(NextSceneName, NextSceneBGM, !NextSceneBGM.Equals(SingletonMonoBehaviour<SoundManager>.Instance.CurrentBgm));
					} else {
						// 次のシーンに移るため、次のシーンのBGM情報を渡す
						SceneUtil.SceneChange(NextSceneName, NextSceneBGM, SceneFadeInterval, SceneFadeOutColor, !NextSceneBGM.Equals(SingletonMonoBehaviour<SoundManager>.Instance.CurrentBgm));
					}
				}
				break;
			}
			break;
		}
	}

	/// <summary>
	/// 次の行を設定する
	/// </summary>
	private void SetNextLine()
	{
		// 次の行に進む
		currentText = StoryList[currentLine].Replace("<br>", "\r\n");
		// Lines beyond the end of ImageList keep showing the previous image.
		if (currentLine < ImageList.Count) {
			currentImage = ImageList[currentLine];
		}
		timeUntilDisplay = currentText.Length * IntervalForCharacterDisplay;
		timeElapsed = Time.time;
		++currentLine;
		lastUpdateCharacter = -1;

		// 最後の行に到達したらシーン終了
		if (StoryList.Count <= currentLine) {
			windowStatus = 2;
		}
	}

	/// <summary>
	/// テキストのAlpha値を変更する
	/// </summary>
	private void SetTextAlpha(float value) {
		// Only the alpha changes; the tween supplies values running from 1 to 0 or from 0 to 1.
		Color textColor = gameObject.GetComponent<Text>().color;
		textColor.a = value;
		gameObject.GetComponent<Text>().color = textColor;
	}

	/// <summary>
	/// テキスト非表示時の処理
	/// </summary>
	private void OnComplete_TextHidden() {
		// "<br>" は TextFeed と同じく改行にする
		gameObject.GetComponent<Text>().text = StoryList[currentLine].Replace("<br>", "\r\n");
		// The new line is swapped in while the text is fully transparent, then faded in over
		// TextFadeInterval.
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 0f,
			"to", 1f,
			"time",  TextFadeInterval,
			"onupdate", "SetTextAlpha",
			"oncomplete", "OnComplete_TextDisplay"));
	}

	/// <summary>
	/// テキスト表示時の処理
	/// </summary>
	private void OnComplete_TextDisplay() {
		windowStatus = 0;
		// currentLine advances only after the fade-in completes, so OnComplete_TextHidden reads
		// the line about to be shown.
		++currentLine;
	}
}
