/*
 * Builds the gold shop list from the item table and lets each listed item be bought once, keeping
 * every buy button in step with the player's gold and owned items. Start fills itemList and
 * buyButtonList in one pass, so a position indexes both, and each row's name "Item{i}" is what
 * OnClick_BuyButton looks up. Gold can also come from a rewarded movie: Start registers this
 * object for movie callbacks, a purchase may open MovieRewardPanel, and MovieRewardCallback
 * credits the reward and redraws the buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;

public class ItemShopController : MonoBehaviour {
	public GameObject ItemPrefab;
	public RectTransform Items;
	public string SoldOutSprite;
	public GameObject MovieRewardPanel;
	private List<ItemEntity> itemList;
	private List<Button> buyButtonList;
	private AdfurikunMovieRewardUtility movieReward;

	void Start () {
		// Maps each release item id to the index of the monster carrying it, so an item tied to a
		// monster is listed only once that monster's AlchemyStatusList entry is true.
		// Dictionary.Add throws if two monsters share one release item id.
		Dictionary<int, int> monsterIndexByReleaseItem = new Dictionary<int, int>();
		foreach (MonsterEntity entity in SingletonMonoBehaviour<DbData>.Instance.MonsterList) {
			if(entity.ReleaseItemId != null)
			if(entity.ReleaseItemId != 0) {
				monsterIndexByReleaseItem.Add(entity.ReleaseItemId.Value, SingletonMonoBehaviour<DbData>.Instance.MonsterList.IndexOf(entity));
			}
		}
		itemList = new List<ItemEntity> ();
		buyButtonList = new List<Button>();
		foreach (ItemEntity entity in SingletonMonoBehaviour<DbData>.Instance.ItemList) {
			if (monsterIndexByReleaseItem.ContainsKey(entity.ItemId)) {
				if (SingletonMonoBehaviour<GameData>.Instance.AlchemyStatusList[monsterIndexByReleaseItem[entity.ItemId]]) {
					itemList.Add (entity);
				} else {
					// break ends the whole scan, not just this item: the first tied item whose
					// monster is not alchemized hides it and every item after it in ItemList.
					break;
				}
			} else {
				itemList.Add (entity);
			}
		}
		int i = 0;
		foreach (ItemEntity itemEntity in itemList) {
			GameObject itemObject = Instantiate (ItemPrefab);
			// SetParent keeps the prefab's world scale, so the local scale is reset to 1 to show
			// it at its own size under the canvas.
			itemObject.transform.SetParent (Items);
			itemObject.transform.localScale = new Vector3 (1, 1, 1);
			itemObject.name = "Item" + i.ToString ();
			itemObject.transform.FindChild ("Name").GetComponent<Text> ().text = itemEntity.ItemName;
			itemObject.transform.FindChild ("Image").GetComponent<Image> ().sprite = SingletonMonoBehaviour<SpriteList>.Instance.GetItem (itemEntity.SpriteName);
			// "#,0G" groups thousands and appends G, e.g. 12345 shows as "12,345G" with a comma
			// separator.
			itemObject.transform.FindChild ("Price").GetComponent<Text> ().text = itemEntity.Price.ToString ("#,0G");
			// Copies i so each listener captures its own row index; i itself is shared and ends at
			// the item count.
			int eventIndex = i;
			Button buyButton = itemObject.transform.FindChild ("Button").GetComponent<Button> ();
			buyButtonList.Add(buyButton);
			buyButton.interactable = (!SingletonMonoBehaviour<GameData>.Instance.ItemList.Contains(itemEntity.ItemId) 
			                          && itemEntity.Price <= SingletonMonoBehaviour<GameData>.Instance.Gold) ? true : false;
			if(SingletonMonoBehaviour<GameData>.Instance.ItemList.Contains(itemEntity.ItemId)) {
				buyButton.image.sprite = SingletonMonoBehaviour<SpriteList>.Instance.GetButton(SoldOutSprite);
			} else {
				buyButton.onClick.AddListener (() => {
					OnClick_BuyButton (eventIndex);
				});
			}
			i++;
		}

		// MOVIE REWARD
		movieReward = GameObject.Find("AdfurikunMovieRewardUtility")?.GetComponent<AdfurikunMovieRewardUtility>();
		if (movieReward != null) {
			/* ムービー終了時にコールバックを受け取るGameObjectを登録します */
			movieReward.setMovieRewardSrcObject(gameObject);
			if (!movieReward.isPreparedMovieReward()) {
				movieReward.initializeMovieReward();
			}
		}
	}

	/// <summary>
	/// Marks the row sold out, takes the price from Gold and records the item as owned, then
	/// ButtonRedraw recomputes every row; e.g. 500 gold spent on a 300G item leaves 200, disabling
	/// any unowned item priced above 200.
	/// </summary>
	public void OnClick_BuyButton (int index) {
		Button buyButton = Items.transform.FindChild ("Item" + index.ToString () + "/Button").GetComponent<Button> ();
		buyButton.interactable = false;
		buyButton.image.sprite = SingletonMonoBehaviour<SpriteList>.Instance.GetButton(SoldOutSprite);
		SingletonMonoBehaviour<GameData>.Instance.Gold -= itemList [index].Price;
		SingletonMonoBehaviour<GameData>.Instance.ItemList.Add (itemList [index].ItemId);
		ButtonRedraw ();
		if (SingletonMonoBehaviour<GameData>.Instance.IsShowMovieShop) {
			MovieRewardPanel.SetActive (true);
		}
	}
	
	/// <summary>
	/// A row is enabled only when its price fits Gold and the item is not owned; buyButtonList[i]
	/// pairs with itemList[i] because Start added both together.
	/// </summary>
	public void ButtonRedraw() {
		for(int i = 0; i < itemList.Count; i++) {
			if (itemList [i].Price <= SingletonMonoBehaviour<GameData>.Instance.Gold
			    && !SingletonMonoBehaviour<GameData>.Instance.ItemList.Contains (itemList [i].ItemId)) {
				buyButtonList [i].interactable = true;
			} else {
				buyButtonList [i].interactable = false;
			}
		}
	}

	// MOVIE REWARD
	public void OnClick_PlayMovieButton() {
		if (movieReward != null) {
			SingletonMonoBehaviour<SoundManager>.Instance.StopBGM();
			movieReward.playMovieReward();
		}
	}

	public void OnClick_MovieRewardCloseButton() {
		MovieRewardPanel.SetActive(false);
	}

	/// <summary>
	/// vars[0] carries the movie status. REWARD restores portrait orientation and the BGM stopped
	/// in OnClick_PlayMovieButton, credits gold, saves, redraws, hides the panel and reloads the
	/// next movie; ERROR restores the screen and reloads without paying.
	/// </summary>
	public void MovieRewardCallback(ArrayList vars) {
		AdfurikunMovieRewardUtility.ADF_MovieStatus status = (AdfurikunMovieRewardUtility.ADF_MovieStatus)vars[0];
		switch (status) {
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.PREPARED:
			Debug.Log("MovieStatus: PREPARED");
			break;
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.FINISHED:
			Debug.Log("MovieStatus: FINISHED");
			break;
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.CLOSED:
			Debug.Log("MovieStatus: CLOSED");
			break;
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.SKIPPED:
			Debug.Log("MovieStatus: SKIPPED");
			break;
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.REWARD:
			Debug.Log("MovieStatus: REWARD");
			Screen.orientation = ScreenOrientation.Portrait;
			SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM("bgm_main");
			// The reward scales with the current stage's monster: a monster with RewardGold 50
			// grants 1,000 gold.
			// エラー対策: 全モンスター錬金後は最後のモンスター
			MonsterEntity entity = SingletonMonoBehaviour<DbData>.Instance.MonsterList[Math.Min(SingletonMonoBehaviour<GameData>.Instance.NowStage, SingletonMonoBehaviour<DbData>.Instance.MonsterList.Count - 1)];
			// With 10 monsters and NowStage 12, Math.Min picks index 9, so the last monster sets
			// the reward.
			if (entity != null) {
				SingletonMonoBehaviour<GameData>.Instance.Gold += entity.RewardGold * 20;
				SingletonMonoBehaviour<GameData>.Instance.Save();
				ButtonRedraw();
			}
			MovieRewardPanel.SetActive(false);
			if (movieReward != null) {
				movieReward.reloadMovieReward();
			}
			break;
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.ERROR:
			Debug.Log("MovieStatus: ERROR");
			Screen.orientation = ScreenOrientation.Portrait;
			SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM("bgm_main");
			if (MovieRewardPanel.activeSelf) {
				MovieRewardPanel.SetActive(false);
			}
			if (movieReward != null) {
				movieReward.reloadMovieReward();
			}
			break;
		default:
			Screen.orientation = ScreenOrientation.Portrait;
			break;
		}
	}
}
