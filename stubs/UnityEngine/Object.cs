// Stand-in for Unity's UnityEngine.Object: names, Unity's "fake null" once destroyed, Instantiate, Destroy,
// DontDestroyOnLoad and the FindObjectOfType searches over the loaded scenes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int s_iNextId;
		readonly int m_iInstanceId = ++s_iNextId;
		string m_sName = string.Empty;
		internal bool m_bDestroyed;

		public HideFlags hideFlags;

		public virtual string name
		{
			get { return m_sName; }
			set { m_sName = value; }
		}

		public int GetInstanceID() { return m_iInstanceId; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_bDestroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool bANull = IsNull(a), bBNull = IsNull(b);
			if (bANull || bBNull) return bANull && bBNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && m_bDestroyed); }
		public override int GetHashCode() { return m_iInstanceId; }
		/// <summary>
		/// Only the short type name is shown here, whereas Unity prints the namespace-qualified
		/// name, such as "Cube (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		/// <summary>Copy for Instantiate of objects that are not scene objects (materials, meshes...).</summary>
		protected internal virtual Object CloneAsset() { return (Object)MemberwiseClone(); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return Instantiate(original, parent, false);
		}

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return (T)ObjectCloner.Instantiate(original, parent, worldPositionStays);
		}

		public static Object Instantiate(Object original)
		{
			return ObjectCloner.Instantiate(original, null, true);
		}

		/// <summary>Destroys at the end of the frame (or after t seconds).</summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			if (IsNull(obj)) return;
			EngineHost.ScheduleDestroy(obj, Time.time + t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj)) return;
			EngineHost.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null) return;
			// Given a child object, this stub moves the child's whole root hierarchy, whereas
			// Unity warns that DontDestroyOnLoad only works for root GameObjects or components on
			// them.
			go.transform.root.gameObject.MoveToScene(SceneManagement.SceneManager.DontDestroyOnLoadScene);
		}

		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

		public static T[] FindObjectsOfType<T>() where T : Object { return Find(typeof(T)).Cast<T>().ToArray(); }

		static IEnumerable<Object> Find(Type type)
		{
			foreach (GameObject go in EngineHost.LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsAssignableFrom(typeof(GameObject))) { yield return go; continue; }
				foreach (Component c in go.ComponentList)
				{
					if (type.IsInstanceOfType(c)) yield return c;
				}
			}
		}
	}
}
