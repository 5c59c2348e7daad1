/*
 * Pages through tutorial images with next and previous buttons, hides the ad banners while
 * enabled, and leaves for the previous scene when paging past the last image or closing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class TutorialController : MonoBehaviour
{
	public Image				Background;
	public Button				PrevButton;
	public List<Sprite>			TutorialImageList;
	
	private int					pageIndex;
	
	public string				PageClickSe;
	public string				CloseClickSe;
	
	
	void Start()
	{
		this.pageIndex = 0;
		// TutorialImageList needs at least one image.
		Background.sprite = TutorialImageList[pageIndex];
		
		PrevButton.interactable = false;
	}
	
	
	void OnEnable()
	{
		GameObject adObj = GameObject.Find("AdMobUtility");
		if (null != adObj)
		{
			AdMobUtility utility = adObj.GetComponent<AdMobUtility>();
			if (null != utility)
			{
				// Both banners are hidden here and shown again in OnDisable. Both steps are
				// skipped silently if the ad object or its component is absent.
				utility.HideBanner(AdmobPosition.BOTTOM);
				utility.HideBanner(AdmobPosition.TOP);
			}	
		}
	}
	
	
	void OnDisable()
	{
		GameObject adObj = GameObject.Find("AdMobUtility");
		if (null != adObj)
		{
			AdMobUtility utility = adObj.GetComponent<AdMobUtility>();
			if (null != utility)
			{
				utility.ShowBanner(AdmobPosition.BOTTOM);
				utility.ShowBanner(AdmobPosition.TOP);
			}	
		}
	}
	
	
	public void OnClick_NextButton()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(PageClickSe);
		
		this.pageIndex++;
		
		PrevButton.interactable = true;
		// Paging past the last image leaves pageIndex equal to Count, so the scene changes instead
		// of the list being indexed.
		if (this.pageIndex < TutorialImageList.Count)
		{
			Background.sprite = TutorialImageList[pageIndex];
		}
		else
		{
			SceneChange();
		}
	}
	
	
	public void OnClick_PrevButton()
	{
		if (0 < this.pageIndex)
		{
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(PageClickSe);
			
			this.pageIndex--;
			Background.sprite = TutorialImageList[pageIndex];
			
			// Previous is disabled again on the first page.
			if (this.pageIndex <= 0)
			{
				PrevButton.interactable = false;
			}
		}
	}
	
	
	public void OnClick_CloseButton()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(CloseClickSe);
		SceneChange();
	}
	
	
	private void SceneChange()
	{
		// Returning to the story scene passes its own music and flag; every other scene uses the
		// single-argument overload.
		if ("S9_Story".Equals(SceneUtil.PreviousScene))
		{
			SceneUtil.SceneChange("S9_Story", "S9_bgm_1", false);
		}
		else
		{
			SceneUtil.SceneChange(SceneUtil.PreviousScene);
		}
	}
}
