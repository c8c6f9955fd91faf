// Stand-in for Unity's UnityEngine.Transform: the hierarchy (parent, ordered children, Find by name or
// path) and local position, rotation and scale, from which the world values are derived.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Transform m_oParent;
		internal readonly List<Transform> Children = new List<Transform>();

		/// <summary>
		/// These are public fields here, where Unity has localPosition, localRotation and
		/// localScale as properties.
		/// </summary>
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal void CopyFrom(Transform o)
		{
			localPosition = o.localPosition;
			localRotation = o.localRotation;
			localScale = o.localScale;
			m_oParent = o.m_oParent;
			if (m_oParent != null) m_oParent.Children[m_oParent.Children.IndexOf(o)] = this;
			Children.AddRange(o.Children);
			foreach (Transform c in Children) c.m_oParent = this;
		}

		public Transform parent
		{
			get { return m_oParent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, m_oParent)) return;
			bool bWasActive = gameObject.activeInHierarchy;
			Vector3 vPos = position;
			Quaternion qRot = rotation;
			Vector3 vScale = lossyScale;
			if (m_oParent != null) m_oParent.Children.Remove(this);
			m_oParent = p;
			if (p != null)
			{
				p.Children.Add(this);
				gameObject.MoveToScene(p.gameObject.scene);
			}
			if (worldPositionStays)
			{
				position = vPos;
				rotation = qRot;
				Vector3 vParentScale = p != null ? p.lossyScale : Vector3.one;
				localScale = new Vector3(Div(vScale.x, vParentScale.x), Div(vScale.y, vParentScale.y), Div(vScale.z, vParentScale.z));
			}
			EngineHost.HierarchyActiveChanged(gameObject, bWasActive);
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public Transform root
		{
			get { Transform t = this; while (t.m_oParent != null) t = t.m_oParent; return t; }
		}

		public int childCount { get { return Children.Count; } }
		public Transform GetChild(int index) { return Children[index]; }
		public IEnumerator GetEnumerator() { return Children.ToArray().GetEnumerator(); }

		/// <summary>Finds a direct child by name, or a descendant by a "a/b/c" path.</summary>
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string sPart in n.Split('/'))
			{
				Transform oFound = null;
				foreach (Transform c in t.Children)
				{
					if (c.name == sPart) { oFound = c; break; }
				}
				if (oFound == null) return null;
				t = oFound;
			}
			return t;
		}

		public Vector3 position
		{
			get { return m_oParent == null ? localPosition : m_oParent.TransformPoint(localPosition); }
			set { localPosition = m_oParent == null ? value : m_oParent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_oParent == null ? localRotation : m_oParent.rotation * localRotation; }
			set { localRotation = m_oParent == null ? value : Quaternion.Inverse(m_oParent.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get { return m_oParent == null ? localScale : Vector3.Scale(m_oParent.lossyScale, localScale); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(rotation) * (p - position);
			Vector3 s = lossyScale;
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}

		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		// The game moves and turns only in the object's own axes (Space.Self).
		public void Translate(Vector3 v, Space relativeTo) { position += rotation * v; }
		public void Rotate(Vector3 axis, float angle, Space relativeTo) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }

		public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d, worldUp);
		}
	}

	public enum Space
	{
		/// <summary>
		/// Only Self exists here; Unity's Space also has World, with value 0.
		/// </summary>
		Self = 1
	}

	/// <summary>Stand-in for Unity's RectTransform: a Transform of a UI element.</summary>
	public class RectTransform : Transform
	{
	}
}
