// A stand-in for the Unity engine: plain 2D and 3D bodies, box colliders, trigger messages and raycasts.
namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float mass = 1, gravityScale = 1, angularVelocity, drag;
		public void AddForce(Vector2 force) => velocity += force / mass * Time.fixedDeltaTime;
		/// <summary>
		/// This stub divides by mass, unlike Unity, which divides torque by the body's inertia.
		/// </summary>
		public void AddTorque(float torque) => angularVelocity += torque / mass * Time.fixedDeltaTime;
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 size = Vector2.one, offset;
	}

	public class BoxCollider2D : Collider2D { }

	// Uses its box.
	public class PolygonCollider2D : Collider2D { }

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public float distance;
		public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
	}

	public static class Physics2D
	{
		internal static HashSet<(Component, Component)> touching = new HashSet<(Component, Component)>();

		internal static void Step()
		{
			foreach(var body in Solver.All<Rigidbody2D>()){
				body.velocity += new Vector2(0, -9.81f * body.gravityScale * Time.fixedDeltaTime);
				body.velocity /= 1 + body.drag * Time.fixedDeltaTime;
				body.transform.position += (Vector3)(body.velocity * Time.fixedDeltaTime);
				if(body.angularVelocity != 0)
					body.transform.Rotate(0, 0, body.angularVelocity * Time.fixedDeltaTime);
			}
			Solver.Step(Solver.All<Collider2D>().ToList<Component>(), touching, "2D");
		}

		// Tests the segment from origin to origin + direction × distance, so a negative distance reaches backwards.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			var d = ((Vector3)direction).normalized * distance;
			var (c, t) = Solver.Raycast(origin, d, Solver.All<Collider2D>().Where(x => (layerMask & 1 << x.gameObject.layer) != 0), 2);
			return c == null ? new RaycastHit2D() : new RaycastHit2D { collider = (Collider2D)c, point = (Vector3)origin + d * t, distance = d.magnitude * t };
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1;
		public void AddForce(Vector3 force) => velocity += force / mass * Time.fixedDeltaTime;
	}

	public class Collider : Behaviour
	{
		public bool isTrigger;
		public Vector3 size = Vector3.one, center;
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
	}

	public static class Physics
	{
		internal static HashSet<(Component, Component)> touching = new HashSet<(Component, Component)>();

		internal static void Step()
		{
			foreach(var body in Solver.All<Rigidbody>())
				body.transform.position += body.velocity * Time.fixedDeltaTime;
			Solver.Step(Solver.All<Collider>().ToList<Component>(), touching, "");
		}

		/// <summary>
		/// The default reach is 1e6 in this stub, unlike Unity's Mathf.Infinity, and no layer mask
		/// is taken.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = 1e6f)
		{
			var (c, t) = Solver.Raycast(ray.origin, ray.direction * maxDistance, Solver.All<Collider>(), 3);
			hit = c == null ? new RaycastHit() : new RaycastHit { collider = (Collider)c, point = ray.origin + ray.direction * maxDistance * t, distance = maxDistance * t };
			return c != null;
		}
	}

	internal static class Solver
	{
		internal static List<T> All<T>() where T : Component =>
			World.Live().SelectMany(go => go.GetComponents<T>()).Where(c => c is not Behaviour b || b.enabled).ToList();

		static bool Trigger(Component c) => c is Collider2D c2 ? c2.isTrigger : ((Collider)c).isTrigger;

		// The body a collider belongs to: on its own object or a parent.
		static Component Body(Component c)
		{
			for(var t = c.transform; t != null; t = t.parent){
				Component b = c is Collider2D ? t.gameObject.GetComponent<Rigidbody2D>() : t.gameObject.GetComponent<Rigidbody>();
				if(b)
					return b;
			}
			return null;
		}

		/// <summary>
		/// Boxes stay aligned to the world axes whatever the rotation, unlike Unity, whose
		/// colliders turn with their transform.
		/// </summary>
		static (Vector3 min, Vector3 max) Box(Component c)
		{
			var s = c.transform.lossyScale;
			Vector3 size = c is Collider2D c2 ? (Vector3)c2.size : ((Collider)c).size, centre = c is Collider2D d2 ? (Vector3)d2.offset : ((Collider)c).center;
			var half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), c is Collider2D ? 1e6f : Math.Abs(size.z * s.z)) / 2;
			var mid = c.transform.position + Vector3.Scale(centre, s);
			return (mid - half, mid + half);
		}

		static bool Overlap(Component a, Component b)
		{
			var (amin, amax) = Box(a);
			var (bmin, bmax) = Box(b);
			return amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y && amin.z < bmax.z && bmin.z < amax.z;
		}

		internal static void Step(List<Component> colliders, HashSet<(Component, Component)> touching, string suffix)
		{
			var body = colliders.ToDictionary(c => c, Body);
			// A body does not pass through a solid collider: it is pushed out the shortest way.
			foreach(var a in colliders.Where(c => !Trigger(c) && body[c] != null))
				foreach(var b in colliders.Where(c => !Trigger(c) && body[c] != body[a] && Overlap(a, c)))
					PushOut(body[a], Box(a), Box(b));
			// Only trigger messages follow; solid contacts send no OnCollisionEnter messages in
			// this stub, unlike Unity.
			var now = new HashSet<(Component, Component)>();
			for(int i = 0; i < colliders.Count; i++)
				for(int j = i + 1; j < colliders.Count; j++){
					Component a = colliders[i], b = colliders[j];
					if((Trigger(a) || Trigger(b)) && (body[a] != null || body[b] != null) && body[a] != body[b] && Overlap(a, b))
						now.Add((a, b));
				}
			foreach(var p in now)
				Send(p, touching.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter", suffix);
			foreach(var p in touching.Where(p => !now.Contains(p) && p.Item1 && p.Item2))
				Send(p, "OnTriggerExit", suffix);
			touching.Clear();
			touching.UnionWith(now);
		}

		static void Send((Component a, Component b) p, string message, string suffix)
		{
			p.a.SendMessage(message + suffix, p.b);
			p.b.SendMessage(message + suffix, p.a);
		}

		static void PushOut(Component body, (Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b)
		{
			// Only x and y are tried, for 3D bodies too, so an overlap is never pushed out along
			// z, unlike Unity's 3D physics.
			float px = Math.Min(a.max.x - b.min.x, b.max.x - a.min.x), py = Math.Min(a.max.y - b.min.y, b.max.y - a.min.y);
			bool alongX = px < py;
			float sign = alongX ? (a.min.x + a.max.x < b.min.x + b.max.x ? -1 : 1) : (a.min.y + a.max.y < b.min.y + b.max.y ? -1 : 1);
			body.transform.position += alongX ? new Vector3(sign * px, 0) : new Vector3(0, sign * py);
			if(body is Rigidbody2D r2){
				if(alongX && r2.velocity.x * sign < 0) r2.velocity.x = 0;
				if(!alongX && r2.velocity.y * sign < 0) r2.velocity.y = 0;
			}
			else if(body is Rigidbody r){
				if(alongX && r.velocity.x * sign < 0) r.velocity.x = 0;
				if(!alongX && r.velocity.y * sign < 0) r.velocity.y = 0;
			}
		}

		// The nearest collider that the segment from origin to origin + d crosses, and how far along it.
		internal static (Component, float) Raycast(Vector3 origin, Vector3 d, IEnumerable<Component> colliders, int dims)
		{
			Component best = null;
			float bestT = float.MaxValue;
			foreach(var c in colliders){
				var (min, max) = Box(c);
				float t0 = 0, t1 = 1;
				for(int k = 0; k < dims && t0 <= t1; k++){
					float o = k == 0 ? origin.x : k == 1 ? origin.y : origin.z, v = k == 0 ? d.x : k == 1 ? d.y : d.z;
					float lo = k == 0 ? min.x : k == 1 ? min.y : min.z, hi = k == 0 ? max.x : k == 1 ? max.y : max.z;
					if(Math.Abs(v) < 1e-9f){
						if(o < lo || o > hi) t0 = 2;
						continue;
					}
					float a = (lo - o) / v, b = (hi - o) / v;
					t0 = Math.Max(t0, Math.Min(a, b));
					t1 = Math.Min(t1, Math.Max(a, b));
				}
				if(t0 <= t1 && t0 < bestT){
					best = c;
					bestT = t0;
				}
			}
			return (best, bestT);
		}
	}
}
