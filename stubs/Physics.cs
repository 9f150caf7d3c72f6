// Stand-in for the game engine's (Unity's) physics: rigidbodies that integrate each 0.02 s step,
// and colliders as world boxes that send OnTriggerEnter when a pair starts to overlap.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force,
		Acceleration,
		Impulse,
		VelocityChange
	}

	public class Rigidbody : Component
	{
		public float mass = 1f;
		public bool useGravity = true;
		public bool isKinematic;
		public float maxAngularVelocity = 7f;
		public Vector3 velocity;
		public Vector3 angularVelocity;

		private Vector3 mAcceleration;
		private Vector3 mAngularAcceleration;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			Add(ref velocity, ref mAcceleration, force, mode);
		}

		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			Add(ref angularVelocity, ref mAngularAcceleration, torque, mode);
		}

		private void Add(ref Vector3 speed, ref Vector3 acceleration, Vector3 amount, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: acceleration += amount / mass; break;
				case ForceMode.Acceleration: acceleration += amount; break;
				case ForceMode.Impulse: speed += amount / mass; break;
				default: speed += amount; break;
			}
		}

		internal void Step(float dt)
		{
			velocity += mAcceleration * dt;
			angularVelocity += mAngularAcceleration * dt;
			mAcceleration = mAngularAcceleration = Vector3.zero;
			if (useGravity) { velocity += new Vector3(0f, -9.81f, 0f) * dt; }
			if (angularVelocity.magnitude > maxAngularVelocity) { angularVelocity = angularVelocity.normalized * maxAngularVelocity; }
			transform.position += velocity * dt;
			float degrees = angularVelocity.magnitude * dt * 57.29578f;
			if (degrees > 0f) { transform.rotation = (Quaternion.AngleAxis(degrees, angularVelocity) * transform.rotation).Normalized(); }
		}
	}

	public class Collider : Component
	{
		public bool isTrigger;
		public bool enabled = true;

		internal virtual Vector3 HalfSize
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) * 0.5f;
			}
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		internal override Vector3 HalfSize
		{
			get
			{
				Vector3 s = base.HalfSize * 2f;
				return Vector3.one * radius * Math.Max(s.x, Math.Max(s.y, s.z));
			}
		}
	}

	/// <summary> The mesh is taken as a unit cube. </summary>
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
	}

	public static class Physics
	{
		private static HashSet<KeyValuePair<Collider, Collider>> mContacts = new HashSet<KeyValuePair<Collider, Collider>>();

		internal static void Step(float dt)
		{
			List<Collider> colliders = new List<Collider>();
			foreach (GameObject go in Engine.mObjects.ToArray())
			{
				if (!go.activeInHierarchy) { continue; }
				foreach (Component c in go.mComponents.ToArray())
				{
					if (c is Rigidbody body && !body.isKinematic) { body.Step(dt); }
					if (c is Collider collider && collider.enabled) { colliders.Add(collider); }
				}
			}
			HashSet<KeyValuePair<Collider, Collider>> contacts = new HashSet<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					if (Triggers(colliders[i], colliders[j]) && Overlap(colliders[i], colliders[j]))
					{
						contacts.Add(new KeyValuePair<Collider, Collider>(colliders[i], colliders[j]));
					}
				}
			}
			foreach (KeyValuePair<Collider, Collider> pair in contacts)
			{
				if (mContacts.Contains(pair)) { continue; }
				Enter(pair.Key, pair.Value);
				Enter(pair.Value, pair.Key);
			}
			mContacts = contacts;
		}

		private static void Enter(Collider self, Collider other)
		{
			if (!self.gameObject.activeInHierarchy || !other.gameObject.activeInHierarchy) { return; }
			foreach (Component c in self.gameObject.mComponents.ToArray())
			{
				if (c is MonoBehaviour) { Engine.Send(c, "OnTriggerEnter", other); }
			}
		}

		private static bool Triggers(Collider a, Collider b)
		{
			return (a.isTrigger || b.isTrigger) && (Dynamic(a) || Dynamic(b));
		}

		private static bool Dynamic(Collider c)
		{
			Rigidbody body = c.GetComponent<Rigidbody>();
			return body != null && !body.isKinematic;
		}

		private static bool Overlap(Collider a, Collider b)
		{
			Vector3 d = a.transform.position - b.transform.position, sa = a.HalfSize, sb = b.HalfSize;
			return Math.Abs(d.x) < sa.x + sb.x && Math.Abs(d.y) < sa.y + sb.y && Math.Abs(d.z) < sa.z + sb.z;
		}
	}
}
