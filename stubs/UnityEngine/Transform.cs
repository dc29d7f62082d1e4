// Stand-in for the Unity engine: Transform and RectTransform as a plain tree of values (no layout engine).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> kids = new List<Transform>();
		[SerializeField] Vector3 m_LocalPosition;
		[SerializeField] Quaternion m_LocalRotation = Quaternion.identity;
		[SerializeField] Vector3 m_LocalScale = Vector3.one;

		public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
		public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
		public Vector3 lossyScale => parentT == null ? m_LocalScale : Vector3.Scale(parentT.lossyScale, m_LocalScale);
		// position = parent's position + localPosition scaled by the parent's scale (rotation is kept as a value only)
		public Vector3 position
		{
			get => parentT == null ? m_LocalPosition : parentT.position + Vector3.Scale(parentT.lossyScale, m_LocalPosition);
			set => m_LocalPosition = parentT == null ? value : div(value - parentT.position, parentT.lossyScale);
		}
		public Quaternion rotation
		{
			get => parentT == null ? m_LocalRotation : parentT.rotation * m_LocalRotation;
			set => m_LocalRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
		}
		static Vector3 div(Vector3 a, Vector3 s) => new Vector3(s.x == 0 ? 0 : a.x / s.x, s.y == 0 ? 0 : a.y / s.y, s.z == 0 ? 0 : a.z / s.z);

		/// <summary>
		/// Adds v along world axes, unlike Unity's Translate(Vector3), which defaults to Space.Self
		/// and turns v by the object's rotation first, so the two agree only while the rotation is
		/// the identity.
		/// </summary>
		public void Translate(Vector3 v) => position += v;
		public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
		public void Rotate(Vector3 eulers) => m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulers);

		public Transform parent { get => parentT; set => SetParent(value, true); }
		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position, sc = lossyScale; Quaternion rot = rotation;
			World.reparent(this, p);
			if (worldPositionStays)
			{
				position = pos; rotation = rot;
				m_LocalScale = p == null ? sc : div(sc, p.lossyScale);
			}
		}
		public int childCount => kids.Count;
		public Transform GetChild(int index) => kids[index];

		// by child name or by a path of names joined by '/'
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				if (part == "" || part == ".") continue;
				if (part == "..") { t = t.parentT; if (t == null) return null; continue; }
				Transform found = null;
				foreach (Transform k in t.kids) if (k.go.name == part && !k.go.destroyed) { found = k; break; }
				if (found == null) return null;
				t = found;
			}
			return t;
		}
		public Transform FindChild(string n) => Find(n);
		public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();
	}

	public class RectTransform : Transform
	{
		[SerializeField] Vector2 m_SizeDelta = new Vector2(100, 100);
		// anchoredPosition is the x and y of localPosition (anchors at the parent's centre)
		public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
		public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
	}
}
