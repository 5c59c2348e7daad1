// Unity エンジンの代用品（stand-in）: Transform と RectTransform。
// 位置は親の位置とスケールから求める（子の位置に親の回転は掛けない）。
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Multiplies the parent scales axis by axis and ignores rotation, whereas Unity's lossyScale
	/// also takes the parents' rotations into account.
	/// </summary>
	public class Transform : Component
	{
		[NonSerialized] internal Transform parentTransform;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent { get { return parentTransform; } }

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		public Vector3 lossyScale
		{
			get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition); }
			set { localPosition = parentTransform == null ? value : divide(value - parentTransform.position, parentTransform.lossyScale); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
		}

		/// <summary>
		/// Only a setter in this stub; Unity's localEulerAngles can also be read back.
		/// </summary>
		public Vector3 localEulerAngles
		{
			set { localRotation = Quaternion.Euler(value); }
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
		}

		// ワールド上の位置と大きさを保ったまま親を替える
		public void SetParent(Transform newParent)
		{
			Vector3 world = position;
			Vector3 scale = lossyScale;
			setParentKeepLocal(newParent);
			position = world;
			localScale = newParent == null ? scale : divide(scale, newParent.lossyScale);
		}

		internal void setParentKeepLocal(Transform newParent)
		{
			if (parentTransform != null) {
				parentTransform.children.Remove(this);
			}
			parentTransform = newParent;
			if (newParent != null) {
				newParent.children.Add(this);
			}
		}

		public void SetSiblingIndex(int index)
		{
			// A transform with no parent is left where it is in this stub, unlike Unity, which
			// reorders it among the scene's root objects.
			if (parentTransform == null) {
				return;
			}
			List<Transform> list = parentTransform.children;
			list.Remove(this);
			list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
		}

		// このTransformの下をパス（"Frame/Item"）で探す。非アクティブな子も見つかる
		public Transform FindChild(string path)
		{
			Transform current = this;
			foreach (string part in path.Split('/')) {
				Transform next = null;
				foreach (Transform child in current.children) {
					if (child.name == part) {
						next = child;
						break;
					}
				}
				if (next == null) {
					return null;
				}
				current = next;
			}
			return current;
		}

		internal virtual void CopyPlace(Transform source)
		{
			localPosition = source.localPosition;
			localScale = source.localScale;
			localRotation = source.localRotation;
			if (source.parentTransform != null) {
				int index = source.parentTransform.children.IndexOf(source);
				source.parentTransform.children[index] = this;
				parentTransform = source.parentTransform;
			}
			children = source.children;
			foreach (Transform child in children) {
				child.parentTransform = this;
			}
		}

		private static Vector3 divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}
	}

	// アンカーは位置には効かず、大きさだけに効く（anchoredPosition は localPosition の x, y）
	public sealed class RectTransform : Transform
	{
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100f, 100f);

		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		public Rect rect
		{
			get {
				float width = sizeDelta.x;
				float height = sizeDelta.y;
				if (parent is RectTransform p) {
					Rect pr = p.rect;
					width += pr.width * (anchorMax.x - anchorMin.x);
					height += pr.height * (anchorMax.y - anchorMin.y);
				}
				return new Rect(-pivot.x * width, -pivot.y * height, width, height);
			}
		}

		internal override void CopyPlace(Transform source)
		{
			base.CopyPlace(source);
			if (source is RectTransform r) {
				anchorMin = r.anchorMin;
				anchorMax = r.anchorMax;
				pivot = r.pivot;
				sizeDelta = r.sizeDelta;
			}
		}
	}
}
