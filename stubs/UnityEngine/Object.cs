// Stand-in for the Unity engine (UnityEngine 4.x), not Unity: the base of every engine object.
namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		// Set when Destroy has been carried out: from then on the object compares equal to null.
		internal bool destroyed;

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return objectName; }
		internal virtual void SetName(string value) { objectName = value; }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		// As in Unity: a destroyed object equals null; two live objects are equal only when they are the same one.
		public static bool operator ==(Object a, Object b)
		{
			if ((object)a == null && (object)b == null) return true;
			if ((object)b == null) return a.destroyed;
			if ((object)a == null) return b.destroyed;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object o)
		{
			if (o != null && !(o is Object)) return false;
			return this == (Object)o;
		}

		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return Engine.Instantiate(original); }

		// Carried out at the end of the frame, as in Unity.
		public static void Destroy(Object obj) { Engine.Destroy(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if ((object)go == null && target is Component) go = ((Component)target).gameObject;
			if ((object)go != null) go.keepOnLoad = true;
		}
	}
}
