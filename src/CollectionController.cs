/*
 * Lists every monster whose alchemy flag is set as a prefab clone with an image, a name, a
 * placement button and a detail button. Placement toggles the monster's id in
 * GameData.MonsterList. Adding an id when three are placed drops the first one, so [A, B, C] plus
 * D gives [B, C, D]. After each toggle, every placement button is redrawn from that list. Banner
 * ads are swapped while this screen is enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CollectionController : MonoBehaviour {
	
	public  string  MonsterDetailScenesName;   //  モンスターの詳細のシーン名
	
	public GameObject MonsterPrefab;	// モンスターのプレハブ
	
	public Transform Monsters;			// モンスターのコンテナ
	
	// ボタン
	public Sprite SetButtonSprite;
	public Sprite ReleaseButtonSprite;

	/// <summary>
	/// Holds the clones in the same order as monsterList, so SetButtonRedraw can index both with
	/// one i.
	/// </summary>
	private List<GameObject> MonsterObjList;
	
	private List<MonsterEntity> monsterList;
    
    void Start()
	{
		int idx = 0;

		monsterList = new List<MonsterEntity>();

		// 錬金更新リストから錬金成功したものだけを抜き出す
		foreach (bool v in SingletonMonoBehaviour<GameData>.Instance.AlchemyStatusList)
		{
			// AlchemyStatusList lines up with the DbData monster rows by index: a true flag at
			// position 4 adds row 4.
			if(v)
			{
				monsterList.Add (SingletonMonoBehaviour<DbData>.Instance.MonsterList[idx]);
			}
			idx++;
		}
		
		//  モンスターを配置する
		SetMonsters();
    }

	//	バナー広告の表示非表示設定
	void OnEnable()
	{
		// While this screen is enabled, one banner is shown and the other utility's bottom banner
		// is hidden; OnDisable reverses both.
		IMobileUtility ctrl = GameObject.Find("IMobileUtility").GetComponent<IMobileUtility>();
		if( ctrl != null )
		{
			ctrl.Show();
		}

		AdMobUtility adMob = GameObject.Find("AdMobUtility").GetComponent<AdMobUtility>();
		if( adMob != null )
		{
			adMob.HideBanner(AdmobPosition.BOTTOM);
		}

	}

	//	バナー広告の表示非表示設定
	void OnDisable()
	{
		IMobileUtility ctrl = GameObject.Find("IMobileUtility").GetComponent<IMobileUtility>();
		if( ctrl != null )
		{
			ctrl.Hide();
		}
		
		AdMobUtility adMob = GameObject.Find("AdMobUtility").GetComponent<AdMobUtility>();
		if( adMob != null )
		{
			adMob.ShowBanner(AdmobPosition.BOTTOM);
		}
	}

	private void SetMonsters(){
		// モンスターリスト
		MonsterObjList = new List<GameObject>();


		for(int i = 0; i < monsterList.Count; i++){
			// ローカル変数に代入しなければ、引数をreturn側に渡すことができない
			var eventIndex = i;
			// クローン
			GameObject clone = Instantiate(MonsterPrefab);
			//	モンスター
			clone.transform.SetParent(Monsters);
			//	サイズを調整
			clone.transform.localScale = new Vector3(1, 1, 1);
			//	モンスター
			clone.name = "Monsters" + i;
			
			//	モンスター画像、名前
			clone.transform.FindChild("MonsterImage").GetComponent<Image>().sprite 
				= SingletonMonoBehaviour<SpriteList>.Instance.GetMonster (monsterList [i].SpriteName);
			clone.transform.FindChild("Frame/Name").GetComponent<Text>().text = monsterList[i].MonsterName;
			
			//	ボタンイベント追加
			clone.transform.FindChild("Frame/SetButton").GetComponent<Button>().onClick
				.AddListener(() => this.OnClick_SetButton(eventIndex));
			clone.transform.FindChild("Frame/DetailButton").GetComponent<Button>().onClick
				.AddListener(() => this.OnClick_DetailButton(eventIndex));
			
			// 三体に入っていれば
			if (SingletonMonoBehaviour<GameData>.Instance.MonsterList.Contains (monsterList [i].MonsterId)) {
				// 配置ボタンを押下時の画像に変更
				clone.transform.FindChild("Frame/SetButton").GetComponent<Image>().sprite 
					= ReleaseButtonSprite;
			} else {
				// 配置ボタンを非押下時の画像に変更
				clone.transform.FindChild("Frame/SetButton").GetComponent<Image>().sprite 
					= SetButtonSprite;
			}
			
			MonsterObjList.Add(clone);
		}
	}
	
	//	キャラ詳細ボタン処理
	public  void 	OnClick_DetailButton(int index)
	{
		// The detail scene reads the chosen id from GameData as SelectedMonster.
		SingletonMonoBehaviour<GameData>.Instance.SelectedMonster = monsterList[index].MonsterId;
		SceneUtil.SceneChange (MonsterDetailScenesName);
	}
	
	//	三体配置ココから
	public  void OnClick_SetButton(int index)
	{
		// 配置されていれば
		if (SingletonMonoBehaviour<GameData>.Instance.MonsterList.Contains (monsterList [index].MonsterId)) {
			// 配置解除
			SingletonMonoBehaviour<GameData>.Instance.MonsterList.Remove(monsterList [index].MonsterId);
		} else {
			// すでに３体配置されていれば
			if(SingletonMonoBehaviour<GameData>.Instance.MonsterList.Count.Equals(3)){
				// 一つ目削除
				SingletonMonoBehaviour<GameData>.Instance.MonsterList.RemoveAt(0);
			}
			
			// 配置
			SingletonMonoBehaviour<GameData>.Instance.MonsterList.Add(monsterList [index].MonsterId);
		}
		// 配置ボタン再描画
		SetButtonRedraw();
	}
	
	//	ボタン再描画
	private void SetButtonRedraw()
	{
		// 三体情報リスト
		for(int i = 0; i < monsterList.Count; i++){
			
			
			// 使用ボタンの画像
			Image btnImg = MonsterObjList[i].transform.FindChild("Frame/SetButton").GetComponent<Image>();
			
			
			// 三体に入っていれば
			if (SingletonMonoBehaviour<GameData>.Instance.MonsterList.Contains (monsterList [i].MonsterId)) {
				// 配置ボタンを押下時の画像に変更
				btnImg.sprite = ReleaseButtonSprite;
			} else {
				// 配置ボタンを非押下時の画像に変更
				btnImg.sprite = SetButtonSprite;
			}
		}
	}
}
