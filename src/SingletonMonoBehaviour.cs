/*
 * Gives each subclass type one shared instance that is found lazily in the loaded scene and kept
 * across scene loads, and Awake removes later copies.
 */
using UnityEngine;

public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour {
	private static T localInstance;

	protected SingletonMonoBehaviour() {
	}

	//Singletonのアクセス
	public static T Instance {
		get {
			if (localInstance == null) {
				localInstance = (T)FindObjectOfType(typeof(T));
				if (localInstance == null) {
					Debug.LogError("not found: " + typeof(T));
				} else {
					Debug.Log (localInstance.GetType().Name + " instance created in " + Application.loadedLevelName + ".");
				}
			}
			return localInstance;
		}
	}

	public void Awake ()
	{
		// A component that is not the cached instance is destroyed, so AwakeAtOnce runs only on
		// the one that survives.
		if (this != Instance) {
			
			Debug.Log(this.GetType().Name + " duplicate instance destoryed in " + Application.loadedLevelName + ".");
			Destroy (this);
			return;
    	}
		DontDestroyOnLoad(this);

		AwakeAtOnce ();
	}

	protected virtual void AwakeAtOnce(){
	}
}
