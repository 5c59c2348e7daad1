// Unity エンジンの代用品（stand-in）のホスト部分: フレームを進め、マウスを押し、ボタンを押し、
// プレハブを作り、シーンを読み込む。例（example/）とテストがこれを動かす。
// 1フレーム: Start → FixedUpdate → Update → コルーチン → OnGUI → 破棄 → シーン読み込み。
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Host
	{
		/// <summary>1フレームの時間（秒）。Time.deltaTime と fixedDeltaTime はこの値</summary>
		public const float FrameTime = 0.02f;

		/// <summary>シーン名ごとに、そのシーンのオブジェクトを作る処理</summary>
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

		/// <summary>読み込んだシーンの順</summary>
		public static readonly List<string> LoadedScenes = new List<string>();

		/// <summary>ログ（Debug.Log, OpenURL など）</summary>
		public static readonly List<string> Log = new List<string>();

		/// <summary>メッセージやコルーチンの中で投げられた例外（Unity と同じくログに出して続ける）</summary>
		public static readonly List<Exception> Errors = new List<Exception>();

		/// <summary>鳴らした効果音（AudioSource.PlayOneShot）の名前</summary>
		public static readonly List<string> PlayedSounds = new List<string>();

		/// <summary>エンジンを片付けたときに呼ばれる（代用品が持つ状態を捨てるため）</summary>
		public static event Action Cleared;

		/// <summary>ログをコンソールにも出すか</summary>
		public static bool Echo;

		internal static float time;
		internal static bool mouseDown;
		internal static bool mouseUp;
		internal static Vector3 mousePosition;
		internal static string lastUrl;
		internal static string pendingLevel;

		private static readonly List<GameObject> objects = new List<GameObject>();
		private static readonly List<Object> destroyQueue = new List<Object>();
		private static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly List<KeyValuePair<int, Action>> nextFrame = new List<KeyValuePair<int, Action>>();
		private static int frameCount;
		private static readonly Dictionary<string, MethodInfo[]> methods = new Dictionary<string, MethodInfo[]>();

		/// <summary>すべてのオブジェクトを捨て、時間と入力と PlayerPrefs（メモリ上）を初期状態に戻す。
		/// dataPath を渡すと Application.persistentDataPath をそこにする。</summary>
		public static void Clear(string dataPath = null)
		{
			// アプリの終了と同じく OnDisable と OnDestroy を呼んでから捨てる
			foreach (GameObject go in objects.ToArray()) {
				foreach (Component c in go.components.ToArray()) {
					destroyComponent(c);
				}
				go.destroyed = true;
			}
			objects.Clear();
			destroyQueue.Clear();
			coroutines.Clear();
			nextFrame.Clear();
			Scenes.Clear();
			LoadedScenes.Clear();
			Log.Clear();
			Errors.Clear();
			PlayedSounds.Clear();
			time = 0f;
			frameCount = 0;
			mouseDown = mouseUp = false;
			mousePosition = Vector3.zero;
			lastUrl = null;
			pendingLevel = null;
			Application.loadedLevelName = string.Empty;
			Screen.orientation = ScreenOrientation.Portrait;
			if (dataPath != null) {
				Directory.CreateDirectory(dataPath);
				Application.persistentDataPath = dataPath;
			}
			PlayerPrefs.Unload();
			Cleared?.Invoke();
		}

		/// <summary>最後に OpenURL で開こうとしたアドレス</summary>
		public static string LastUrl { get { return lastUrl; } }

		/// <summary>シーンを今すぐ読み込む（最初のシーン用）</summary>
		public static void LoadScene(string name)
		{
			pendingLevel = name;
			loadPendingLevel();
		}

		/// <summary>UI オブジェクト（RectTransform 付き）を作る</summary>
		public static GameObject UI(string name, GameObject parent = null, params Type[] components)
		{
			var go = new GameObject(name, typeof(RectTransform));
			if (parent != null) {
				go.transform.setParentKeepLocal(parent.transform);
			}
			foreach (Type t in components) {
				go.AddComponent(t);
			}
			return go;
		}

		/// <summary>シーンの外に置くプレハブ（Instantiate されるまでメッセージも受けず、見つからない）</summary>
		public static GameObject Prefab(string name, params Type[] components)
		{
			var go = new GameObject(name, typeof(RectTransform));
			go.prefab = true;
			foreach (Type t in components) {
				go.AddComponent(t);
			}
			return go;
		}

		public static void Frame()
		{
			frameCount++;
			time += FrameTime;
			List<MonoBehaviour> list = behaviours();
			foreach (MonoBehaviour mb in list) {
				if (runnable(mb) && !mb.started) {
					mb.started = true;
					Call(mb, "Start", null, false);
				}
			}
			// Each call to Frame runs FixedUpdate exactly once, because fixedDeltaTime equals
			// deltaTime here, whereas Unity may run FixedUpdate zero or several times in one
			// rendered frame.
			foreach (string message in new[] { "FixedUpdate", "Update" }) {
				foreach (MonoBehaviour mb in list) {
					if (runnable(mb) && mb.started) {
						Call(mb, message, null, false);
					}
				}
			}
			foreach (Coroutine co in coroutines.ToArray()) {
				if (co.done) {
					continue;
				}
				if (!co.owner.gameObject.live || co.owner.destroyed) {
					co.done = true;
				} else if (co.steppedFrame < frameCount && time >= co.resumeTime && (co.waitFor == null || co.waitFor.done)) {
					step(co);
				}
			}
			coroutines.RemoveAll(c => c.done);
			// OnGUI runs once per frame here, while Unity can call it several times per frame,
			// once for each GUI event such as layout and repaint.
			foreach (MonoBehaviour mb in behaviours()) {
				if (runnable(mb) && mb.started) {
					Call(mb, "OnGUI", null, false);
				}
			}
			foreach (KeyValuePair<int, Action> action in nextFrame.ToArray()) {
				if (action.Key <= frameCount) {
					nextFrame.Remove(action);
					guard(action.Value);
				}
			}
			mouseDown = mouseUp = false;
			destroyQueued();
			loadPendingLevel();
		}

		public static void Frames(int count)
		{
			for (int i = 0; i < count; i++) {
				Frame();
			}
		}

		/// <summary>指定した秒数ぶんフレームを進める</summary>
		public static void Seconds(float seconds)
		{
			Frames((int)Math.Ceiling(seconds / FrameTime - 0.001));
		}

		/// <summary>条件が満たされるまでフレームを進める（最大 maxFrames）。満たされたら true</summary>
		public static bool Until(Func<bool> condition, int maxFrames = 3000)
		{
			for (int i = 0; i < maxFrames; i++) {
				if (condition()) {
					return true;
				}
				Frame();
			}
			return condition();
		}

		/// <summary>マウスを position で押して（1フレーム）、離す（次の1フレーム）</summary>
		public static void Tap(Vector2 position)
		{
			mousePosition = position;
			mouseDown = true;
			Frame();
			mouseUp = true;
			Frame();
		}

		public static void Tap() { Tap(mousePosition); }

		/// <summary>ボタンを押す。アクティブで押せるときだけ onClick を呼び、呼んだら true</summary>
		public static bool Click(Button button)
		{
			if (button == null || !button.gameObject.live || !button.enabled || !button.interactable) {
				return false;
			}
			guard(() => button.onClick.Invoke());
			return true;
		}

		/// <summary>次のフレームの終わりに呼ぶ（代用品が「あとで」起こすことに使う）</summary>
		public static void NextFrame(Action action)
		{
			nextFrame.Add(new KeyValuePair<int, Action>(frameCount + 1, action));
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
		}

		internal static IEnumerable<GameObject> SceneObjects()
		{
			foreach (GameObject go in objects.ToArray()) {
				if (!go.destroyed && !go.transform.root.gameObject.prefab) {
					yield return go;
				}
			}
		}

		private static List<MonoBehaviour> behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in SceneObjects()) {
				foreach (Component c in go.components) {
					if (c is MonoBehaviour mb) {
						list.Add(mb);
					}
				}
			}
			return list;
		}

		private static bool runnable(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.enabled && mb.awoken && mb.gameObject.live;
		}

		// AddComponent や Instantiate の後: シーン上でアクティブなら Awake と OnEnable
		internal static void Awaken(Component c)
		{
			if (c is MonoBehaviour mb && mb.gameObject.live) {
				if (!mb.awoken) {
					mb.awoken = true;
					Call(mb, "Awake", null, false);
				}
				if (mb.enabled && !mb.onEnableCalled && !mb.destroyed && mb.gameObject.live) {
					mb.onEnableCalled = true;
					Call(mb, "OnEnable", null, false);
				}
			}
		}

		internal static void ActiveChanged(GameObject go, bool wasLive)
		{
			foreach (GameObject g in subtree(go)) {
				foreach (Component c in g.components.ToArray()) {
					if (!(c is MonoBehaviour mb) || mb.destroyed) {
						continue;
					}
					if (g.live) {
						Awaken(mb);
					} else if (mb.onEnableCalled) {
						mb.onEnableCalled = false;
						stopAll(mb);
						Call(mb, "OnDisable", null, false);
					}
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || mb.destroyed) {
				return;
			}
			if (mb.enabled) {
				Awaken(mb);
			} else if (mb.onEnableCalled) {
				mb.onEnableCalled = false;
				Call(mb, "OnDisable", null, false);
			}
		}

		private static List<GameObject> subtree(GameObject go)
		{
			var list = new List<GameObject> { go };
			for (int i = 0; i < list.Count; i++) {
				foreach (Transform child in list[i].transform.children) {
					list.Add(child.gameObject);
				}
			}
			return list;
		}

		// 名前でメソッドを呼ぶ。値があれば引数1つのメソッドに渡す（引数なしのメソッドも呼ぶ）
		internal static object Call(MonoBehaviour mb, string name, object value, bool hasValue)
		{
			MethodInfo method = find(mb.GetType(), name, hasValue);
			if (method == null) {
				return null;
			}
			try {
				object[] args = method.GetParameters().Length == 1 ? new[] { value } : null;
				return method.Invoke(mb, args);
			} catch (TargetInvocationException e) {
				error(e.InnerException);
			} catch (ArgumentException e) {
				error(e);
			}
			return null;
		}

		internal static void Send(MonoBehaviour mb, string name, object value, bool hasValue)
		{
			if (Call(mb, name, value, hasValue) is IEnumerator routine && mb.gameObject.live) {
				StartCoroutine(mb, routine, null);
			}
		}

		private static MethodInfo find(Type type, string name, bool hasValue)
		{
			string key = type.FullName + ":" + name;
			if (!methods.TryGetValue(key, out MethodInfo[] found)) {
				var list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (m.Name == name && m.GetParameters().Length <= 1) {
							list.Add(m);
						}
					}
				}
				found = list.ToArray();
				methods[key] = found;
			}
			MethodInfo none = null;
			foreach (MethodInfo m in found) {
				int count = m.GetParameters().Length;
				if (count == 1 && hasValue) {
					return m;
				}
				if (count == 0 && none == null) {
					none = m;
				}
			}
			return none;
		}

		private static void error(Exception e)
		{
			Errors.Add(e);
			Debug.LogError(e.GetType().Name + ": " + e.Message);
		}

		private static void guard(Action action)
		{
			try {
				action();
			} catch (Exception e) {
				error(e);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			step(co);
			if (!co.done) {
				coroutines.Add(co);
			}
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine co in coroutines) {
				if (co.owner == owner && co.methodName == methodName) {
					co.done = true;
				}
			}
		}

		internal static void stopAll(MonoBehaviour owner)
		{
			foreach (Coroutine co in coroutines) {
				if (co.owner == owner) {
					co.done = true;
				}
			}
		}

		// 次の yield まで進め、何を待つかを決める
		private static void step(Coroutine co)
		{
			co.steppedFrame = frameCount;
			bool more;
			try {
				more = co.routine.MoveNext();
			} catch (Exception e) {
				error(e);
				more = false;
			}
			if (!more) {
				co.done = true;
				return;
			}
			object current = co.routine.Current;
			co.waitFor = null;
			co.resumeTime = 0f;
			if (current is WaitForSeconds wait) {
				co.resumeTime = time + wait.seconds;
			} else if (current is Coroutine other) {
				co.waitFor = other;
			} else if (current is IEnumerator nested) {
				co.waitFor = StartCoroutine(co.owner, nested, null);
			}
		}

		internal static void QueueDestroy(Object obj)
		{
			if (!obj.destroyPending) {
				obj.destroyPending = true;
				destroyQueue.Add(obj);
			}
		}

		private static void destroyQueued()
		{
			Object[] queue = destroyQueue.ToArray();
			destroyQueue.Clear();
			foreach (Object obj in queue) {
				if (obj.destroyed) {
					continue;
				}
				if (obj is GameObject go) {
					destroyTree(go);
				} else if (obj is Component c && !(c is Transform)) {
					destroyComponent(c);
					c.gameObject.components.Remove(c);
				}
			}
		}

		private static void destroyTree(GameObject go)
		{
			List<GameObject> tree = subtree(go);
			foreach (GameObject g in tree) {
				foreach (Component c in g.components.ToArray()) {
					destroyComponent(c);
				}
			}
			foreach (GameObject g in tree) {
				g.destroyed = true;
				objects.Remove(g);
			}
			go.transform.setParentKeepLocal(null);
		}

		private static void destroyComponent(Component c)
		{
			if (c is MonoBehaviour mb && !mb.destroyed) {
				if (mb.onEnableCalled) {
					mb.onEnableCalled = false;
					stopAll(mb);
					Call(mb, "OnDisable", null, false);
				}
				if (mb.awoken) {
					Call(mb, "OnDestroy", null, false);
				}
				stopAll(mb);
			}
			c.destroyed = true;
		}

		// シーン切替: DontDestroyOnLoad のもの以外を破棄し、新しいシーンのオブジェクトを作る
		private static void loadPendingLevel()
		{
			if (pendingLevel == null) {
				return;
			}
			string level = pendingLevel;
			pendingLevel = null;
			foreach (GameObject go in SceneObjects()) {
				if (go.transform.parent == null && !go.persistent && !go.destroyed) {
					destroyTree(go);
				}
			}
			Application.loadedLevelName = level;
			LoadedScenes.Add(level);
			Debug.Log("LoadLevel: " + level);
			if (Scenes.TryGetValue(level, out Action build)) {
				build();
			}
		}

		// Instantiate: 子とコンポーネントごと複製し、複製の中を指す参照は複製を指すようにする
		internal static Object Clone(Object original)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = cloneTree(source, null, map);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map) {
				if (pair.Key is Component from) {
					copyFields(from, (Component)pair.Value, map);
				}
			}
			foreach (GameObject g in subtree(copy)) {
				foreach (Component c in g.components.ToArray()) {
					Awaken(c);
				}
			}
			return map[original];
		}

		private static GameObject cloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			go.active = source.active;
			go.transform.setParentKeepLocal(parent);
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (Component c in source.components) {
				if (c is Transform || c.destroyed) {
					continue;
				}
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				go.attach(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children) {
				cloneTree(child.gameObject, go.transform, map);
			}
			return go;
		}

		// Unity の保存対象と同じく、public か [SerializeField] のフィールドを写す（エンジン側は NonSerialized 以外すべて）
		private static void copyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType) {
				bool engine = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) {
						continue;
					}
					if (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) {
						f.SetValue(to, remap(f.GetValue(from), map));
					}
				}
			}
		}

		private static object remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) {
				return map.TryGetValue(o, out Object mapped) ? mapped : o;
			}
			if (value is Array array) {
				var copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) {
					copy.SetValue(remap(copy.GetValue(i), map), i);
				}
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType) {
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) {
					copy.Add(remap(item, map));
				}
				return copy;
			}
			return value;
		}
	}
}
