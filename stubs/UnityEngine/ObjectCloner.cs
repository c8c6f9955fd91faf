// Object.Instantiate of the Unity stand-in: copies a GameObject hierarchy with its components and their
// serialized fields (public or [SerializeField]); references to objects inside the copied hierarchy point
// at their copies, as Unity's Instantiate does. Awake and OnEnable run once the whole copy exists.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class ObjectCloner
	{
		static readonly object Skip = new object();

		internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject goOriginal = original as GameObject ?? (original as Component)?.gameObject;
			if (goOriginal == null) return original.CloneAsset();

			Dictionary<Object, Object> aoMap = new Dictionary<Object, Object>();
			EngineHost.BeginDeferAwake();
			GameObject goCopy;
			try
			{
				goCopy = CopyHierarchy(goOriginal, aoMap);
				goCopy.name = goOriginal.name + "(Clone)";
				foreach (var oPair in aoMap)
				{
					if (oPair.Key is Component && !(oPair.Key is Transform)) CopyFields(oPair.Key, oPair.Value, aoMap);
				}
				if (parent != null) goCopy.transform.SetParent(parent, worldPositionStays);
			}
			finally
			{
				EngineHost.EndDeferAwake();
			}
			return aoMap[original];
		}

		static GameObject CopyHierarchy(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject dst = new GameObject(src.name);
			dst.SetActive(src.activeSelf);
			dst.tag = src.tag;
			dst.layer = src.layer;
			map[src] = dst;
			if (src.transform is RectTransform) dst.AddComponent(src.transform.GetType());
			Transform t = dst.transform;
			t.localPosition = src.transform.localPosition;
			t.localRotation = src.transform.localRotation;
			t.localScale = src.transform.localScale;
			map[src.transform] = t;
			foreach (Component c in src.ComponentList)
			{
				if (c is Transform) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				Behaviour b = c as Behaviour;
				if (b != null && !b.enabled) ((Behaviour)cc).enabled = false;
				map[c] = cc;
				dst.AddExisting(cc);
			}
			foreach (Transform child in src.transform.Children)
			{
				GameObject goChild = CopyHierarchy(child.gameObject, map);
				goChild.transform.SetParent(t, false);
			}
			return dst;
		}

		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized) return false;
			if (f.IsPublic) return true;
			return f.GetCustomAttribute<SerializeField>() != null;
		}

		/// <summary>Copies the serialized fields of a component, struct or serializable class, up to (not into) Object.</summary>
		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != typeof(object) && t != typeof(ValueType) && t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!IsSerialized(f)) continue;
					object v = CopyValue(f.GetValue(src), map);
					if (v != Skip) f.SetValue(dst, v);
				}
			}
		}

		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !typeof(Delegate).IsAssignableFrom(t) && t.IsSerializable
				&& t.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(t);
		}

		/// <summary>Copies a value as Unity's serializer would: objects by (remapped) reference, the rest by value.</summary>
		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			Object o = v as Object;
			if (o != null)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			if (t.IsArray)
			{
				Array a = (Array)v;
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Element(CopyValue(a.GetValue(i), map)), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)v;
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object e in l) copy.Add(Element(CopyValue(e, map)));
				return copy;
			}
			if (t.IsValueType || IsSerializableClass(t))
			{
				object copy = t.IsValueType ? v : Activator.CreateInstance(t, true);
				CopyFields(v, copy, map);
				return copy;
			}
			// other references (dictionaries, delegates, events) are not serialized: the copy keeps its own value
			return Skip;
		}

		static object Element(object v) { return v == Skip ? null : v; }
	}
}
