// Stand-in for the Unity engine (UnityEngine 4.x), not Unity: Transform, a real parent/child hierarchy.
// World values are composed through the parents from translation, z rotation and scale;
// the x and y Euler angles are kept as local values only (the game is flat).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Not enumerable here, unlike Unity's Transform, where foreach walks the children; use
	/// childCount and GetChild instead.
	/// </summary>
	public sealed class Transform : Component
	{
		Vector3 lpos;
		Vector3 lscale = Vector3.one;
		Vector3 leuler;
		Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();

		Transform() { }

		public Vector3 localPosition { get { return lpos; } set { lpos = value; } }
		public Vector3 localScale { get { return lscale; } set { lscale = value; } }
		public Vector3 localEulerAngles { get { return Normalized(leuler); } set { leuler = value; } }
		public Quaternion localRotation { get { return new Quaternion(leuler); } set { leuler = value.euler; } }

		public Vector3 position
		{
			get { return parentT == null ? lpos : parentT.World().Apply(lpos); }
			set { if (value.Valid("transform.position", name)) lpos = parentT == null ? value : parentT.World().Inverse(value); }
		}

		public Vector3 eulerAngles
		{
			get { return Normalized(new Vector3(leuler.x, leuler.y, WorldRotZ())); }
			set { leuler = new Vector3(value.x, value.y, parentT == null ? value.z : value.z - parentT.WorldRotZ()); }
		}

		// Setting the parent keeps the world position, z rotation and scale, as Unity's `transform.parent = p` does.
		public Transform parent
		{
			get { return parentT; }
			set
			{
				if ((object)value == (object)parentT) return;
				for (Transform t = value; t != null; t = t.parentT)
					if ((object)t == this) { Debug.LogError("Cannot make " + name + " a child of itself or of its own child"); return; }
				Vector3 wpos = position, wscale = WorldScale();
				float wrot = WorldRotZ();
				if (parentT != null) parentT.children.Remove(this);
				parentT = value;
				if (parentT == null)
				{
					lpos = wpos; lscale = wscale; leuler.z = wrot;
					return;
				}
				parentT.children.Add(this);
				Vector3 ps = parentT.WorldScale();
				lpos = parentT.World().Inverse(wpos);
				lscale = new Vector3(Div(wscale.x, ps.x), Div(wscale.y, ps.y), Div(wscale.z, ps.z));
				leuler.z = wrot - parentT.WorldRotZ();
			}
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		/// <summary>
		/// Internal here, so game code cannot call it, unlike Unity's TransformPoint, which is
		/// public.
		/// </summary>
		internal Vector3 TransformPoint(Vector3 local) { return World().Apply(local); }

		// Called when the GameObject is destroyed.
		internal void Detach()
		{
			if (parentT != null) parentT.children.Remove(this);
			parentT = null;
		}

		float WorldRotZ() { return parentT == null ? leuler.z : parentT.WorldRotZ() + leuler.z; }

		Vector3 WorldScale()
		{
			if (parentT == null) return lscale;
			Vector3 p = parentT.WorldScale();
			return new Vector3(p.x * lscale.x, p.y * lscale.y, p.z * lscale.z);
		}

		Affine World()
		{
			Affine local = Affine.Of(lpos, leuler.z, lscale);
			return parentT == null ? local : parentT.World().Then(local);
		}

		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		static float Norm360(float a)
		{
			a %= 360f;
			if (a < 0) a += 360f;
			return a >= 360f ? 0 : a;
		}

		static Vector3 Normalized(Vector3 e) { return new Vector3(Norm360(e.x), Norm360(e.y), Norm360(e.z)); }

		// x' = a x + b y + tx, y' = c x + d y + ty, z' = sz z + tz
		struct Affine
		{
			public float a, b, c, d, tx, ty, sz, tz;

			public static Affine Of(Vector3 pos, float rotZDeg, Vector3 scale)
			{
				double r = rotZDeg * Math.PI / 180.0;
				float cos = (float)Math.Cos(r), sin = (float)Math.Sin(r);
				return new Affine
				{
					a = cos * scale.x, b = -sin * scale.y, c = sin * scale.x, d = cos * scale.y,
					tx = pos.x, ty = pos.y, sz = scale.z, tz = pos.z
				};
			}

			// This (the parent) applied after the child.
			public Affine Then(Affine l)
			{
				return new Affine
				{
					a = a * l.a + b * l.c, b = a * l.b + b * l.d,
					c = c * l.a + d * l.c, d = c * l.b + d * l.d,
					tx = a * l.tx + b * l.ty + tx, ty = c * l.tx + d * l.ty + ty,
					sz = sz * l.sz, tz = sz * l.tz + tz
				};
			}

			public Vector3 Apply(Vector3 p) { return new Vector3(a * p.x + b * p.y + tx, c * p.x + d * p.y + ty, sz * p.z + tz); }

			public Vector3 Inverse(Vector3 w)
			{
				float det = a * d - b * c;
				float x = w.x - tx, y = w.y - ty;
				if (det == 0) return new Vector3(0, 0, sz == 0 ? 0 : (w.z - tz) / sz);
				return new Vector3((d * x - b * y) / det, (-c * x + a * y) / det, sz == 0 ? 0 : (w.z - tz) / sz);
			}
		}
	}
}
