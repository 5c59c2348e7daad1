/*
 * Prepares the alchemy animation and settles the attempt before it plays. It hands the animation
 * the monster's trial silhouette and full sprite, plus sprites for the filled slots; it then
 * decides success, updates GameData accordingly, consumes the slotted items, and saves.
 */
using UnityEngine;
using System.Collections.Generic;

public class AlchemyPracticeController : MonoBehaviour
{
	public GameObject AlchemyAnimation;

	void Start ()
	{

		Alchemist3DManager alchemist = AlchemyAnimation.GetComponent<Alchemist3DManager>();

		MonsterEntity monsterEntity = DbData.GetMonster (SingletonMonoBehaviour<GameData>.Instance.CurrentMonster);
		// MonsterSprites must already hold at least two entries, because they are overwritten in
		// place.
		alchemist.MonsterSprites[0] = SingletonMonoBehaviour<SpriteList>.Instance.GetSilhouette(monsterEntity.SilhouetteTrial);
		
		alchemist.MonsterSprites[1] = SingletonMonoBehaviour<SpriteList>.Instance.GetMonster(monsterEntity.SpriteName);
		
		alchemist.ItemSpriteList = new List<Sprite> ();

		foreach (int setItemId in SingletonMonoBehaviour<GameData>.Instance.SetItemList)
		{
			if (setItemId.Equals(0))
				{ continue; }
			
			ItemEntity itemEntity = DbData.GetItem(setItemId);
			alchemist.ItemSpriteList.Add(SingletonMonoBehaviour<SpriteList>.Instance.GetItem(itemEntity.SpriteName));
		}
		
		if (isSuccess(monsterEntity))
		{
			alchemist.IsSuccess = true;
			SingletonMonoBehaviour<GameData>.Instance.SelectedMonster = 0;
		}
		else
		{
			alchemist.IsSuccess = false;
			SingletonMonoBehaviour<GameData>.Instance.Experience += monsterEntity.FailExp;
		}
		
		// Each slot id, including 0 for empty slots, is removed once from ItemList and once from
		// PickupItemList. List.Remove drops only the first match.
		foreach (int setItem in SingletonMonoBehaviour<GameData>.Instance.SetItemList)
		{
			SingletonMonoBehaviour<GameData>.Instance.ItemList.Remove(setItem);
			SingletonMonoBehaviour<GameData>.Instance.PickupItemList.Remove(setItem);
		}
		SingletonMonoBehaviour<GameData>.Instance.SetItemList = new List<int>();
		
		SingletonMonoBehaviour<GameData>.Instance.Save();
	}
	
	
	/// <summary>
	/// Succeeds only when the slot count equals the recipe length and every recipe id appears among
	/// the slots. For example, a recipe of "3,7" with slots [7,3] passes, while [3,0] fails.
	/// </summary>
	private bool isSuccess(MonsterEntity monster)
	{
		string[] itemArray = monster.Item.Split(',');
		if (itemArray.Length == SingletonMonoBehaviour<GameData>.Instance.SetItemList.Count)
		{
			foreach (string str in itemArray)
			{
				if (!SingletonMonoBehaviour<GameData>.Instance.SetItemList.Contains(int.Parse(str)))
					{ return false; }
			}
			return true;
		}
		
		return false;
	}
}
