// Unity エンジンの代用品（stand-in）: Object, GameObject, Component, Behaviour, MonoBehaviour。
// メッセージ（Awake, Start, Update ...）は名前で探した private メソッドを Host が呼ぶ。
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] internal bool destroyPending;
		[NonSerialized] private string objectName;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		// 破棄済みのオブジェクトは Unity と同じく null と等しい
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull) {
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return o != null; }

		public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		/// <summary>
		/// Only the short type name is used here, whereas Unity prints the namespace-qualified type
		/// name, as in "Cube (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		// 破棄はフレームの終わりに行われる
		public static void Destroy(Object obj)
		{
			if (obj != null) {
				Host.QueueDestroy(obj);
			}
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Host.Clone(original);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) {
				go.transform.root.gameObject.persistent = true;
			}
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Host.SceneObjects()) {
				if (!go.activeInHierarchy) {
					continue;
				}
				foreach (Component c in go.components) {
					if (type.IsInstanceOfType(c) && c != null) {
						return c;
					}
				}
			}
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal bool persistent;
		[NonSerialized] internal bool prefab;
		[NonSerialized] internal bool active = true;
		[NonSerialized] private Transform transformComponent;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
			transformComponent = rect ? new RectTransform() : new Transform();
			attach(transformComponent);
			Host.Register(this);
			foreach (Type t in components) {
				if (t != typeof(RectTransform) && t != typeof(Transform)) {
					AddComponent(t);
				}
			}
		}

		public Transform transform { get { return transformComponent; } }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get {
				for (Transform t = transformComponent; t != null; t = t.parent) {
					if (!t.gameObject.active) {
						return false;
					}
				}
				return true;
			}
		}

		// シーン上にあり（プレハブでも破棄済みでもない）、メッセージを受け取れるか
		internal bool live { get { return !destroyed && !transformComponent.root.gameObject.prefab && activeInHierarchy; } }

		public void SetActive(bool value)
		{
			if (active == value) {
				return;
			}
			bool was = live;
			active = value;
			Host.ActiveChanged(this, was);
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in components) {
				if (c is T found && !c.destroyed) {
					return found;
				}
			}
			return null;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) {
				if (type.IsInstanceOfType(c) && !c.destroyed) {
					return c;
				}
			}
			return null;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform) && !(transformComponent is RectTransform)) {
				var rect = new RectTransform();
				rect.CopyPlace(transformComponent);
				components[components.IndexOf(transformComponent)] = rect;
				rect.gameObject = this;
				transformComponent = rect;
				return rect;
			}
			var c = (Component)Activator.CreateInstance(type, true);
			attach(c);
			Host.Awaken(c);
			return c;
		}

		internal void attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
		}

		// 名前で呼ぶ。受け手がなければ無視し、IEnumerator を返すメソッドはコルーチンとして始める
		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component c in components.ToArray()) {
				if (c is MonoBehaviour mb && !mb.destroyed) {
					Host.Send(mb, methodName, value, value != null);
				}
			}
		}

		// 名前、またはルートからのパス（"Canvas/Table/List"）で探す。非アクティブは見つからない
		public static GameObject Find(string name)
		{
			if (name.Contains("/")) {
				string[] parts = name.TrimStart('/').Split('/');
				foreach (GameObject go in Host.SceneObjects()) {
					if (go.transform.parent == null && go.name == parts[0] && go.activeInHierarchy) {
						Transform t = go.transform.FindChild(string.Join("/", parts, 1, parts.Length - 1));
						if (t != null && t.gameObject.activeInHierarchy) {
							return t.gameObject;
						}
					}
				}
				return null;
			}
			foreach (GameObject go in Host.SceneObjects()) {
				if (go.name == name && go.activeInHierarchy) {
					return go;
				}
			}
			return null;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject owner;

		public GameObject gameObject
		{
			get { return owner; }
			internal set { owner = value; }
		}

		public Transform transform { get { return owner.transform; } }

		public override string name
		{
			get { return owner.name; }
			set { owner.name = value; }
		}

		public T GetComponent<T>() where T : class { return owner.GetComponent<T>(); }

		public void SendMessage(string methodName, object value = null) { owner.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		[NonSerialized] private bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set {
				if (isEnabled == value) {
					return;
				}
				isEnabled = value;
				Host.EnabledChanged(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;
		[NonSerialized] internal bool onEnableCalled;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Host.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			var routine = Host.Call(this, methodName, null, false) as IEnumerator;
			return routine == null ? null : Host.StartCoroutine(this, routine, methodName);
		}

		// 名前で始めたコルーチンだけを止める
		public void StopCoroutine(string methodName)
		{
			Host.StopCoroutines(this, methodName);
		}

		public void StopAllCoroutines()
		{
			Host.stopAll(this);
		}
	}

	public class YieldInstruction
	{
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal float resumeTime;
		internal int steppedFrame;
		internal Coroutine waitFor;
		internal bool done;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		/// <summary>
		/// The min and max arguments are discarded in this stub, while Unity's RangeAttribute keeps
		/// them in its min and max fields.
		/// </summary>
		public RangeAttribute(float min, float max) { }
	}
}
