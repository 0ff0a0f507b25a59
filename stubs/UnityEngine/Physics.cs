// A stand-in for the engine's 2D physics: boxes, gravity, push-out, contact and trigger messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	/// <summary>
	/// A collider is a box: its transform's position ± size/2.
	/// </summary>
	public class Collider2D : Behaviour {
		public bool isTrigger;
		public Vector2 size = new Vector2(1, 1);

		public Bounds bounds { get { return new Bounds(transform.position, size); } }

		internal bool Overlaps(Vector3 at, Collider2D other){
			Bounds b = other.bounds;
			return Math.Abs(at.x - b.center.x) < size.x / 2 + b.extents.x - 1e-4f && Math.Abs(at.y - b.center.y) < size.y / 2 + b.extents.y - 1e-4f;
		}
	}

	public class BoxCollider2D : Collider2D {}

	/// <summary>
	/// An EdgeCollider2D here is a box like the others, 1 by 1 by default, where Unity's is a line
	/// through its points.
	/// </summary>
	public class EdgeCollider2D : Collider2D {}

	public enum RigidbodyInterpolation2D { None, Interpolate }

	public enum ForceMode2D { Impulse }

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public RigidbodyInterpolation2D interpolation;

		public void AddForce(Vector2 force, ForceMode2D mode){
			velocity = new Vector2(velocity.x + force.x, velocity.y + force.y);
		}
	}

	public class Collision2D {
		public Transform transform;
	}

	public struct RaycastHit2D {
		public Collider2D collider;

		public static implicit operator bool(RaycastHit2D hit){
			return hit.collider != null;
		}
	}

	public static class Physics2D {
		internal static HashSet<(Collider2D, Collider2D)> touching = new(), overlapping = new();

		/// <summary>
		/// Hits when the circle at the cast's end touches a solid box that does not hold the origin.
		/// </summary>
		public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance){
			Vector2 end = new Vector2(origin.x + direction.x * distance, origin.y + direction.y * distance);
			// Only the circle at the cast's end is tested and boxes holding the origin are
			// skipped; Unity sweeps the whole path and by default reports a collider the cast
			// starts in.
			foreach(Collider2D c in Scene.Active<Collider2D>().Where(c => !c.isTrigger)){
				Bounds b = c.bounds;
				float dx = Math.Max(Math.Abs(end.x - b.center.x) - b.extents.x, 0), dy = Math.Max(Math.Abs(end.y - b.center.y) - b.extents.y, 0);
				bool holdsOrigin = Math.Abs(origin.x - b.center.x) <= b.extents.x && Math.Abs(origin.y - b.center.y) <= b.extents.y;
				if(!holdsOrigin && dx * dx + dy * dy < radius * radius - 1e-3f){
					return new RaycastHit2D { collider = c };
				}
			}
			return new RaycastHit2D();
		}

		static (Collider2D, Collider2D) Pair(Collider2D a, Collider2D b){
			return a.id < b.id ? (a, b) : (b, a);
		}

		internal static void Simulate(){
			List<Collider2D> colliders = Scene.Active<Collider2D>(), solid = colliders.Where(c => !c.isTrigger).ToList();
			HashSet<(Collider2D, Collider2D)> contacts = new(), overlaps = new();
			foreach(Rigidbody2D body in Scene.Active<Rigidbody2D>()){
				body.velocity.y -= 9.81f * Time.deltaTime;
				Collider2D own = solid.Find(c => c.gameObject == body.gameObject);
				Move(body, own, solid, new Vector3(body.velocity.x * Time.deltaTime, 0, 0), contacts);
				Move(body, own, solid, new Vector3(0, body.velocity.y * Time.deltaTime, 0), contacts);
			}
			Enter(contacts, touching, "OnCollisionEnter2D");
			touching = contacts;
			// Trigger pairs here need no Rigidbody2D; Unity sends trigger messages only when one
			// of the two has one.
			foreach(Collider2D t in colliders.Where(c => c.isTrigger)){
				foreach(Collider2D o in colliders.Where(o => o.gameObject != t.gameObject && o.Overlaps(o.transform.position, t))){
					overlaps.Add(Pair(t, o));
				}
			}
			Enter(overlaps, overlapping, "OnTriggerEnter2D");
			overlapping = overlaps;
		}

		/// <summary>
		/// Sends the message to both objects of each pair that touches now and did not before.
		/// </summary>
		static void Enter(HashSet<(Collider2D, Collider2D)> now, HashSet<(Collider2D, Collider2D)> before, string message){
			foreach((Collider2D a, Collider2D b) in now.Except(before)){
				bool trigger = message == "OnTriggerEnter2D";
				Scene.Send(a.gameObject, message, trigger ? b : new Collision2D { transform = b.transform });
				Scene.Send(b.gameObject, message, trigger ? a : new Collision2D { transform = a.transform });
			}
		}

		/// <summary>
		/// Moves the body along one axis; a box it moved into pushes it back out and stops that axis.
		/// </summary>
		static void Move(Rigidbody2D body, Collider2D own, List<Collider2D> solid, Vector3 step, HashSet<(Collider2D, Collider2D)> contacts){
			Vector3 before = body.transform.position;
			body.transform.position = before + step;
			if(own == null){
				return;
			}
			foreach(Collider2D c in solid.Where(c => c.gameObject != own.gameObject && own.Overlaps(own.transform.position, c))){
				contacts.Add(Pair(own, c));
				if(own.Overlaps(before, c)){
					continue;
				}
				Vector3 p = body.transform.position;
				Bounds b = c.bounds;
				if(step.x != 0){
					p.x = b.center.x - Math.Sign(step.x) * (b.extents.x + own.size.x / 2);
					body.velocity.x = 0;
				}else{
					p.y = b.center.y - Math.Sign(step.y) * (b.extents.y + own.size.y / 2);
					body.velocity.y = 0;
				}
				body.transform.position = p;
			}
		}
	}
}
