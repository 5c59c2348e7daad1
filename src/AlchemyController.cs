/*
 * Builds the alchemy setup screen. It shows the current monster's name and silhouette, lays out
 * material slots, scatters the player's pickup items as buttons at random positions, and moves
 * items between the pile and the slots. GameData.SetItemList holds one item id per slot, with 0
 * meaning empty; Start resizes it to the slot count, and the practice scene reads it afterwards.
 * itemList is indexed like PickupItemList and selectedItemList like the slots, so button callbacks
 * carry those indices. Execute is switched off when no monster is set, updated as slots change,
 * and loads the practice scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class AlchemyController : MonoBehaviour
{
	public GameObject			ItemPrefab;
	public GameObject			SelectedItemPrefab;
	
	public Text					MonsterName;
	public Image				SilhouetteObj;
	
	public RectTransform		Items;
	public GameObject			SelectedItems;
	public List<GameObject>		InformationList;
	
	public Button				ExecuteButton;
	
	public GameObject			WarningPanel;
	public Text					WarningText;
	
	/// <summary>
	/// Stays null when CurrentMonster is 0. Later steps treat null as "no monster chosen".
	/// </summary>
	private MonsterEntity 					targetMonster;
	private List<GameObject>				itemList;
	private List<GameObject>				selectedItemList;
	
	
	void Start()
	{
		// The first time this screen opens with no stored panel time, the current time is
		// recorded.
		if (SingletonMonoBehaviour<GameData>.Instance.SnsPanelShowTime == null)
			{ SingletonMonoBehaviour<GameData>.Instance.SnsPanelShowTime = System.DateTime.Now; }
		
		if (0 != SingletonMonoBehaviour<GameData>.Instance.CurrentMonster)
		{
			this.targetMonster = DbData.GetMonster(SingletonMonoBehaviour<GameData>.Instance.CurrentMonster);
			MonsterName.text = this.targetMonster.MonsterName;
			SilhouetteObj.sprite = SingletonMonoBehaviour<SpriteList>.Instance.GetSilhouette(this.targetMonster.SilhouetteName);
		}
		else
		{
			ExecuteButton.interactable = false;
		}
		
		selectedItemList = new List<GameObject>();
		itemList = new List<GameObject>();
		
		// The slot count comes from the level's AlchemyItem value, lowered to the number of
		// comma-separated ingredients when the monster needs fewer. With no monster, it is 2. For
		// example, a level allowing 4 and a monster Item of "3,7" gives 2 slots.
		int maxCount = DbData.GetLevelConfig(SingletonMonoBehaviour<GameData>.Instance.Level).AlchemyItem;
		
		if (null != this.targetMonster && this.targetMonster.Item.Split(',').Length < maxCount)
		{
			maxCount = this.targetMonster.Item.Split(',').Length;
		}
		else if (null == this.targetMonster)
		{
			maxCount = 2;
		}
		
		for (int i = 0; i < maxCount; i++)
		{
			// A null placeholder is added first because AddSelectedItem assigns by index.
			selectedItemList.Add(null);
			AddSelectedItem(i);
		}
		
		// Worked example: with 3 slots and 1 stored id, nullCount is 2 and two zeros are appended.
		// With 5 stored ids, nullCount is −2 and the last two ids are removed below.
		int nullCount = maxCount - SingletonMonoBehaviour<GameData>.Instance.SetItemList.Count;
		for (int i = 0; i < nullCount; i++)
		{
			SingletonMonoBehaviour<GameData>.Instance.SetItemList.Add(0);
		}
		
		// スロットが減った分は切り詰め、そのアイテムは部屋に戻す
		if (nullCount < 0)
		{
			SingletonMonoBehaviour<GameData>.Instance.SetItemList.RemoveRange(maxCount, -nullCount);
		}
		
		// With three or more slots, the slot row is pivoted on its left edge and placed at its
		// anchor.
		if (3 <= maxCount)
		{
			RectTransform rect = SelectedItems.GetComponent<RectTransform>();
			
			rect.pivot = new Vector2(0F, 0.5F);
			rect.anchoredPosition = new Vector2(0F, 0F);
		}
		
		// Every pickup item gets a placeholder so that itemList stays aligned with PickupItemList.
		// Items already sitting in a slot get no scattered button.
		foreach (int item in SingletonMonoBehaviour<GameData>.Instance.PickupItemList)
		{
			itemList.Add(null);
			
			if (SingletonMonoBehaviour<GameData>.Instance.SetItemList.Contains(item))
			{
				continue;
			}
			
			AddItem(item);
		}
		
		// Restores each filled slot's image from its saved id, skipping empty slots.
		for (int i = 0; i < SingletonMonoBehaviour<GameData>.Instance.SetItemList.Count; i++)
		{
			if (SingletonMonoBehaviour<GameData>.Instance.SetItemList[i].Equals(0))
				{ continue; }
			
			ItemEntity itemEntity = DbData.GetItem(SingletonMonoBehaviour<GameData>.Instance.SetItemList[i]);
			Image image = selectedItemList[i].transform.FindChild("Frame/Item").GetComponent<Image>();
			image.sprite = SingletonMonoBehaviour<SpriteList>.Instance.GetItem(itemEntity.SpriteName);
			
			ExecuteButton.interactable = null != this.targetMonster;
		}
		
		// The warning text is chosen by whether a monster is set and whether any pickup items
		// exist.
		if (SingletonMonoBehaviour<GameData>.Instance.CurrentMonster.Equals(0))
		{
			if (SingletonMonoBehaviour<GameData>.Instance.PickupItemList.Count.Equals(0))
				{ WarningText.text = "鍛冶屋でシルエット、素材を買ってセットするんだ！"; }
			else
				{ WarningText.text = "鍛冶屋でシルエットを買ってセットするんだ！"; }
			
			WarningPanel.SetActive(true);
		}
		else if (SingletonMonoBehaviour<GameData>.Instance.PickupItemList.Count.Equals(0))
		{
			WarningText.text = "鍛冶屋で素材を買ってセットするんだ！";
			WarningPanel.SetActive(true);
		}
		
		// Expects an object named AdMobUtility in the scene and shows an interstitial every time
		// this screen starts.
		AdMobUtility adMobUtility = GameObject.Find("AdMobUtility").GetComponent<AdMobUtility>();
		adMobUtility.ShowInters(ConstValue.IntersIdxAlways);
	}
	
	
	public void OnClick_ExecuteButton()
	{
		SceneUtil.SceneChange("S4_AlchemyPractice", "S4_bgm_1", true);	
	}
	
	
	/// <summary>
	/// Puts the tapped pickup item into the first empty slot, updates that slot's image and every
	/// info text, and destroys the scattered button. If no slot is empty, nothing happens.
	/// </summary>
	public void OnClick_Item(int index)
	{
		for (int i = 0; i < SingletonMonoBehaviour<GameData>.Instance.SetItemList.Count; i++)
		{
			if (!SingletonMonoBehaviour<GameData>.Instance.SetItemList[i].Equals(0))
				{ continue; }
			
			int itemId = SingletonMonoBehaviour<GameData>.Instance.PickupItemList[index];
			SingletonMonoBehaviour<GameData>.Instance.SetItemList[i] = itemId;
			
			ItemEntity itemEntity = DbData.GetItem(itemId);
			Image image = selectedItemList[i].transform.FindChild("Frame/Item").GetComponent<Image>();
			image.sprite = SingletonMonoBehaviour<SpriteList>.Instance.GetItem(itemEntity.SpriteName);
			
			foreach (GameObject obj in InformationList)
			{
				obj.GetComponent<Text>().text = "錬金アイテム：" + itemEntity.ItemName;
			}
			
			// Stops running tweens on the button before it is destroyed.
			iTween.Stop(itemList[index]);
			Destroy(itemList[index]);
			
			if (!SingletonMonoBehaviour<GameData>.Instance.CurrentMonster.Equals(0))
			{
				ExecuteButton.interactable = true;
			}
			
			break;
		}
	}
	
	
	/// <summary>
	/// Emptying a filled slot replaces its button with a fresh, empty one and recreates the item's
	/// scattered button. The slot is then zeroed, and Execute is turned off only when every slot is
	/// empty.
	/// </summary>
	public void OnClick_SelectedItem(int index)
	{
		int itemId = SingletonMonoBehaviour<GameData>.Instance.SetItemList[index];
		if (!itemId.Equals(0))
		{
			Destroy(selectedItemList[index]);
			AddSelectedItem(index);
			AddItem(itemId);
		}
		SingletonMonoBehaviour<GameData>.Instance.SetItemList[index] = 0;
		
		for (int i = 0; i < SingletonMonoBehaviour<GameData>.Instance.SetItemList.Count; i++)
		{
			if (!SingletonMonoBehaviour<GameData>.Instance.SetItemList[i].Equals(0))
				{ return; }
		}
		ExecuteButton.interactable = false;
	}
	
	
	private void AddSelectedItem(int index)
	{
		GameObject selectObj = Instantiate(SelectedItemPrefab);
		selectObj.transform.SetParent(this.SelectedItems.transform);
		selectObj.transform.localScale = new Vector3(1, 1, 1);
		selectObj.name = "Select" + index;
		// Putting a recreated slot back at its old sibling index keeps the layout order intact.
		selectObj.transform.SetSiblingIndex(index);
		
		this.selectedItemList[index] = selectObj;
		
		int eventIndex = index;
		selectObj.GetComponent<Button>().onClick.AddListener(() => { OnClick_SelectedItem(eventIndex); } );
	}
	
	
	/// <summary>
	/// Creates a scattered button for an item and registers it in itemList at the item's position
	/// in PickupItemList.
	/// </summary>
	private void AddItem(int itemId)
	{
		GameObject itemObj = Instantiate(ItemPrefab);
		itemObj.transform.SetParent(Items);
		itemObj.transform.localScale = new Vector3(1, 1, 1);
		
		ItemEntity itemEntity = DbData.GetItem(itemId);
		itemObj.name = "Item" + itemId;
		itemObj.GetComponent<Image>().sprite = SingletonMonoBehaviour<SpriteList>.Instance.GetItem(itemEntity.SpriteName);
		
		RectTransform rect = itemObj.GetComponent<RectTransform>();
		// x stays inside the container. For example, a container 400 wide starting at −200 and a
		// 100-wide item give x = −150 + 300 × Random.value, which lies in [−150, 150].
		float x = Items.rect.x + rect.rect.width / 2F + (Items.rect.width - rect.rect.width) * Random.value;
		float y = Items.rect.y + rect.rect.height / 2F + (Items.rect.height - rect.rect.height) * Random.value;
		rect.anchoredPosition = new Vector2(x, y);
		
		// IndexOf returns the first occurrence, so duplicate ids map to the same index.
		int eventIndex = SingletonMonoBehaviour<GameData>.Instance.PickupItemList.IndexOf(itemId);
		itemObj.GetComponent<Button>().onClick.AddListener(() => { OnClick_Item(eventIndex); } );
		
		itemList[eventIndex] = itemObj;
	}
	
	public void CloseWarningPanel()
	{
		WarningPanel.SetActive(false);		
	}
	
}
