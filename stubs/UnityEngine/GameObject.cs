// Stand-in for the Unity engine (UnityEngine 4.x), not Unity: GameObject, the holder of components.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isPrefab;              // a template returned by Resources.Load: never live
		internal Action<GameObject> prefabBuild;  // set on prefab templates: how to build a copy
		internal bool keepOnLoad;            // DontDestroyOnLoad
		Transform tr;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			isPrefab = Engine.buildingPrefab > 0;
			if (!isPrefab) Engine.liveObjects.Add(this);
			tr = (Transform)AddComponent(typeof(Transform));
		}

		public Transform transform { get { return tr; } }
		public int layer { get; set; }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		// Unity 4: the type is named by its simple name.
		public Component AddComponent(string className)
		{
			Type t = Engine.FindComponentType(className);
			if (t == null)
			{
				Debug.LogError("AddComponent: no component type named '" + className + "'");
				return null;
			}
			return AddComponent(t);
		}

		internal Component AddComponent(Type t)
		{
			Component c = (Component)Activator.CreateInstance(t, true);
			c.go = this;
			components.Add(c);
			if (!isPrefab) Engine.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in components)
				if (c is T && !c.destroyed) return (T)c;
			return null;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null); }

		// Calls the named method (any visibility) on every MonoBehaviour of this object.
		public void SendMessage(string methodName, object value)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null || mb.destroyed) continue;
				MethodInfo m = Engine.FindMethod(mb.GetType(), methodName, value);
				if (m == null) continue;
				received = true;
				Engine.Call(mb, m, m.GetParameters().Length == 0 ? null : new object[] { value });
			}
			if (!received)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// The first live object with this name, in creation order.
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.liveObjects)
				if (!go.destroyed && go.name == name) return go;
			return null;
		}
	}
}
