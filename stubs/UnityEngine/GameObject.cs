// Stand-in for Unity's GameObject: components, activation, messages and the scene finders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool inScene, dontDestroy;
		bool active = true;
		Transform trans;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { EngineLoop.AddToScene(this); }
		internal GameObject(string name, bool unused)
		{
			this.name = name;
			trans = new Transform();
			Attach(trans);
		}

		/// <summary>
		/// Any string is accepted here; Unity throws when a tag that is not defined is set.
		/// </summary>
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get { return trans; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } internal set { active = value; } }
		public bool activeInHierarchy { get { return active && (trans.parent == null || trans.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (value == active) return;
			bool was = activeInHierarchy;
			active = value;
			if (inScene && was != activeInHierarchy) EngineLoop.ActiveChanged(this, true);
		}

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
		}

		public Component AddComponent(Type type)
		{
			if (type == typeof(TextMesh) && GetComponent(typeof(Renderer)) == null) AddComponent(typeof(MeshRenderer));
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (inScene && activeInHierarchy) EngineLoop.Activate(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			foreach (Component c in components) if (!c.destroyed && c.GetType().Name == type) return c;
			return null;
		}
		public Component[] GetComponentsInChildren(Type type)
		{
			var l = new List<Component>();
			Collect(type, false, l);
			var a = (Component[])Array.CreateInstance(type, l.Count);
			l.CopyTo(a);
			return a;
		}
		public T[] GetComponentsInChildren<T>() { return (T[])(object)GetComponentsInChildren(typeof(T)); }
		void Collect(Type type, bool includeInactive, List<Component> l)
		{
			if (!includeInactive && !activeInHierarchy) return;
			l.AddRange(components.FindAll(c => !c.destroyed && type.IsInstanceOfType(c)));
			foreach (Transform t in trans.children) t.gameObject.Collect(type, includeInactive, l);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb && !c.destroyed) received |= EngineLoop.Call(mb, methodName, value, true);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject g in EngineLoop.objects.ToArray())
				if (g.activeInHierarchy && !g.destroyed && g.name == parts[0] && (!name.StartsWith("/") || g.trans.parent == null))
				{
					if (parts.Length == 1) return g;
					Transform t = g.trans.Find(parts[1]);
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
			return null;
		}
		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return EngineLoop.objects.FindAll(g => g.activeInHierarchy && !g.destroyed && g.tag == tag).ToArray();
		}
	}
}
