// Stand-in for the Unity engine: Transform and RectTransform (hierarchy, names, positions).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform parentTransform;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();
		[NonSerialized] Vector3 localPos;

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get { return parentTransform == null ? this : parentTransform.root; }
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 world = position;
			Detach();
			if (p != null) AttachTo(p);
			else if (!owner.isAsset) Player.roots.Add(owner);
			if (worldPositionStays) position = world;
			Lifecycle.Refresh(owner);
		}

		internal void Detach()
		{
			if (parentTransform != null) parentTransform.children.Remove(this);
			else Player.roots.Remove(owner);
			parentTransform = null;
		}

		internal void AttachTo(Transform p)
		{
			parentTransform = p;
			p.children.Add(this);
		}

		internal void CopyFrom(Transform src)
		{
			localPos = src.localPos;
			localScale = src.localScale;
			localEulerAngles = src.localEulerAngles;
			if (this is RectTransform r && src is RectTransform s) r.CopyRect(s);
		}

		List<Transform> Siblings
		{
			get { return parentTransform != null ? parentTransform.children : null; }
		}

		public int GetSiblingIndex()
		{
			List<Transform> s = Siblings;
			return s != null ? s.IndexOf(this) : Player.roots.IndexOf(owner);
		}

		public void SetSiblingIndex(int index)
		{
			List<Transform> s = Siblings;
			// A root object keeps its place in this stub, while Unity moves it among the scene's
			// root objects.
			if (s == null) return;
			s.Remove(this);
			s.Insert(Math.Max(0, Math.Min(index, s.Count)), this);
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		/// <summary>"a/b" paths, over inactive children too.</summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children)
					if (c.owner.name == part && !c.owner.destroyed) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string path)
		{
			return Find(path);
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}

		public Vector3 localPosition
		{
			get { return localPos; }
			set { localPos = value; }
		}

		public Vector3 position
		{
			// World position here is only the sum of the local offsets up the parent chain,
			// whereas Unity also applies each parent's rotation and scale.
			get { return parentTransform == null ? localPos : parentTransform.position + localPos; }
			set { localPos = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);
		public Vector3 localEulerAngles { get; set; }

		public void Rotate(Vector3 eulers)
		{
			localEulerAngles = localEulerAngles + eulers;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

		internal void CopyRect(RectTransform s)
		{
			sizeDelta = s.sizeDelta;
			anchorMin = s.anchorMin;
			anchorMax = s.anchorMax;
		}
	}
}
