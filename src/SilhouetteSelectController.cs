/*
 * Lists the silhouettes the player owns and lets one be chosen as the current monster, disabling
 * the button of the one in use.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class SilhouetteSelectController : MonoBehaviour {
	public GameObject SilhouettePrefab;
	public RectTransform Silhouettes;
	private List<GameObject> silhouetteList;
	private List<int> monsterList;

	void Start () {
		int i = 0;
		silhouetteList = new List<GameObject>();
		monsterList = new List<int>();
		// i counts every monster, owned or not, so row names keep the monster index while
		// eventIndex counts only shown rows; with statuses [true, false, true], rows Silhouette0
		// and Silhouette2 get event indexes 0 and 1.
		foreach (bool status in SingletonMonoBehaviour<GameData>.Instance.SilhouetteStatusList) {
			if (status) {
				GameObject silhouetteObject = Instantiate(SilhouettePrefab);
				silhouetteObject.transform.SetParent(Silhouettes);
				silhouetteObject.transform.localScale = new Vector3 (1, 1, 1);
				silhouetteObject.name = "Silhouette" + i.ToString();
				silhouetteList.Add (silhouetteObject);
				MonsterEntity targetMonster = SingletonMonoBehaviour<DbData>.Instance.MonsterList [i];
				monsterList.Add (targetMonster.MonsterId);
				silhouetteObject.transform.FindChild ("Name").GetComponent<Text> ().text = targetMonster.MonsterName;
				silhouetteObject.transform.FindChild ("Image").GetComponent<Image> ().sprite = SingletonMonoBehaviour<SpriteList>.Instance.GetSilhouette (targetMonster.SilhouetteName);
				Button button = silhouetteObject.transform.FindChild ("Button").GetComponent<Button> ();
				int eventIndex = monsterList.Count - 1;
				button.onClick.AddListener (() => {
					OnClick_SetButton(eventIndex);
				});
				if(SingletonMonoBehaviour<GameData>.Instance.CurrentMonster.Equals(targetMonster.MonsterId)){
					button.interactable = false;
				}
			}
			i++;
		}
	}
	
	/// <summary>
	/// index is a row position, selecting the row in silhouetteList and the matching id in
	/// monsterList; every other row is re-enabled.
	/// </summary>
	public void OnClick_SetButton (int index) {
		for (int i = 0; i < silhouetteList.Count; i++) {
			Button button = silhouetteList [i].transform.FindChild ("Button").GetComponent<Button> ();
			button.interactable = index == i ? false : true;
		}
		SingletonMonoBehaviour<GameData>.Instance.CurrentMonster = monsterList [index];
	}
}
