/*
 * Shows the logo scene and leaves it once, either after two seconds of fixed-update time or when
 * the mouse button is released while the fade filter is idle. The destination is the first-play
 * scene only when one is set and GameData reports a first play; otherwise it is the usual scene.
 */
using UnityEngine;

public class LogoController : MonoBehaviour
{
	public string UsualScenesName;
	public string UsualScenesBgm;
	public string FirstPlayScenesName;
	public string FirstPlayScenesBgm;

	private float elapsedTime = 0.0f;
	private float delayMoveTime       = 2.0f;
	private bool  guardDuplicate      = false;


	// Update is called once per frame
	void Update()
	{
		if(!SingletonMonoBehaviour<FadeFilter>.Instance.IsIdle){
			return;
		}

		if (Input.GetMouseButtonUp(0)) {
			MoveNext();
		}
	}

	void FixedUpdate()
	{
		this.elapsedTime += Time.fixedDeltaTime;

		if(elapsedTime >= delayMoveTime){
			MoveNext();
		}
	}

	void MoveNext()
	{
		// Both triggers can fire, and this flag lets only the first one change the scene.
		if (guardDuplicate) {
			return;
		}

		guardDuplicate = true;

		if (string.IsNullOrEmpty (FirstPlayScenesName)) {
			SceneUtil.SceneChange (UsualScenesName, UsualScenesBgm, 2.0f, Color.white, true);
		}else{
			if (SingletonMonoBehaviour<GameData>.Instance.IsFirstPlay) {
				SceneUtil.SceneChange (FirstPlayScenesName, FirstPlayScenesBgm, 2.0f, Color.white, true);
			}else{
				SceneUtil.SceneChange (UsualScenesName, UsualScenesBgm, 2.0f, Color.white, true);
			}
		}
	}
}
