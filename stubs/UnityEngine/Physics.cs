// Stands in for the Unity engine: colliders, raycasts against their world boxes, and trigger messages (plain code).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool isTrigger;
		/// <summary>
		/// Unlike Unity, where bounds follow the collider's shape, this base collider's bounds are
		/// an empty box at the transform position, so raycasts and trigger checks treat it as a
		/// point.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		internal bool live { get { return !destroyed && !gameObject.isAsset && gameObject.activeInHierarchy; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 h = size * 0.5f;
				Bounds b = new Bounds(transform.position, Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z)));
				return b;
			}
		}
	}

	public class Rigidbody : Component
	{
		public bool useGravity = true;
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
	}

	public static class Physics
	{
		static Collider[] Colliders()
		{
			return Player.components.OfType<Collider>().Where(c => c.live).ToArray();
		}

		/// <summary>
		/// Unlike Unity, which tests each collider's own shape, this stub tests the ray against
		/// each collider's world-aligned bounds box, so a rotated box is hit by its enclosing box.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider c in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
				int axis = -1;
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++)
				{
					float o = ray.origin[i], d = ray.direction[i];
					if (d == 0) { miss = o < b.min[i] || o > b.max[i]; continue; }
					float t1 = (b.min[i] - o) / d, t2 = (b.max[i] - o) / d;
					if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
					if (t1 > enter) { enter = t1; axis = i; }
					exit = Mathf.Min(exit, t2);
					miss = enter > exit;
				}
				if (miss || axis < 0 || enter < 0 || enter > maxDistance || (found && enter >= hitInfo.distance)) continue;
				Vector3 normal = Vector3.zero;
				normal[axis] = ray.direction[axis] > 0 ? -1 : 1;
				hitInfo = new RaycastHit { collider = c, normal = normal, distance = enter };
				found = true;
			}
			return found;
		}

		internal static void SendTriggers(List<Collider[]> touching)
		{
			Collider[] all = Colliders();
			List<Collider[]> now = new List<Collider[]>();
			foreach (Collider a in all)
			{
				if (a.GetComponent<Rigidbody>() == null) continue;
				Bounds ab = a.bounds;
				foreach (Collider b in all)
				{
					if (b.gameObject == a.gameObject || !(a.isTrigger || b.isTrigger) || !ab.Intersects(b.bounds)) continue;
					if (b.GetComponent<Rigidbody>() != null && now.Any(p => p[0] == b && p[1] == a)) continue;
					now.Add(new[] { a, b });
				}
			}
			// Only OnTriggerEnter and OnTriggerExit are sent, once per frame. Unity also sends
			// OnTriggerStay while a pair keeps touching.
			foreach (Collider[] pair in now.Where(p => !touching.Any(q => q[0] == p[0] && q[1] == p[1])).ToArray())
				Message(pair, "OnTriggerEnter");
			foreach (Collider[] pair in touching.Where(p => p[0].live && p[1].live && !now.Any(q => q[0] == p[0] && q[1] == p[1])).ToArray())
				Message(pair, "OnTriggerExit");
			touching.Clear();
			touching.AddRange(now);
		}

		static void Message(Collider[] pair, string message)
		{
			for (int i = 0; i < 2; i++)
				if (pair[i].live && pair[1 - i].live)
					foreach (Component c in pair[i].gameObject.Components)
						if (c is MonoBehaviour m) m.Send(message, pair[1 - i]);
		}
	}
}
