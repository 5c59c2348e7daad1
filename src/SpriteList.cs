/*
 * Hands out sprites by name: most getters load them from fixed Resources folders, while buttons
 * come from the inspector-assigned ButtonList.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteList : SingletonMonoBehaviour<SpriteList>
{
	public List<Sprite> ButtonList;

    public Sprite GetSilhouette(string name)
	{
		return Resources.Load<Sprite>("Sprites/Silhouette/" + name);
	}

	public Sprite GetMonster(string name)
	{
		return Resources.Load<Sprite>("Sprites/Monster/" + name);
	}

	public Sprite GetItem(string name)
	{
		return Resources.Load<Sprite>("Sprites/Item/" + name);
	}

	public Sprite GetTicket(string name)
	{
		return Resources.Load<Sprite>("Sprites/Ticket/" + name);
	}

	public Sprite GetButton(string name)
	{
		return GetSprite(ButtonList, name);
	}

	public Sprite GetHarvestItem(string name)
	{
		return Resources.Load<Sprite>("Sprites/HarvestItem/" + name);
	}

	private Sprite GetSprite(List<Sprite> list, string name)
	{
		// Searches the list by sprite name in order; the first match wins and no match returns
		// null.
		foreach(Sprite sprite in list){
			if(sprite.name == name){
				return sprite;
			}
		}
		return null;
	}
}
