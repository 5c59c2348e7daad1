// Unity エンジンの代用品（stand-in）: UnityEngine.UI と UnityEngine.Events の部品（スクリプトが使うメンバーだけ）。
// 描画も入力の当たり判定もしない。ボタンは Host.Click で押す。
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		private readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { listeners.Add(call); }

		public void Invoke()
		{
			foreach (UnityAction call in listeners.ToArray()) {
				call();
			}
		}
	}

	public class UnityEvent<T0>
	{
		private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in listeners.ToArray()) {
				call(arg0);
			}
		}
	}
}

namespace UnityEngine.EventSystems
{
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : Behaviour
	{
		public Color color = Color.white;

		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	/// <summary>
	/// image here is the same object's Image and has no setter; Unity's image is targetGraphic as
	/// Image, and it can be set.
	/// </summary>
	public class Selectable : Behaviour
	{
		public bool interactable = true;

		// 同じオブジェクトの Image
		public Image image { get { return GetComponent<Image>(); } }
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		// 複製されたボタンにはリスナーがない
		[NonSerialized] public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		/// <summary>
		/// A plain field here; Unity's isOn setter also invokes onValueChanged.
		/// </summary>
		public bool isOn;
	}

	public class InputField : Selectable
	{
		public class SubmitEvent : UnityEvent<string>
		{
		}

		public string text = string.Empty;

		[NonSerialized] public SubmitEvent onEndEdit = new SubmitEvent();
	}

	public class ScrollRect : Behaviour
	{
		public RectTransform content;
		public bool horizontal = true;
		public bool vertical = true;
	}

	public class LayoutElement : Behaviour
	{
		public float minWidth;
		public float minHeight;
	}

	// 並べる計算はしない（余白と間隔を持つだけ）
	public abstract class HorizontalOrVerticalLayoutGroup : Behaviour
	{
		public RectOffset padding = new RectOffset();
		public float spacing;
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}
}
