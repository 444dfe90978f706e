// Stand-in for Unity (UnityEngine): Transform and RectTransform, the object hierarchy and its TRS maths.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;
		internal Transform p;
		internal readonly List<Transform> kids = new();
		public Vector3 localPosition { get => lp; set => lp = value; }
		public Quaternion localRotation { get => lr; set => lr = value; }
		public Vector3 localScale { get => ls; set => ls = value; }
		public Vector3 position { get => p is null ? lp : p.TransformPoint(lp); set => lp = p is null ? value : p.InverseTransformPoint(value); }
		public Quaternion rotation { get => p is null ? lr : p.rotation * lr; set => lr = p is null ? value : Quaternion.Inverse(p.rotation) * value; }
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		/// <summary>
		/// A plain componentwise product of scales; Unity's lossyScale also reflects rotated
		/// parents with non-uniform scale, so the two can differ there.
		/// </summary>
		public Vector3 lossyScale => p is null ? ls : Vector3.Scale(p.lossyScale, ls);
		public Vector3 up => rotation * Vector3.up;
		public Vector3 right => rotation * Vector3.right;
		public Transform parent { get => p; set => SetParent(value); }
		public Transform root => p is null ? this : p.root;
		public int childCount => kids.Count;
		public Transform GetChild(int index) => kids[index];
		public Transform Find(string name) {
			var t = this;
			foreach (var s in name.Split('/')) if ((t = t.kids.Find(k => k.name == s)) is null) return null;
			return t;
		}
		public Transform FindChild(string name) => Find(name);
		public IEnumerator GetEnumerator() { for (int i = 0; i < kids.Count; i++) yield return kids[i]; }
		public int GetSiblingIndex() => p is null ? 0 : p.kids.IndexOf(this);
		public void SetSiblingIndex(int index) { if (p is null) return; p.kids.Remove(this); p.kids.Insert(Mathf.Clamp(index, 0, p.kids.Count), this); }
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
		public void SetParent(Transform parent, bool worldPositionStays = true) {
			if (ReferenceEquals(parent, p)) return;
			Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
			p?.kids.Remove(this);
			p = parent;
			parent?.kids.Add(this);
			if (worldPositionStays) { position = wp; rotation = wr; ls = parent is null ? ws : Div(ws, parent.lossyScale); }
		}
		public void Rotate(Vector3 eulers) => lr *= Quaternion.Euler(eulers);
		public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
		public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);
		public Vector3 TransformPoint(Vector3 v) { var w = lp + lr * Vector3.Scale(ls, v); return p is null ? w : p.TransformPoint(w); }
		public Vector3 InverseTransformPoint(Vector3 v) { if (!(p is null)) v = p.InverseTransformPoint(v); return Div(Quaternion.Inverse(lr) * (v - lp), ls); }
		static Vector3 Div(Vector3 a, Vector3 b) => new(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
	}

	public class RectTransform : Transform {
		public Vector2 sizeDelta;
		/// <summary>
		/// Reads and writes localPosition's x and y directly here, ignoring the anchors and pivot
		/// that Unity measures anchoredPosition from.
		/// </summary>
		public Vector2 anchoredPosition { get => lp; set => lp = new Vector3(value.x, value.y, lp.z); }
	}
}
