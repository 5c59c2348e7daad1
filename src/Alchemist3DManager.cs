/*
 * Plays a timed alchemy animation: item icons spiral inward over a rotating magic circle, a flash
 * grows and fades, a monster sprite appears and fades, and then the scene changes depending on
 * IsSuccess. Start calls Init, which resets the objects and loads the item textures, and then
 * AnimationStart, which records the start time and starts the particles. FixedUpdate drives
 * everything from elapsed time, but only while the state is active. Elapsed seconds are scaled
 * into a counter f, and each effect is gated on its own range of f, so the phases overlap rather
 * than chain. Init reads ItemSpriteList, MonsterSprites and IsSuccess, so these need to be set
 * before it runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class Alchemist3DManager : MonoBehaviour {

	public Sprite[] MonsterSprites;
	public List<Sprite> ItemSpriteList;
	public Vector3 DefaultIconPos = Vector3.zero;

	private const int STATE_DEFAULT = 0;
	private const int STATE_ACTIVE = 1;
	private const int STATE_COMPLETE = 2;

	private float startTime;
	public bool IsSuccess;
	private int state = STATE_DEFAULT;

	public GameObject MagicCircle;
	public GameObject CircleEffect_c;
	public GameObject AfterEffect;
	public GameObject[] Particles;
	public float ItemR;
	/// <summary>
	/// Spiral angle in radians. It starts at 0.3 and grows every physics step by radAddition, which
	/// itself scales with f, so the spin speeds up. Init does not reset it.
	/// </summary>
	private float rad = 0.3f;
	private float radAddition = 0.005f;
	public GameObject MonsterBox_0;
	public GameObject MonsterBox_1;
	public GameObject ExplodeFlash;
	public List<GameObject> ItemObjList;
	/// <summary>
	/// Latch that makes the result sound play once, on the first step inside the monster-fade
	/// window.
	/// </summary>
	private bool playSE;

	void Start () {
		Init ();
		AnimationStart ();
	}

	public void Init(){
		MonsterBox_0.SetActive (false);
		MonsterBox_1.SetActive (false);
		ExplodeFlash.SetActive (false);
		ExplodeFlash.transform.localScale = new Vector3 (0.1f, 0.1f, 0.1f);
		ExplodeFlash.GetComponent<SpriteRenderer> ().material.color = new Color (1f, 1f, 1f, 1f);

		// Each item sprite needs an object at the same index in ItemObjList. Objects past
		// ItemSpriteList.Count keep whatever active state they already had.
		for (int i = 0; i < ItemSpriteList.Count; i++) {
			ItemObjList [i].SetActive (true);
			Texture texture = textureFromSprite (ItemSpriteList [i]);
			ItemObjList [i].transform.GetChild (0).GetComponent<MeshRenderer> ().material.mainTexture = texture;
		}

		foreach (GameObject p in Particles) {
			p.SetActive (false);
			p.GetComponent<ParticleSystem> ().Clear ();
			p.GetComponent<ParticleSystem> ().Stop ();
		}

		// The after-effect is visible only on success, but it is cleared and stopped either way.
		// AnimationStart plays it later.
		AfterEffect.SetActive (IsSuccess);
		AfterEffect.GetComponent<ParticleSystem>().Clear ();
		AfterEffect.GetComponent<ParticleSystem>().Stop ();

		MonsterBox_0.GetComponent<SpriteRenderer> ().sprite = MonsterSprites [0];
		MonsterBox_0.GetComponent<SpriteRenderer> ().material.color = new Color (1f, 1f, 1f, 1f);
		MonsterBox_1.GetComponent<SpriteRenderer> ().sprite = MonsterSprites [1];

	}

	public void AnimationStart(){
		state = STATE_ACTIVE;
		// All phase thresholds below are measured from this timestamp.
		startTime = Time.time;
		for (int i = 0; i < Particles.Length; i++) {
			Particles [i].SetActive (true);
			Particles [i].GetComponent<ParticleSystem>().Play ();
		}
		AfterEffect.GetComponent<ParticleSystem>().Play ();
	}

	void FixedUpdate(){

		float time;
		// Before AnimationStart and after completion, nothing moves.
		if (state != STATE_ACTIVE)
			return;
		
		time = Time.time - startTime;

		// f advances 57.7 units per second. For example, 1 s gives f = 57.7, and the flash
		// threshold f = 300 is reached at about 5.2 s, which lines up with the spiral cutoff
		// below.
		float f = time * 57.7f;

		if (time < 5.2f) {
			// The step size grows linearly with f, so the icons orbit faster over time. At f =
			// 100, each step adds 0.05 rad.
			radAddition = 0.0005f * f;
			rad += radAddition;
			// The orbit radius shrinks by 0.015 per unit of f from ItemR, and the icons also sink
			// by 0.008 per unit. At f = 100, the radius is ItemR − 1.5 and the drop is 0.8.
			float rr = ItemR - 0.015f * f;
			float r = rad;
			for (int i = 0; i < ItemSpriteList.Count; i++) {
				ItemObjList [i].transform.localPosition = DefaultIconPos - new Vector3 (0f, 0.008f * f, 0f) + new Vector3 (Mathf.Cos (r) * (rr), 0f, Mathf.Sin (r) * (rr));
				// Turns each icon by its own orbit angle converted to degrees, offset by 90.
				ItemObjList [i].transform.localEulerAngles = new Vector3 (0, 90f - (r / Mathf.PI) * 180f, 0f);
				// The angular gap is 2π divided by ItemObjList.Count, so the icons are evenly
				// spaced when that count matches ItemSpriteList.Count, which drives the loop.
				r += Mathf.PI * 2 / ItemObjList.Count;
			}

		}
		// The circle's yaw in degrees equals f, so it turns about 57.7 degrees per second.
		MagicCircle.transform.localEulerAngles = new Vector3 (0f, 1f*f, 0f);

		if (300f <= f && !ExplodeFlash.activeSelf) {
			ExplodeFlash.SetActive (true);
		}

		// Flash
		if (300f <= f && f < 450f) {
			// The scale grows linearly from zero at f = 300. At f = 400 it is (15, 22, 15), and
			// the growth stops at 450.
			ExplodeFlash.transform.localScale = new Vector3 (0.15f, 0.22f, 0.15f)*(f-300f);
		}

		// Monster Box
		if (400f <= f && !MonsterBox_0.activeSelf) {
			MonsterBox_0.SetActive (true);
			MonsterBox_1.SetActive (IsSuccess);
			CircleEffect_c.SetActive (false);
			foreach (GameObject obj in ItemObjList) {
				obj.SetActive (false);
			}
		}

		if (420f < f && f <= 500f) {
			// First flash fade: alpha goes from 1 at f = 420 down to 0.68 at f = 500.
			ExplodeFlash.GetComponent<SpriteRenderer> ().material.color = new Color (1f, 1f, 1f, 1f - 0.004f * (f-420f));
		}

		if (500f < f && f <= 540f) {
			// A faster second fade continues from 0.68 and reaches zero near f = 534.
			ExplodeFlash.GetComponent<SpriteRenderer> ().material.color = new Color (1f, 1f, 1f, 0.68f - 0.02f * (f-500f));
		}

		if (510f < f && f <= 560f) {
			// The first monster box fades from alpha 1 at f = 510 to 0 at f = 560.
			MonsterBox_0.GetComponent<SpriteRenderer> ().material.color = new Color (1f, 1f, 1f, 1f - 0.02f * (f-510f));
			if(playSE == false){
				if (IsSuccess) {
					SingletonMonoBehaviour<SoundManager>.Instance.StopBGM();
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("S4_se_1");
				} else {
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("S4_se_2");
					SingletonMonoBehaviour<SoundManager>.Instance.FadeOutBGM(1f, null);
				}
				playSE = true;
			};
		}



		// Past f = 800 (about 13.9 s), a scene change is requested. Setting the state to complete
		// stops FixedUpdate, so the request is made only once.
		if (f > 800f) {
			if (IsSuccess) {
				SceneUtil.SceneChange ("S5_MonsterDetail", "bgm_main", 3f, Color.white);
			} else {
				SceneUtil.SceneChange ("S6_AlchemyFail", string.Empty, 2f, 1f, Color.black);
			}
			state = STATE_COMPLETE;
		}

	}

	/// <summary>
	/// When the sprite's rect width differs from its texture width, the sprite's region is copied
	/// into a newly allocated Texture2D. Otherwise the sprite's own texture is returned. Unity's
	/// GetPixels needs the source texture to be readable.
	/// </summary>
	public static Texture2D textureFromSprite(Sprite sprite)
	{
		if(sprite.rect.width != sprite.texture.width){
			Texture2D newText = new Texture2D((int)sprite.rect.width,(int) sprite.rect.height);
			Color[] newColors = sprite.texture.GetPixels((int)sprite.textureRect.x, 
			                                             (int)sprite.textureRect.y,
			                                             (int)sprite.textureRect.width,
			                                             (int)sprite.textureRect.height );
			newText.SetPixels(newColors);
			newText.Apply();
			return newText;
		} else
			return sprite.texture;
	}
}
