// Stand-in for the Unity engine (UnityEngine 4.x), not Unity: Component, MonoBehaviour and coroutines.
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public Renderer renderer { get { return go.GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return go.GetComponent<Rigidbody>(); } }
		public Collider collider { get { return go.GetComponent<Collider>(); } }
		public Camera camera { get { return go.GetComponent<Camera>(); } }

		// A component's name is its GameObject's name.
		internal override string GetName() { return (object)go == null ? base.GetName() : go.name; }
		internal override void SetName(string value) { if ((object)go == null) base.SetName(value); else go.name = value; }

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
	}

	/// <summary>
	/// Behaviour has no enabled flag here, unlike Unity, where a disabled behaviour gets no Update
	/// calls.
	/// </summary>
	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool finished;
		internal int resumeFrame;      // not before this frame
		internal bool atEndOfFrame;    // waiting for WaitForEndOfFrame
		internal object waitFor;       // a WWW or Coroutine that must finish first

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }
	}

	// Returned by Resources.UnloadUnusedAssets; done at once.
	public class AsyncOperation : YieldInstruction
	{
	}
}
