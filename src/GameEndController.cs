/*
 * Runs a tap-through ending sequence. Each tap crossfades between two overlaid images and blends
 * the background toward the next color, and a tap after the last sprite returns to the logo scene.
 * While a crossfade runs, pause blocks taps; the tween's completion callback clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class GameEndController : MonoBehaviour
{
	public List<Color>		BackColorList;
	public List<Sprite>		SpriteList;
	
	public Image			Background;
	public Image			EvenImage;
	public Image			OddImage;

	private int				touchCount;
	private bool			pause;
	
	
	void Start()
	{
		this.touchCount = 0;
		this.Background.color = BackColorList[0];
		this.EvenImage.sprite = SpriteList[0];
	}
	
	
	void Update()
	{
		if (!this.pause && Input.GetMouseButtonDown(0))
		{
			this.pause = true;
			this.touchCount++;
			
			if (SpriteList.Count <= this.touchCount)
			{
				SceneUtil.SceneChange("S0_Logo", string.Empty, 5F, Color.white);
			}
			else
			{
				// The new sprite goes on whichever image is fading in. Tap 1 loads OddImage and
				// tap 2 loads EvenImage.
				if (this.touchCount % 2 == 0)
				{
					this.EvenImage.sprite = this.SpriteList[this.touchCount];
				}
				else
				{
					this.OddImage.sprite = this.SpriteList[this.touchCount];
				}
				
				// iTween calls imageChange and OnComplete_ImageChange by name, so these strings
				// must match the method names.
				iTween.ValueTo(gameObject, iTween.Hash(
					"from", 0F,
					"to", 1F,
					"time", 3F,
					"onupdate", "imageChange",
					"oncomplete", "OnComplete_ImageChange"));
			}
		}
	}
	
	
	void imageChange(float value)
	{
		Color evenColor = EvenImage.color;
		Color oddColor = OddImage.color;
		if (this.touchCount % 2 == 0)
		{
			evenColor.a = value;
			oddColor.a = 1F - value;
		}
		else
		{
			evenColor.a = 1F - value;
			oddColor.a = value;
		}
		
		EvenImage.color = evenColor;
		OddImage.color = oddColor;
		
		// Blends from color touchCount − 1 to color touchCount. BackColorList needs at least as
		// many entries as SpriteList. At value 0.5, each channel is halfway between the two.
		Color backColor = this.BackColorList[this.touchCount - 1];
		backColor.r = backColor.r + (this.BackColorList[this.touchCount].r - backColor.r) * value;
		backColor.g = backColor.g + (this.BackColorList[this.touchCount].g - backColor.g) * value;
		backColor.b = backColor.b + (this.BackColorList[this.touchCount].b - backColor.b) * value;
		this.Background.color = backColor;
	}
	
	
	void OnComplete_ImageChange()
	{
		this.pause = false;
	}
}
