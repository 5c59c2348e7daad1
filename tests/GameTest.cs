/*
 * Sets up and checks every game test. The constructor gives the shared engine a fresh save folder,
 * clears the scene-change history, creates the resident managers and loads saved data, and Dispose
 * fails the test if any error reached Host.Errors in the meantime. Build creates a controller on
 * an inactive object, lets Wire fill its empty public fields through Make (recursively for nested
 * behaviours) and then the optional setup, and activates it last so Awake sees the filled fields.
 * Child and Row add named children to prefabs, and Find, Private and Call reach objects and
 * members by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// エンジンは一つなので、テストは並べて走らせない
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// 各テストは片付けたエンジンと自分の保存先から始め、最初のシーン（S0_Logo）と同じく常駐オブジェクトを作り、
/// タイトルと同じくセーブデータを読む。終わりに、メッセージの中で例外がなかったことを確かめる。
/// </summary>
public abstract class GameTest : IDisposable
{
	/// <summary>
	/// xUnit makes a new instance for each test, so a new GUID here gives every test its own folder
	/// under the temp directory.
	/// </summary>
	protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "alchemist-tests", Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		// The order matters: the folder is cleared before the managers exist, and Data only
		// returns the GameData singleton once CreateManagers has made it, so Load must come last.
		Host.Clear(DataPath);
		SceneUtil.PreviousScene = null;
		SceneUtil.PreviousBgm = null;
		Boot.CreateManagers();
		Data.Load();
	}

	public virtual void Dispose()
	{
		// Runs after each test, so an error recorded during the test fails it here even when every
		// assertion passed.
		Assert.Empty(Host.Errors);
	}

	protected static GameData Data { get { return SingletonMonoBehaviour<GameData>.Instance; } }
	protected static DbData Db { get { return SingletonMonoBehaviour<DbData>.Instance; } }
	protected static SoundManager Sound { get { return SingletonMonoBehaviour<SoundManager>.Instance; } }
	/// <summary>
	/// The fade filter reports idle once a fade has finished, and tests wait on this to know a
	/// fading scene change is over.
	/// </summary>
	protected static bool Faded { get { return SingletonMonoBehaviour<FadeFilter>.Instance.IsIdle; } }

	/// <summary>previous のシーンから scene に入ったことにする（シーンのオブジェクトはテストが作る）</summary>
	protected static void Enter(string scene, string previous = null)
	{
		Host.LoadScene(scene);
		SceneUtil.PreviousScene = previous;
	}

	/// <summary>コントローラと、その public フィールドが指すオブジェクトを作る（フィールドを入れてから Awake）</summary>
	protected static T Build<T>(Action<T> setup = null, GameObject parent = null) where T : MonoBehaviour
	{
		GameObject go = Host.UI(typeof(T).Name, parent);
		// Unity calls Awake when the object first becomes active, so keeping it inactive lets Wire
		// and setup fill the fields before Awake reads them.
		go.SetActive(false);
		T c = go.AddComponent<T>();
		// Wire runs before setup, so setup can replace or reconfigure the generated objects.
		Wire(c, go);
		setup?.Invoke(c);
		go.SetActive(true);
		return c;
	}

	private static void Wire(object target, GameObject parent)
	{
		foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			object value = f.GetValue(target);
			// Only public instance fields that are null or an empty list get filled; values
			// already set by field initializers are kept.
			if (value == null || (value is IList list && list.Count == 0)) {
				// Make returns null for types it does not handle, and those fields are left as
				// they were.
				object made = Make(f.FieldType, f.Name, parent);
				if (made != null) {
					f.SetValue(target, made);
				}
			}
		}
	}

	private static object Make(Type t, string name, GameObject parent)
	{
		if (t == typeof(Sprite)) {
			// Resources.Load returns null when no sprite has that name, so the field simply stays
			// empty.
			return Resources.Load<Sprite>("Sprites/" + name);
		}
		if (t == typeof(GameObject)) {
			// Fields whose names end in Prefab get a separate prefab object; any other GameObject
			// field becomes an Image child of parent.
			return name.EndsWith("Prefab") ? Host.Prefab(name, typeof(Image)) : Host.UI(name, parent, typeof(Image));
		}
		if (t == typeof(Transform) || t == typeof(RectTransform)) {
			return Host.UI(name, parent).transform;
		}
		if (typeof(MonoBehaviour).IsAssignableFrom(t)) {
			GameObject go = Host.UI(name, parent);
			Component c = go.AddComponent(t);
			// Behaviours are wired recursively under their own object, so nested controllers get
			// their fields as well.
			Wire(c, go);
			return c;
		}
		if (typeof(Component).IsAssignableFrom(t)) {
			// Selectables such as Button get an Image added before them, so the control has a
			// graphic.
			GameObject go = Host.UI(name, parent, typeof(Selectable).IsAssignableFrom(t) ? new[] { typeof(Image), t } : new[] { t });
			return go.GetComponent(t);
		}
		if (t.IsArray && t.GetElementType() == typeof(Sprite)) {
			// Sprite arrays get two sprites: a field named Icons loads Sprites/Icons0 and
			// Sprites/Icons1.
			return new[] { Resources.Load<Sprite>("Sprites/" + name + "0"), Resources.Load<Sprite>("Sprites/" + name + "1") };
		}
		// Lists of a reference type other than string get three elements, each made by Make with
		// an index suffix, e.g. a List<GameObject> named Items gives Items0, Items1 and Items2.
		if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && !t.GetGenericArguments()[0].IsValueType && t.GetGenericArguments()[0] != typeof(string)) {
			var list = (IList)Activator.CreateInstance(t);
			for (int i = 0; i < 3; i++) {
				list.Add(Make(t.GetGenericArguments()[0], name + i, parent));
			}
			return list;
		}
		return null;
	}

	/// <summary>path（"Frame/Name"）の子を作る。途中のものも作る</summary>
	protected static GameObject Child(GameObject parent, string path, params Type[] components)
	{
		GameObject current = parent;
		string[] parts = path.Split('/');
		for (int i = 0; i < parts.Length; i++) {
			Transform found = current.transform.FindChild(parts[i]);
			// Existing children are reused at every step; only a newly made last part gets the
			// requested components, so for Frame/Name an existing Frame is kept and only Name is
			// made.
			current = found != null ? found.gameObject : Host.UI(parts[i], current, i == parts.Length - 1 ? components : new Type[0]);
		}
		return current;
	}

	/// <summary>行のプレハブ: 子に Name/Price（Text）, Image（Image）, ボタン（Button）など</summary>
	protected static GameObject Row(GameObject prefab, string[] texts, string[] images, string[] buttons)
	{
		foreach (string n in texts) { Child(prefab, n, typeof(Text)); }
		foreach (string n in images) { Child(prefab, n, typeof(Image)); }
		foreach (string n in buttons) { Child(prefab, n, typeof(Image), typeof(Button)); }
		return prefab;
	}

	protected static T Find<T>(string path) where T : Component
	{
		return GameObject.Find(path).GetComponent<T>();
	}

	protected static T Private<T>(object target, string field)
	{
		// Without FlattenHierarchy, GetField finds only fields on the runtime type itself; private
		// fields of base classes are not found.
		return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
	}

	/// <summary>メソッド（Unity のボタンが呼ぶもの）を名前で呼ぶ</summary>
	protected static void Call(object target, string method, params object[] args)
	{
		// Reflection Invoke wraps any exception the method throws in a TargetInvocationException.
		target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);
	}
}
