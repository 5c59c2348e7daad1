/*
 * Builds one shop row per monster, in table order, where a silhouette can be bought and then a
 * text hint for it, with gold deducted and progress saved after each purchase. Row index equals
 * monster index, so silhouetteObjList[i] lines up with MonsterList, AlchemyStatusList,
 * SilhouetteStatusList and HintStatusList. Start picks each row's look from those lists and
 * NowStage, the two click handlers change one row and the saved state, and HintButtonRedraw then
 * re-checks affordability across all rows. Banners are shown when the scene is entered from
 * S9_Story.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class SilhouetteShopController : MonoBehaviour {
	private const string silhouettesPath = "Canvas/ScrollView/Silhouettes";
	private const string hintFramePath = "Canvas/HintPanel/Frame";
	public GameObject SilhouettePrefab;
	public RectTransform Silhouettes;
	public GameObject HintPanel;
	public Sprite SoldoutSilhouette;
	private List<GameObject> silhouetteObjList;

	void Start () {
		// Hidden until a bought hint is opened from its row.
		HintPanel.SetActive (false);
		silhouetteObjList = new List<GameObject>();
		int nowStage = SingletonMonoBehaviour<GameData>.Instance.NowStage;
		for (int i = 0; i < SingletonMonoBehaviour<DbData>.Instance.MonsterList.Count; i++) {
			// Per-iteration copy so each listener keeps its own monster index.
			int eventIndex = i;
			MonsterEntity entity = SingletonMonoBehaviour<DbData>.Instance.MonsterList [i];
			GameObject silhouetteObject = Instantiate(SilhouettePrefab);
			silhouetteObject.transform.SetParent(Silhouettes);
			silhouetteObject.transform.localScale = new Vector3 (1, 1, 1);
			silhouetteObject.name = "Silhouette" + i.ToString();
			silhouetteObjList.Add (silhouetteObject);
			Button buyButton = silhouetteObject.transform.FindChild ("BuyButton").GetComponent<Button> ();
			Button hintButton = silhouetteObject.transform.FindChild ("HintButton").GetComponent<Button> ();
			// Rows take one of four looks: alchemized monsters show everything with the buy button
			// sold out; unalchemized ones up to NowStage are for sale or, once owned, sold out;
			// those beyond NowStage stay hidden as "？". E.g. with NowStage 2, an unalchemized
			// monster at index 3 is hidden.
			if (!SingletonMonoBehaviour<GameData>.Instance.AlchemyStatusList[i]) {
				if (i <= nowStage) {
					// For sale: the image keeps the prefab's default and the hint controls are
					// destroyed, since a hint is bought only after the silhouette;
					// OnClick_BuyButton rebuilds the row when it needs them. IndexOf(entity) gives
					// i while the entity appears once in the list.
					if(!SingletonMonoBehaviour<GameData>.Instance.SilhouetteStatusList[SingletonMonoBehaviour<DbData>.Instance.MonsterList.IndexOf(entity)]) {
						buyButton.onClick.AddListener (() => {
							OnClick_BuyButton (eventIndex);
						});
						silhouetteObject.transform.FindChild ("Name").GetComponent<Text> ().text = entity.MonsterName;
						buyButton.interactable = (entity.Price <= SingletonMonoBehaviour<GameData>.Instance.Gold) ? true : false;
						Destroy(silhouetteObject.transform.FindChild("HintPrice").gameObject);
						Destroy(hintButton.gameObject);
					} else {
						silhouetteObject.transform.FindChild ("Name").GetComponent<Text> ().text = entity.MonsterName;
						silhouetteObject.transform.FindChild ("Image").GetComponent<Image> ().sprite = SingletonMonoBehaviour<SpriteList>.Instance.GetSilhouette (entity.SilhouetteName);
						buyButton.interactable = false;
						buyButton.GetComponent<Image>().sprite = SingletonMonoBehaviour<SpriteList>.Instance.GetButton("btn_soldout");
						if(entity.HintPrice != null) {
							hintButton.onClick.AddListener (() => {
								OnClick_HintButton (eventIndex);
							});
							// A bought hint shows the btn_hint sprite and no price, and its
							// interactable state is not changed here so the hint can be reopened;
							// an unbought one is enabled only if its price fits Gold.
							if (SingletonMonoBehaviour<GameData>.Instance.HintStatusList [SingletonMonoBehaviour<DbData>.Instance.MonsterList.IndexOf (entity)]) {
								silhouetteObject.transform.FindChild ("HintPrice").GetComponent<Text> ().text = String.Empty;
								hintButton.image.sprite = SingletonMonoBehaviour<SpriteList>.Instance.GetButton ("btn_hint");
							} else {
								silhouetteObject.transform.FindChild ("HintPrice").GetComponent<Text> ().text = entity.HintPrice.Value.ToString ("#,0G");
								hintButton.interactable = entity.HintPrice != null && (entity.HintPrice.Value <= SingletonMonoBehaviour<GameData>.Instance.Gold) ? true : false;
							}
						}
					}
					// Reached by both for-sale and owned rows, so each shows its price.
					silhouetteObject.transform.FindChild ("Price").GetComponent<Text> ().text = entity.Price.ToString ("#,0G");
				} else{
					silhouetteObject.transform.FindChild ("Price").GetComponent<Text> ().text = String.Empty;
					silhouetteObject.transform.FindChild ("Name").GetComponent<Text> ().text = "？";
					buyButton.interactable = false;
					// Hidden rows keep a blank, disabled hint control when the monster has a hint;
					// otherwise the hint controls are removed.
					if(entity.HintPrice != null) {
						silhouetteObject.transform.FindChild ("HintPrice").GetComponent<Text> ().text = String.Empty;
						hintButton.interactable = false;
					} else {
						Destroy(silhouetteObject.transform.FindChild("HintPrice").gameObject);
						Destroy(hintButton.gameObject);
					}
				}
			} else {
				silhouetteObject.transform.FindChild ("Price").GetComponent<Text> ().text = entity.Price.ToString ("#,0G");
				silhouetteObject.transform.FindChild ("Name").GetComponent<Text> ().text = entity.MonsterName;
				buyButton.interactable = false;
				silhouetteObject.transform.FindChild ("Image").GetComponent<Image> ().sprite = SingletonMonoBehaviour<SpriteList>.Instance.GetSilhouette (entity.SilhouetteName);
				buyButton.GetComponent<Image>().sprite = SingletonMonoBehaviour<SpriteList>.Instance.GetButton("btn_soldout");
				if(entity.HintPrice != null) {
					hintButton.onClick.AddListener (() => {
						OnClick_HintButton (eventIndex);
					});
					if (SingletonMonoBehaviour<GameData>.Instance.HintStatusList [SingletonMonoBehaviour<DbData>.Instance.MonsterList.IndexOf (entity)]) {
						silhouetteObject.transform.FindChild ("HintPrice").GetComponent<Text> ().text = String.Empty;
						hintButton.image.sprite = SingletonMonoBehaviour<SpriteList>.Instance.GetButton ("btn_hint");
					} else {
						silhouetteObject.transform.FindChild ("HintPrice").GetComponent<Text> ().text = entity.HintPrice.Value.ToString ("#,0G");
						hintButton.interactable = entity.HintPrice != null && (entity.HintPrice.Value <= SingletonMonoBehaviour<GameData>.Instance.Gold) ? true : false;
					}
				} else {
					Destroy(silhouetteObject.transform.FindChild("HintPrice").gameObject);
					Destroy(hintButton.gameObject);
				}
			}
		}

		// AD MOB BANNER
		if(SceneUtil.PreviousScene.Equals("S9_Story")) {
			GameObject obj = GameObject.Find("AdMobUtility");
			if(obj != null) {
				AdMobUtility adMob = obj.GetComponent<AdMobUtility>();
				if(adMob != null) {
					adMob.ShowBanner(AdmobPosition.TOP);
					adMob.ShowBanner(AdmobPosition.BOTTOM);
				}
			}
		}
	}

	/// <summary>
	/// A monster with a hint needs hint controls that Start destroyed on for-sale rows, so the row
	/// is replaced by a fresh prefab instance at the same sibling index and list slot, showing the
	/// silhouette, a sold-out buy button and the hint price. Without a hint the existing row is
	/// just marked sold out and revealed.
	/// </summary>
	public void OnClick_BuyButton (int index) {
		MonsterEntity entity = SingletonMonoBehaviour<DbData>.Instance.MonsterList [index];
		if (entity.HintPrice != null) {
			int eventIndex = index;
			Destroy(silhouetteObjList[index]);
			GameObject silhouetteObject = Instantiate(SilhouettePrefab);
			silhouetteObject.transform.SetParent(Silhouettes);
			silhouetteObject.transform.localScale = new Vector3 (1, 1, 1);
			silhouetteObject.name = "Silhouette" + index.ToString();
			silhouetteObject.transform.SetSiblingIndex(index);
			silhouetteObjList[index] = silhouetteObject;
			silhouetteObject.transform.FindChild ("Name").GetComponent<Text> ().text = entity.MonsterName;
			silhouetteObject.transform.FindChild ("Price").GetComponent<Text> ().text = entity.Price.ToString ("#,0G");
			silhouetteObject.transform.FindChild ("Image").GetComponent<Image> ().sprite = SingletonMonoBehaviour<SpriteList>.Instance.GetSilhouette(entity.SilhouetteName);
			silhouetteObject.transform.FindChild ("HintPrice").GetComponent<Text> ().text = entity.HintPrice.Value.ToString ("#,0G");
			Button buyButton = silhouetteObject.transform.FindChild ("BuyButton").GetComponent<Button> ();
			buyButton.interactable = false;
			buyButton.GetComponent<Image>().sprite = SingletonMonoBehaviour<SpriteList>.Instance.GetButton("btn_soldout");
			Button hintButton = silhouetteObject.transform.FindChild ("HintButton").GetComponent<Button> ();
			hintButton.image.sprite = SingletonMonoBehaviour<SpriteList>.Instance.GetButton("btn_buy_hint");
			hintButton.onClick.AddListener (() => {
				OnClick_HintButton (eventIndex);
			});
		} else {
			
			Button buyButton = silhouetteObjList[index].transform.FindChild ("BuyButton").GetComponent<Button> ();
			buyButton.interactable = false;
			buyButton.image.sprite = SingletonMonoBehaviour<SpriteList>.Instance.GetButton("btn_soldout");
			silhouetteObjList[index].transform.FindChild ("Image").GetComponent<Image> ().sprite = SingletonMonoBehaviour<SpriteList>.Instance.GetSilhouette (entity.SilhouetteName);
		}
		// Ownership must be recorded before HintButtonRedraw, which enables a hint button only on
		// owned rows; e.g. 1,000 gold minus a 600G silhouette leaves 400, so a 300G hint is
		// enabled and a 500G one is not.
		SingletonMonoBehaviour<GameData>.Instance.SilhouetteStatusList [index] = true;
		SingletonMonoBehaviour<GameData>.Instance.Gold -= entity.Price;
		SingletonMonoBehaviour<GameData>.Instance.Save ();
		HintButtonRedraw ();
	}
	
	/// <summary>
	/// One button does two jobs, chosen by HintStatusList: an unbought hint is bought (sound,
	/// sprite, cleared price, recorded, charged, saved), and a bought one opens HintPanel with the
	/// silhouette, name and hint text.
	/// </summary>
	public void OnClick_HintButton (int index) {
		MonsterEntity entity = SingletonMonoBehaviour<DbData>.Instance.MonsterList [index];
		GameObject silhouetteObject = silhouetteObjList[index];
		Button hintButton = silhouetteObject.transform.FindChild ("HintButton").GetComponent<Button> ();
		if (SingletonMonoBehaviour<GameData>.Instance.HintStatusList [index]) {
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("se_hint");
			HintPanel.SetActive (true);
			HintPanel.transform.FindChild ("Frame/Silhouette").GetComponent<Image> ().sprite = SingletonMonoBehaviour<SpriteList>.Instance.GetSilhouette(entity.SilhouetteName);
			HintPanel.transform.FindChild ("Frame/Name").GetComponent<Text> ().text = entity.MonsterName;
			HintPanel.transform.FindChild ("Frame/Hint").GetComponent<Text> ().text = entity.Hint;
		} else {
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("se_buy");
			hintButton.image.sprite = SingletonMonoBehaviour<SpriteList>.Instance.GetButton ("btn_hint");
			silhouetteObject.transform.FindChild ("HintPrice").GetComponent<Text> ().text = String.Empty;
			SingletonMonoBehaviour<GameData>.Instance.HintStatusList [index] = true;
			SingletonMonoBehaviour<GameData>.Instance.Gold -= entity.HintPrice.Value;
			SingletonMonoBehaviour<GameData>.Instance.Save ();
		}
		// Lower gold after a hint purchase may disable other rows' hint and buy buttons; this row
		// is skipped by the redraw once its hint is bought.
		HintButtonRedraw ();
	}

	public void OnClick_CloseButton () {
		HintPanel.SetActive (false);
	}

	/// <summary>
	/// Updates hint buttons of rows with an owned silhouette, an unbought hint and a hint price,
	/// and buy buttons of silhouettes for sale (as Start sets them); sold-out buy buttons are never
	/// touched.
	/// </summary>
	private void HintButtonRedraw() {
		for(int i = 0; i < SingletonMonoBehaviour<DbData>.Instance.MonsterList.Count; i++) {
			// E.g. with 400 gold, an owned silhouette whose unbought hint costs 500G gets a
			// disabled hint button.
			if(SingletonMonoBehaviour<GameData>.Instance.SilhouetteStatusList[i]
			   && !SingletonMonoBehaviour<GameData>.Instance.HintStatusList[i]) {
				if(SingletonMonoBehaviour<DbData>.Instance.MonsterList[i].HintPrice != null) {
					GameObject silhouetteObject = silhouetteObjList[i];
					Button hintButton = silhouetteObject.transform.FindChild ("HintButton").GetComponent<Button> ();
					if(SingletonMonoBehaviour<DbData>.Instance.MonsterList[i].HintPrice != null
						   && SingletonMonoBehaviour<DbData>.Instance.MonsterList[i].HintPrice <= SingletonMonoBehaviour<GameData>.Instance.Gold) {
						hintButton.interactable = true;
					} else {
						hintButton.interactable = false;
					}
				}
			}
			// 売り出し中のシルエットは、所持金で購入ボタンを切り替える
			if(!SingletonMonoBehaviour<GameData>.Instance.AlchemyStatusList[i]
			   && i <= SingletonMonoBehaviour<GameData>.Instance.NowStage
			   && !SingletonMonoBehaviour<GameData>.Instance.SilhouetteStatusList[i]) {
				Button buyButton = silhouetteObjList[i].transform.FindChild ("BuyButton").GetComponent<Button> ();
				buyButton.interactable = SingletonMonoBehaviour<DbData>.Instance.MonsterList[i].Price <= SingletonMonoBehaviour<GameData>.Instance.Gold;
			}
		}
	}
}
