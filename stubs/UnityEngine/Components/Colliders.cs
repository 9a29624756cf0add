// Stand-ins for UnityEngine's colliders (Box, Sphere, Mesh, Capsule, CharacterController), each taken as its box in world space.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		internal static readonly List<Collider> instances = new List<Collider>();
		public bool enabled = true;
		public bool isTrigger;

		internal override void OnAttached()
		{
			instances.Add(this);
		}

		internal override void OnEngineDestroy()
		{
			instances.Remove(this);
		}

		internal bool InWorld
		{
			get { return enabled && !destroyed && go.activeInHierarchy && !go.InPrefab; }
		}

		// The rigidbody this collider moves with: on its own GameObject or a parent.
		internal Rigidbody Body()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				Rigidbody rb = t.GetComponent<Rigidbody>();
				if (rb != null) return rb;
			}
			return null;
		}

		internal virtual Bounds LocalBounds()
		{
			return new Bounds(Vector3.zero, Vector3.one);
		}

		public Bounds bounds
		{
			get { return Physics.WorldBox(transform, LocalBounds()); }
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		internal override Bounds LocalBounds()
		{
			return new Bounds(Vector3.zero, size);
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override Bounds LocalBounds()
		{
			return new Bounds(center, Vector3.one * (2f * radius));
		}
	}

	public class CapsuleCollider : Collider
	{
		internal float radius = 0.5f;
		internal float height = 2f;

		internal override Bounds LocalBounds()
		{
			return new Bounds(Vector3.zero, new Vector3(2f * radius, Math.Max(height, 2f * radius), 2f * radius));
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		internal override Bounds LocalBounds()
		{
			return sharedMesh != null ? sharedMesh.LocalBounds() : base.LocalBounds();
		}
	}

	public enum CollisionFlags
	{
		None = 0,
		Below = 4
	}

	// Moves its transform; downward moves stop on top of the colliders below, which makes it grounded. Walls do not block it.
	public class CharacterController : Collider
	{
		internal float radius = 0.5f;
		internal float height = 2f;
		internal float stepOffset = 0.3f;
		float fallSpeed;
		bool grounded;

		internal override Bounds LocalBounds()
		{
			return new Bounds(Vector3.zero, new Vector3(2f * radius, Math.Max(height, 2f * radius), 2f * radius));
		}

		public CollisionFlags Move(Vector3 motion)
		{
			grounded = false;
			if (motion.y <= 0f && InWorld)
			{
				Bounds body = bounds;
				body.center += new Vector3(motion.x, 0f, motion.z);
				float top;
				// a top more than a step above its feet is not climbed while a lower one holds it up (in Unity that is a wall)
				if (Physics.Support(body, motion.y, null, c => c.transform.IsChildOf(transform) || c.bounds.max.y > body.min.y + stepOffset, out top)
					|| Physics.Support(body, motion.y, null, c => c.transform.IsChildOf(transform), out top))
				{
					motion.y = top - body.min.y;
					grounded = true;
				}
			}
			transform.position += motion;
			return grounded ? CollisionFlags.Below : CollisionFlags.None;
		}

		// Moves at speed (its y ignored) for one frame, falling under gravity while not grounded.
		public bool SimpleMove(Vector3 speed)
		{
			float dt = Time.deltaTime;
			fallSpeed = (grounded ? 0f : fallSpeed) + Physics.Gravity.y * dt;
			Move(new Vector3(speed.x * dt, fallSpeed * dt, speed.z * dt));
			if (grounded) fallSpeed = 0f;
			return grounded;
		}
	}
}
