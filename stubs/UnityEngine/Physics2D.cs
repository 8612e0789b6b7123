// Stand-in for the Unity engine's 2D physics: rigid bodies, circle and box colliders, layers,
// collision and trigger messages, ray casts and overlap queries.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode2D { Force, Impulse }

	public enum CollisionDetectionMode2D { Continuous }

	public struct LayerMask
	{
		// Unity's built-in layers, then the game's own layers from 8 on.
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
			"Bullet", "Candy", "Ceil", "Collector", "Drop" };

		public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public float mass = 1;
		public float gravityScale = 1;
		public float drag;
		public bool isKinematic;
		public CollisionDetectionMode2D collisionDetectionMode;

		internal Vector2 force, stepVelocity;
		internal float stepSpin, turnTarget;
		internal bool turning, touched;

		public Vector2 position { get { return transform.position; } set { Shift(value - position); } }
		public float rotation { get { return transform.eulerAngles.z; } set { transform.rotation = Quaternion.Euler(0, 0, value); } }

		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			if (mode == ForceMode2D.Impulse) velocity += force / Mass;
			else this.force += force;
		}

		/// A kinematic body turns there over the next step, sweeping what it meets on the way.
		public void MoveRotation(float angle) { turning = true; turnTarget = angle; }

		internal float Mass { get { return Math.Max(mass, 0.0001f); } }

		internal void Shift(Vector2 delta) { transform.position = transform.position + new Vector3(delta.x, delta.y, 0); }

		/// This step's motion. A dynamic body asked to turn is simply put there.
		internal void Prepare(float dt)
		{
			stepVelocity = velocity;
			stepSpin = angularVelocity;
			float turn = ((turnTarget - rotation) % 360 + 540) % 360 - 180;
			if (turning && isKinematic) stepSpin = turn / dt;
			else if (turning) rotation = turnTarget;
		}

		internal void Advance(float h)
		{
			if (!isKinematic)
			{
				velocity += (Physics2D.gravity * gravityScale + force / Mass) * h;
				if (drag > 0) velocity = velocity / (1 + drag * h);
				stepVelocity = velocity;
				stepSpin = angularVelocity;
			}
			if (stepVelocity != Vector2.zero) Shift(stepVelocity * h);
			if (stepSpin != 0) transform.rotation = Quaternion.Euler(0, 0, stepSpin * h) * transform.rotation;
		}

		internal Vector2 PointVelocity(Vector2 point)
		{
			Vector2 lever = point - position;
			float spin = (isKinematic ? stepSpin : angularVelocity) * Mathf.Deg2Rad;
			return (isKinematic ? stepVelocity : velocity) + new Vector2(-lever.y, lever.x) * spin;
		}

		internal void Finish()
		{
			if (isKinematic && turning) rotation = turnTarget;
			// A body lying on something with hardly any speed comes to rest, as a sleeping one does.
			if (!isKinematic && touched && velocity.sqrMagnitude < 1e-4f) velocity = Vector2.zero;
			turning = touched = false;
			force = Vector2.zero;
		}
	}

	/// A collider in world space: a box of half sizes hx, hy along the axes ax, ay, grown by r
	/// (a circle is a point grown by its radius).
	internal struct Shape
	{
		public Vector2 c, ax, ay;
		public float hx, hy, r;

		public Shape(Vector2 centre, float radius) { c = centre; r = radius; ax = Vector2.right; ay = Vector2.up; hx = hy = 0; }

		public float Bound { get { return Mathf.Sqrt(hx * hx + hy * hy) + r; } }
		public float Size { get { return Math.Max(r > 0 ? 2 * r : 2 * Math.Min(hx, hy), 0.01f); } }

		public Vector2 Nearest(Vector2 p)
		{
			Vector2 d = p - c;
			return c + ax * Mathf.Clamp(Vector2.Dot(d, ax), -hx, hx) + ay * Mathf.Clamp(Vector2.Dot(d, ay), -hy, hy);
		}

		public bool Contains(Vector2 p) { return (p - Nearest(p)).sqrMagnitude <= r * r; }
	}

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;

		public Rigidbody2D attachedRigidbody
		{
			get
			{
				Transform t = transform;
				while (t != null && t.GetComponent<Rigidbody2D>() == null) t = t.parent;
				return t != null ? t.GetComponent<Rigidbody2D>() : null;
			}
		}

		internal Shape GetShape()
		{
			Transform t = transform;
			Vector2 ax = t.rotation * Vector3.right;
			Shape s = new Shape();
			s.c = t.TransformPoint(offset);
			s.ax = ax.sqrMagnitude > 1e-12f ? ax.normalized : Vector2.right;
			s.ay = new Vector2(-s.ax.y, s.ax.x);
			SetSize(Math.Abs(t.lossyScale.x), Math.Abs(t.lossyScale.y), ref s);
			return s;
		}

		internal abstract void SetSize(float sx, float sy, ref Shape s);
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal override void SetSize(float sx, float sy, ref Shape s) { s.r = radius * Math.Max(sx, sy); }
	}

	/// An oriented box: it turns with its transform, as a flipper does.
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		internal override void SetSize(float sx, float sy, ref Shape s) { s.hx = Math.Abs(size.x) * sx / 2; s.hy = Math.Abs(size.y) * sy / 2; }
	}

	public class Collision2D
	{
		readonly Collider2D other;

		internal Collision2D(Collider2D other) { this.other = other; }

		public Collider2D collider { get { return other; } }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public float distance;

		/// For a ray the centroid is the hit point.
		public Vector2 centroid { get { return point; } }
	}

	public static class Physics2D
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;
		const float Slop = 0.01f;

		public static Vector2 gravity = new Vector2(0, -9.81f);
		/// Impacts slower than this do not bounce.
		public static float velocityThreshold = 1;
		/// Host settings standing in for the default physics material.
		public static float bounciness = 0.3f;
		public static float friction = 0.4f;

		static readonly int[] ignored = new int[32];
		static HashSet<long> touching = new HashSet<long>();

		class Pair
		{
			public Collider2D a, b;
			public bool trigger;

			public Pair(Collider2D a, Collider2D b, bool trigger) { this.a = a; this.b = b; this.trigger = trigger; }
		}

		/// The layer collision matrix (everything collides until the host says otherwise).
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			ignored[layer1 & 31] = ignore ? ignored[layer1 & 31] | 1 << layer2 : ignored[layer1 & 31] & ~(1 << layer2);
			ignored[layer2 & 31] = ignore ? ignored[layer2 & 31] | 1 << layer1 : ignored[layer2 & 31] & ~(1 << layer1);
		}

		public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return (ignored[layer1 & 31] & (1 << layer2)) != 0; }

		static List<Collider2D> Live(int layerMask)
		{
			List<Collider2D> list = new List<Collider2D>();
			foreach (Object o in Engine.FindAll(typeof(Collider2D)))
			{
				Collider2D c = (Collider2D)o;
				if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0) list.Add(c);
			}
			return list;
		}

		/// The nearest hit along the ray; a ray starting inside a collider hits it at distance 0.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit2D best = new RaycastHit2D();
			if (direction.sqrMagnitude < 1e-18f) return best;
			Vector2 dir = direction.normalized;
			foreach (Collider2D c in Live(layerMask))
			{
				float t;
				if (!Cast(c.GetShape(), origin, dir, out t) || t > distance || (best.collider != null && t >= best.distance)) continue;
				best.collider = c;
				best.distance = t;
				best.point = origin + dir * t;
			}
			return best;
		}

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
		{
			Shape query = new Shape(point, radius);
			List<Collider2D> found = new List<Collider2D>();
			foreach (Collider2D c in Live(layerMask))
			{
				Vector2 n;
				if (Contact(query, c.GetShape(), out n) >= 0) found.Add(c);
			}
			return found.ToArray();
		}

		/// The front-most collider (lowest z) containing the point, or null.
		public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers)
		{
			Collider2D best = null;
			foreach (Collider2D c in Live(layerMask))
			{
				if (c.GetShape().Contains(point) && (best == null || c.transform.position.z < best.transform.position.z)) best = c;
			}
			return best;
		}

		static bool Cast(Shape s, Vector2 o, Vector2 dir, out float t)
		{
			t = 0;
			if (s.Contains(o)) return true;
			if (s.r > 0)
			{
				Vector2 m = o - s.c;
				float b = Vector2.Dot(m, dir);
				float disc = b * b - (m.sqrMagnitude - s.r * s.r);
				if (disc < 0) return false;
				t = -b - Mathf.Sqrt(disc);
				return t >= 0;
			}
			// A box: the ray's entry into both slabs.
			float exit = float.MaxValue;
			for (int k = 0; k < 2; k++)
			{
				Vector2 axis = k == 0 ? s.ax : s.ay;
				float h = k == 0 ? s.hx : s.hy;
				float lo = Vector2.Dot(o - s.c, axis);
				float ld = Vector2.Dot(dir, axis);
				if (Math.Abs(ld) < 1e-9f && Math.Abs(lo) > h) return false;
				if (Math.Abs(ld) < 1e-9f) continue;
				float t1 = (-h * Math.Sign(ld) - lo) / ld;
				if (t1 > t) t = t1;
				exit = Math.Min(exit, (h * Math.Sign(ld) - lo) / ld);
				if (t > exit) return false;
			}
			return true;
		}

		/// How deep a and b overlap (negative: the gap between them), with the normal n that
		/// pushes a out of b.
		static float Contact(Shape a, Shape b, out Vector2 n)
		{
			float depth;
			if (a.r == 0 && b.r == 0)
			{
				// Two boxes: the axis of least overlap among the four face normals.
				depth = float.MaxValue;
				n = Vector2.up;
				foreach (Vector2 axis in new Vector2[] { a.ax, a.ay, b.ax, b.ay })
				{
					float s = Vector2.Dot(a.c - b.c, axis);
					float o = Extent(a, axis) + Extent(b, axis) - Math.Abs(s);
					if (o < depth)
					{
						depth = o;
						n = s < 0 ? -axis : axis;
					}
				}
				return depth;
			}
			if (a.r == 0)
			{
				depth = Contact(b, a, out n);
				n = -n;
				return depth;
			}
			// a is round: measure from the nearest point of b's inner box.
			Vector2 diff = a.c - b.Nearest(a.c);
			float dist = diff.magnitude;
			if (dist > 1e-6f)
			{
				n = diff / dist;
				return a.r + b.r - dist;
			}
			// The centre is inside the box: leave by the nearest face.
			float lx = Vector2.Dot(a.c - b.c, b.ax);
			float ly = Vector2.Dot(a.c - b.c, b.ay);
			bool alongX = b.hx - Math.Abs(lx) < b.hy - Math.Abs(ly);
			n = alongX ? b.ax * Mathf.Sign(lx) : b.ay * Mathf.Sign(ly);
			return (alongX ? b.hx - Math.Abs(lx) : b.hy - Math.Abs(ly)) + a.r + b.r;
		}

		static float Extent(Shape s, Vector2 axis)
		{
			return s.hx * Math.Abs(Vector2.Dot(s.ax, axis)) + s.hy * Math.Abs(Vector2.Dot(s.ay, axis)) + s.r;
		}

		/// One physics step, run by the frame loop: moves the bodies in sub-steps short enough that
		/// nothing passes through a collider, resolves contacts, then sends the enter messages.
		internal static void Simulate(float dt)
		{
			List<Collider2D> colliders = Live(AllLayers);
			int count = colliders.Count;
			Rigidbody2D[] bodyOf = new Rigidbody2D[count];
			bool[] dynamic = new bool[count];
			Shape[] shapes = new Shape[count];
			List<Rigidbody2D> bodies = new List<Rigidbody2D>();
			foreach (Object o in Engine.FindAll(typeof(Rigidbody2D)))
			{
				bodies.Add((Rigidbody2D)o);
				((Rigidbody2D)o).Prepare(dt);
			}
			float smallest = float.MaxValue;
			float travel = 0;
			for (int i = 0; i < count; i++)
			{
				Rigidbody2D body = bodyOf[i] = colliders[i].attachedRigidbody;
				if (body == null) continue;
				dynamic[i] = !body.isKinematic;
				Shape s = colliders[i].GetShape();
				if (dynamic[i]) smallest = Math.Min(smallest, s.Size);
				float reach = Vector2.Distance(s.c, body.position) + s.Bound;
				travel = Math.Max(travel, (body.stepVelocity.magnitude + Math.Abs(body.stepSpin) * Mathf.Deg2Rad * reach) * dt);
			}
			// Every body is swept as Continuous detection would: no sub-step moves anything more
			// than a quarter of the smallest moving collider.
			int steps = smallest == float.MaxValue ? 1 : Mathf.Clamp(Mathf.CeilToInt(travel / (smallest / 4)), 1, 64);
			Dictionary<long, Pair> met = new Dictionary<long, Pair>();
			List<Pair> order = new List<Pair>();
			for (int step = 0; step < steps; step++)
			{
				foreach (Rigidbody2D body in bodies) body.Advance(dt / steps);
				for (int i = 0; i < count; i++) shapes[i] = colliders[i].GetShape();
				// Passes until nothing changes, so that a pile of bodies settles.
				bool busy = true;
				for (int pass = 0; busy && pass < 16; pass++)
				{
					busy = false;
					for (int i = 0; i < count; i++)
					{
						if (!dynamic[i]) continue;
						for (int j = 0; j < count; j++)
						{
							if (j == i || (dynamic[j] && j < i) || bodyOf[j] == bodyOf[i]) continue;
							if (GetIgnoreLayerCollision(colliders[i].gameObject.layer, colliders[j].gameObject.layer)) continue;
							if ((shapes[i].c - shapes[j].c).magnitude > shapes[i].Bound + shapes[j].Bound + Slop) continue;
							Vector2 n;
							float depth = Contact(shapes[i], shapes[j], out n);
							bool trigger = colliders[i].isTrigger || colliders[j].isTrigger;
							long key = Key(colliders[i], colliders[j]);
							// A solid contact that touched last step lasts while within the slop.
							if (depth < (!trigger && touching.Contains(key) ? -Slop : 0)) continue;
							Rigidbody2D a = bodyOf[i];
							Rigidbody2D b = bodyOf[j];
							Vector2 relative = a.velocity - (b != null ? b.PointVelocity(shapes[i].c - n * shapes[i].r) : Vector2.zero);
							if (!met.ContainsKey(key))
							{
								met[key] = new Pair(colliders[i], colliders[j], trigger);
								order.Add(met[key]);
							}
							if (trigger) continue;
							Vector2 push = n * Math.Max(depth, 0) * (dynamic[j] ? 0.5f : 1);
							a.Shift(push);
							shapes[i].c += push;
							if (dynamic[j])
							{
								b.Shift(-push);
								shapes[j].c -= push;
							}
							a.touched = true;
							if (b != null) b.touched = true;
							if (Respond(a, dynamic[j] ? b : null, n, relative) || depth > 1e-4f) busy = true;
						}
					}
				}
			}
			foreach (Rigidbody2D body in bodies) body.Finish();
			HashSet<long> before = touching;
			touching = new HashSet<long>(met.Keys);
			foreach (Pair pair in order)
			{
				if (before.Contains(Key(pair.a, pair.b))) continue;
				if (pair.trigger)
				{
					Notify(pair.a, "OnTriggerEnter2D", pair.b);
					Notify(pair.b, "OnTriggerEnter2D", pair.a);
				}
				else
				{
					Notify(pair.a, "OnCollisionEnter2D", new Collision2D(pair.b));
					Notify(pair.b, "OnCollisionEnter2D", new Collision2D(pair.a));
				}
			}
		}

		/// Takes out the approaching speed along n (bouncing back a share of it) with some friction;
		/// b is null when the other side is static or kinematic. False when they were not approaching.
		static bool Respond(Rigidbody2D a, Rigidbody2D b, Vector2 n, Vector2 relative)
		{
			float vn = Vector2.Dot(relative, n);
			if (vn > -1e-5f) return false;
			float ia = 1 / a.Mass;
			float ib = b != null ? 1 / b.Mass : 0;
			float j = -(1 + (-vn < velocityThreshold ? 0 : bounciness)) * vn / (ia + ib);
			Vector2 impulse = n * j;
			Vector2 tangent = relative - n * vn;
			float slide = tangent.magnitude;
			if (slide > 1e-6f) impulse -= tangent / slide * Math.Min(friction * j, slide / (ia + ib));
			a.velocity += impulse * ia;
			if (b != null) b.velocity -= impulse * ib;
			return true;
		}

		static long Key(Collider2D a, Collider2D b)
		{
			long x = a.GetInstanceID();
			long y = b.GetInstanceID();
			return x < y ? (x << 32) | y : (y << 32) | x;
		}

		/// Sends to the collider's object and to its body's object when that is another one.
		static void Notify(Collider2D c, string message, object arg)
		{
			if (c == null || !c.gameObject.activeInHierarchy) return;
			c.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody2D body = c.attachedRigidbody;
			if (body != null && body.gameObject != c.gameObject) body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
