// Stand-in for the Unity engine (UnityEngine 4.x), not Unity: rigidbodies that move by their velocity and
// gravity, and joints and colliders that only hold their settings. No collision solving.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		internal static readonly Vector3 defaultGravity = new Vector3(0, -9.81f, 0);
		public static Vector3 gravity { get; set; } = defaultGravity;

		// One step per frame: a non-kinematic body gains gravity, then moves by its velocity.
		internal static void Step(List<Component> components, float dt)
		{
			foreach (Component c in components.ToArray())
			{
				Rigidbody rb = c as Rigidbody;
				if ((object)rb == null || rb.destroyed || rb.isKinematic) continue;
				if (rb.useGravity) rb.velocity += gravity * dt;
				rb.transform.position += rb.velocity * dt;
			}
		}
	}

	public sealed class Rigidbody : Component
	{
		Vector3 vel;
		public Vector3 velocity { get { return vel; } set { if (value.Valid("rigidbody.velocity", name)) vel = value; } }
		/// <summary>
		/// Only held here: the stub never turns the body by it, unlike Unity, which rotates the
		/// body each physics step.
		/// </summary>
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;

		// The body's world position is its transform's.
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		// ForceMode.Force over one frame.
		public void AddForce(Vector3 force) { velocity += force * (Time.deltaTime / (mass == 0 ? 1f : mass)); }
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody { get; set; }
		public Vector3 anchor { get; set; }
		public Vector3 axis { get; set; } = new Vector3(1, 0, 0);
	}

	public sealed class HingeJoint : Joint
	{
	}

	public enum ConfigurableJointMotion { Locked, Limited, Free }

	public struct SoftJointLimit
	{
		public float limit;
	}

	public sealed class ConfigurableJoint : Joint
	{
		public ConfigurableJointMotion xMotion { get; set; } = ConfigurableJointMotion.Free;
		public ConfigurableJointMotion yMotion { get; set; } = ConfigurableJointMotion.Free;
		public ConfigurableJointMotion zMotion { get; set; } = ConfigurableJointMotion.Free;
		public ConfigurableJointMotion angularYMotion { get; set; } = ConfigurableJointMotion.Free;
		public ConfigurableJointMotion angularZMotion { get; set; } = ConfigurableJointMotion.Free;
		public SoftJointLimit linearLimit { get; set; }
	}

	public class Collider : Component
	{
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;
	}
}
