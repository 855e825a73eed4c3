// Stand-in for Unity's physics: every collider is a box, bodies move axis by axis and stop at
// solid boxes, and overlaps with triggers send OnTriggerEnter and OnTriggerStay.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Collider : Component {
		public Vector3 center, size;
		public bool isTrigger;
		Vector3 mid(Vector3 offset) {
			Vector3 s = transform.localScale;
			return transform.position + offset + new Vector3(center.x * s.x, center.y * s.y, center.z * s.z);
		}
		Vector3 half() {
			Vector3 s = transform.localScale;
			return new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
		}
		internal Vector3 lo(Vector3 offset) { return mid(offset) - half(); }
		internal Vector3 hi(Vector3 offset) { return mid(offset) + half(); }
		internal bool overlaps(Collider o, Vector3 offset) {
			Vector3 a = lo(offset), b = hi(offset), c = o.lo(new Vector3()), d = o.hi(new Vector3());
			return a.x < d.x && c.x < b.x && a.y < d.y && c.y < b.y && a.z < d.z && c.z < b.z;
		}
		internal bool blocked(Vector3 offset) {
			return Object.FindObjectsOfType<Collider>().Any(c => !c.isTrigger && c.gameObject != gameObject && overlaps(c, offset));
		}
	}
	public class BoxCollider : Collider {}
	/// <summary>
	/// Here a capsule is the same box as BoxCollider, sized by size, whereas Unity's
	/// CapsuleCollider is shaped by a radius and a height.
	/// </summary>
	public class CapsuleCollider : Collider {}

	public struct RaycastHit {
		public Collider collider;
	}

	public enum ForceMode { Impulse }
	public enum RigidbodyConstraints { None, FreezeAll }

	public class Rigidbody : Component {
		public Vector3 velocity;
		public float mass = 1;
		public bool useGravity = true;
		public RigidbodyConstraints constraints;
		Vector3 force;
		public void AddForce(Vector3 f) { force += f; }
		// The bodies here are never rotated, so relative is the same as world space.
		public void AddRelativeForce(Vector3 f, ForceMode mode) { velocity += f * (1 / mass); }
		public bool SweepTest(Vector3 direction, out RaycastHit hit, float distance) {
			Collider me = GetComponent<Collider>();
			Vector3 d = direction.normalized * distance;
			// Only the end position is tested for overlap, so a thin box lying between the start
			// and the end is missed, whereas Unity's SweepTest checks the whole path.
			hit = new RaycastHit { collider = Object.FindObjectsOfType<Collider>().FirstOrDefault(c => !c.isTrigger && c.gameObject != gameObject && me.overlaps(c, d)) };
			return hit.collider != null;
		}
		internal void step() {
			Vector3 f = force;
			force = new Vector3();
			if (constraints == RigidbodyConstraints.FreezeAll) return;
			velocity += f * (Time.deltaTime / mass);
			Collider me = GetComponent<Collider>();
			for (int i = 0; i < 3; i++) {
				Vector3 s = new Vector3();
				s[i] = velocity[i] * Time.deltaTime;
				transform.position += s;
				if (me.isTrigger || !me.blocked(new Vector3())) continue;
				transform.position -= s;
				velocity[i] = 0;
				// Landing also ends a slide, as friction would.
				if (i == 1) velocity.x = 0;
			}
		}
	}

	public static class Physics {
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		// A box that holds the origin is not hit.
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance) {
			Vector3 d = direction.normalized;
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>()) {
				Vector3 lo = c.lo(new Vector3()), hi = c.hi(new Vector3());
				float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
				for (int i = 0; i < 3; i++) {
					if (d[i] == 0) {
						if (origin[i] < lo[i] || origin[i] > hi[i]) exit = -1;
						continue;
					}
					float t1 = (lo[i] - origin[i]) / d[i], t2 = (hi[i] - origin[i]) / d[i];
					enter = Math.Max(enter, Math.Min(t1, t2));
					exit = Math.Min(exit, Math.Max(t1, t2));
				}
				if (enter >= 0 && enter <= distance && enter < exit) hits.Add(new RaycastHit { collider = c });
			}
			return hits.ToArray();
		}
		static void send(Collider to, string m, Collider other) {
			foreach (MonoBehaviour b in to.gameObject.comps.OfType<MonoBehaviour>().ToList()) b.call(m, other);
		}
		internal static void step() {
			Rigidbody[] bodies = Object.FindObjectsOfType<Rigidbody>();
			foreach (Rigidbody r in bodies) r.step();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			foreach (Rigidbody r in bodies) {
				Collider a = r.GetComponent<Collider>();
				foreach (Collider b in Object.FindObjectsOfType<Collider>()) {
					if (b.gameObject == a.gameObject || !(a.isTrigger || b.isTrigger) || !a.overlaps(b, new Vector3()) || !now.Add((a, b))) continue;
					string m = touching.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
					send(a, m, b);
					send(b, m, a);
				}
			}
			// No OnTriggerExit is sent when a pair stops overlapping; the pair simply drops out of
			// touching, whereas Unity sends OnTriggerExit.
			touching = now;
		}
	}
}
