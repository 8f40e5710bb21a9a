// Stand-in for Unity's Object: fake null, Instantiate, Destroy and the object finders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// A destroyed Object compares equal to null, as in Unity. Instantiate copies through Cloner's
	/// reflection over public and [SerializeField] fields instead of Unity's serializer.
	/// </summary>
	public class Object
	{
		static int nextId;
		int id = ++nextId;
		string objName = string.Empty;
		internal bool destroyed;

		public virtual string name { get { return objName; } set { objName = value; } }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		internal Object Copy()
		{
			var c = (Object)MemberwiseClone();
			c.id = ++nextId;
			return c;
		}

		internal static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ob ? this == ob : o == null && IsNull(this); }
		public override int GetHashCode() { return id; }

		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, rotation); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!IsNull(obj)) EngineLoop.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.dontDestroy = true;
		}

		public static Object[] FindObjectsOfType(Type type) { return EngineLoop.Find(type, false); }
		public static Object FindObjectOfType(Type type)
		{
			Object[] a = FindObjectsOfType(type);
			return a.Length > 0 ? a[0] : null;
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	/// <summary>
	/// The tooltip text is dropped, whereas Unity shows it in the Inspector.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

	// Copies objects as Unity's serializer does: public and [SerializeField] fields, references inside the copy remapped.
	static class Cloner
	{
		internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			if (IsPlain(original)) return CopyAsset(original);
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CloneTree(src, null, map);
			copy.name = src.name + "(Clone)";
			copy.transform.localPosition = pos ?? src.transform.position;
			copy.transform.localRotation = rot ?? src.transform.rotation;
			foreach (var pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
			EngineLoop.AddToScene(copy);
			return (Object)map[original];
		}

		static bool IsPlain(Object o) { return !(o is GameObject) && !(o is Component); }

		static Object CopyAsset(Object o)
		{
			if (o is Material m) return new Material(m) { name = m.name + "(Clone)" };
			Object copy = o.Copy();
			copy.name = o.name + "(Clone)";
			return copy;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name, false);
			go.tag = src.tag; go.layer = src.layer; go.activeSelf = src.activeSelf;
			map[src] = go; map[src.transform] = go.transform;
			Transform t = go.transform, st = src.transform;
			if (parent != null) t.SetParentRaw(parent);
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(n);
				map[c] = n;
			}
			foreach (Transform child in st.children.ToArray()) CloneTree(child.gameObject, t, map);
			return go;
		}

		internal static IEnumerable<FieldInfo> SerializedFields(Type t)
		{
			for (; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))
						yield return f;
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t));
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in SerializedFields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map));
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			// A null [Serializable] class field stays null in the copy, whereas Unity's serializer
			// fills such a field with a new instance.
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Object o) return map.TryGetValue(o, out object c) ? c : o;
			if (v is Array a)
			{
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
				return n;
			}
			if (v is IList l)
			{
				var n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l) n.Add(CopyValue(e, map));
				return n;
			}
			Type t = v.GetType();
			object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(v, copy, map);
			return copy;
		}
	}
}
