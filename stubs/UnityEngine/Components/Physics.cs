// Stand-in for UnityEngine's Physics, RaycastHit and Collision: casts against colliders' world boxes, and the rigidbody step.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct RaycastHit
	{
		Vector3 hitPoint;
		float hitDistance;
		Collider hitCollider;

		internal RaycastHit(Vector3 point, float distance, Collider collider)
		{
			hitPoint = point;
			hitDistance = distance;
			hitCollider = collider;
		}

		public Vector3 point
		{
			get { return hitPoint; }
		}

		public float distance
		{
			get { return hitDistance; }
		}

		public Collider collider
		{
			get { return hitCollider; }
		}

		// The rigidbody's transform when the collider moves with one, else the collider's own.
		public Transform transform
		{
			get
			{
				if (ReferenceEquals(hitCollider, null)) return null;
				Rigidbody rb = hitCollider.Body();
				return rb != null ? rb.transform : hitCollider.transform;
			}
		}
	}

	public class Collision
	{
		readonly Collider other;
		readonly Rigidbody otherBody;

		internal Collision(Collider other)
		{
			this.other = other;
			otherBody = other.Body();
		}

		public Rigidbody rigidbody
		{
			get { return otherBody; }
		}
	}

	public static class Physics
	{
		const int DefaultRaycastLayers = ~(1 << 2);
		const float Touching = 1e-3f;
		internal static readonly Vector3 Gravity = new Vector3(0f, -9.81f, 0f);

		class Contact
		{
			public Collider a;
			public Collider b;
			public bool trigger;
		}

		static Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();

		// The world-space box around a local box carried by a transform (position, rotation, scale).
		internal static Bounds WorldBox(Transform t, Bounds local)
		{
			Vector3 p = t.position;
			Quaternion r = t.rotation;
			Vector3 s = t.lossyScale;
			Vector3 c = local.center;
			Vector3 e = local.extents;
			Bounds b = new Bounds(p + r * Vector3.Scale(s, c), Vector3.zero);
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = new Vector3(c.x + ((i & 1) != 0 ? e.x : -e.x), c.y + ((i & 2) != 0 ? e.y : -e.y), c.z + ((i & 4) != 0 ? e.z : -e.z));
				b.Encapsulate(p + r * Vector3.Scale(s, corner));
			}
			return b;
		}

		// ---- queries ----

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = Cast(origin, direction, maxDistance, layerMask);
			hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
			return hits.Count > 0;
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, maxDistance, layerMask).ToArray();
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
		{
			Vector3 d = end - start;
			return Raycast(start, d, out hitInfo, d.magnitude, layerMask);
		}

		// Hits on enabled colliders of active GameObjects in the mask, nearest first. A ray that starts inside a box does not hit it.
		static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			if (direction.sqrMagnitude < 1e-12f) return hits;
			Ray ray = new Ray(origin, direction);
			foreach (Collider c in Collider.instances)
			{
				if (!c.InWorld || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float d;
				if (c.bounds.IntersectRay(ray, out d) && d >= 0f && d <= maxDistance) hits.Add(new RaycastHit(ray.GetPoint(d), d, c));
			}
			return hits.OrderBy(h => h.distance).ToList();
		}

		// The highest top of a solid collider under a box moving down by dy (<= 0): tops between the box's new bottom and its
		// middle count, so a box sunk less than half into a floor is lifted onto it.
		internal static bool Support(Bounds body, float dy, World world, Func<Collider, bool> own, out float top)
		{
			top = float.NegativeInfinity;
			float bottom = body.min.y;
			float highest = Math.Max(body.center.y, bottom + Touching);
			Vector3 lo = body.min, hi = body.max;
			foreach (Collider c in world != null ? world.live : Collider.instances)
			{
				if (c.isTrigger || own(c) || (world == null && !c.InWorld)) continue;
				Bounds b = world != null ? world.BoundsOf(c) : c.bounds;
				if (b.max.x <= lo.x || b.min.x >= hi.x || b.max.z <= lo.z || b.min.z >= hi.z) continue;
				float t = b.max.y;
				if (t >= bottom + dy - Touching && t <= highest && t > top) top = t;
			}
			return top > float.NegativeInfinity;
		}

		// What one step works on: the live colliders, the rigidbody each moves with, and their boxes (dropped when a body moves).
		internal class World
		{
			public readonly List<Collider> live = Collider.instances.FindAll(c => c.InWorld);
			public readonly Dictionary<Collider, Rigidbody> body = new Dictionary<Collider, Rigidbody>();
			readonly Dictionary<Collider, Bounds> boxes = new Dictionary<Collider, Bounds>();

			public World()
			{
				foreach (Collider c in live) body[c] = c.Body();
			}

			public Bounds BoundsOf(Collider c)
			{
				Bounds b;
				if (!boxes.TryGetValue(c, out b))
				{
					b = c.bounds;
					boxes[c] = b;
				}
				return b;
			}

			public void Moved(List<Collider> colliders)
			{
				foreach (Collider c in colliders) boxes.Remove(c);
			}
		}

		// ---- the frame step (the engine's frame loop calls this once a frame) ----

		internal static void Simulate(float dt)
		{
			World world = new World();
			if (dt > 0f)
			{
				foreach (Rigidbody rb in Rigidbody.instances.ToArray())
				{
					if (rb.InWorld) Step(rb, dt, world);
				}
			}
			Contacts(world);
		}

		static void Step(Rigidbody rb, float dt, World world)
		{
			Vector3 accel = rb.acceleration;
			Vector3 angularAccel = rb.angularAcceleration;
			rb.acceleration = Vector3.zero;
			rb.angularAcceleration = Vector3.zero;
			if (rb.isKinematic) return;
			rb.velocity += accel * dt;
			if (rb.useGravity) rb.velocity += Gravity * dt;
			rb.angularVelocity = (rb.angularVelocity + angularAccel * dt) * (1f / (1f + 0.05f * dt));
			if (rb.angularVelocity.magnitude > 7f) rb.angularVelocity = rb.angularVelocity.normalized * 7f;
			if (rb.angularVelocity.sqrMagnitude > 1e-12f)
			{
				Quaternion turn = Quaternion.AngleAxis(rb.angularVelocity.magnitude * dt * Mathf.Rad2Deg, rb.angularVelocity.normalized);
				rb.transform.rotation = turn * rb.transform.rotation;
			}
			List<Collider> own = world.live.FindAll(c => world.body[c] == rb);
			List<Collider> solid = own.FindAll(c => !c.isTrigger);
			Vector3 delta = rb.velocity * dt;
			if (delta.y < 0f && solid.Count > 0)
			{
				Bounds body = world.BoundsOf(solid[0]);
				foreach (Collider c in solid) body.Encapsulate(world.BoundsOf(c));
				body.center += new Vector3(delta.x, 0f, delta.z);
				float top;
				if (Support(body, delta.y, world, c => world.body[c] == rb, out top))
				{
					delta.y = top - body.min.y;
					rb.velocity = Vector3.zero;
					rb.angularVelocity = Vector3.zero;
				}
			}
			rb.transform.position += delta;
			world.Moved(own);
		}

		static long Key(Collider a, Collider b)
		{
			int x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
		}

		static bool Overlap(Bounds a, Bounds b)
		{
			Vector3 alo = a.min, ahi = a.max, blo = b.min, bhi = b.max;
			return alo.x <= bhi.x + Touching && ahi.x >= blo.x - Touching && alo.y <= bhi.y + Touching && ahi.y >= blo.y - Touching
				&& alo.z <= bhi.z + Touching && ahi.z >= blo.z - Touching;
		}

		// Pairs where one side moves (a rigidbody, or a character controller) and the boxes touch. A trigger pair (either one a trigger)
		// gets OnTriggerEnter / OnTriggerStay / OnTriggerExit; a solid pair needs a non-kinematic rigidbody and gets OnCollisionEnter /
		// OnCollisionExit. Both GameObjects are told, each about the other collider.
		static void Contacts(World world)
		{
			Dictionary<long, Contact> now = new Dictionary<long, Contact>();
			foreach (Collider a in world.live)
			{
				Rigidbody ra = world.body[a];
				if (ra == null && !(a is CharacterController)) continue;
				Bounds ba = world.BoundsOf(a);
				foreach (Collider b in world.live)
				{
					if (ReferenceEquals(b, a)) continue;
					Rigidbody rb = world.body[b];
					if (ra != null && ra == rb) continue;
					long key = Key(a, b);
					if (now.ContainsKey(key)) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && !((ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic))) continue;
					if (Overlap(ba, world.BoundsOf(b))) now[key] = new Contact { a = a, b = b, trigger = trigger };
				}
			}
			Dictionary<long, Contact> before = contacts;
			contacts = now;
			foreach (KeyValuePair<long, Contact> pair in now)
			{
				Contact c = pair.Value;
				if (!before.ContainsKey(pair.Key)) Tell(c, c.trigger ? "OnTriggerEnter" : "OnCollisionEnter");
				else if (c.trigger) Tell(c, "OnTriggerStay");
			}
			foreach (KeyValuePair<long, Contact> pair in before)
			{
				Contact c = pair.Value;
				if (!now.ContainsKey(pair.Key) && c.a.InWorld && c.b.InWorld) Tell(c, c.trigger ? "OnTriggerExit" : "OnCollisionExit");
			}
		}

		static void Tell(Contact c, string message)
		{
			if (c.a.InWorld && c.b.InWorld) c.a.gameObject.SendMessage(message, c.trigger ? (object)c.b : new Collision(c.b), SendMessageOptions.DontRequireReceiver);
			if (c.a.InWorld && c.b.InWorld) c.b.gameObject.SendMessage(message, c.trigger ? (object)c.a : new Collision(c.a), SendMessageOptions.DontRequireReceiver);
		}
	}
}
