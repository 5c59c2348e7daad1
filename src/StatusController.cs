/*
 * Shows the player's level, experience and gold from GameData in three UI texts, drawing once on
 * Start and again only in frames where a value has changed.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatusController : MonoBehaviour {

	public string TutorialScenesName; // チュートリアルのシーン名

	// UIテキスト
	public Text Level;
	public Text Exp;
	public Text Gold;

	private int preLevel;
	private int preExp;
	private int preGold;

	// Use this for initialization
	void Start () {
		StatusRedraw();
	}

	// Update is called once per frame
	void Update () {
		// The pre fields are overwritten after this check in every frame, so each change triggers
		// exactly one redraw.
		if (preLevel != GameData.Instance.Level ||
		    preExp != GameData.Instance.Experience ||
		    preGold != GameData.Instance.Gold) {
			StatusRedraw();
		}
		preLevel = GameData.Instance.Level;
		preExp = GameData.Instance.Experience;
		preGold = GameData.Instance.Gold;
	}

	public void StatusRedraw() {
		Level.text = GameData.Instance.Level.ToString();
		Exp.text = GameData.Instance.Experience.ToString();
		Gold.text = GameData.Instance.Gold.ToString();
	}

	/// <summary>
	/// ユーザー入力ハンドラ：チュートリアルボタン押下
	/// </summary>
	public void OnClick_TutorialButton() {
		SceneUtil.SceneChange(TutorialScenesName);
	}
}
