// Stand-in for the Unity engine (no Unity here): plain physics. There are no meshes, so a collider is
// the axis-aligned box of its transform (a unit cube scaled by its world scale), and a CapsuleCollider
// the upright box around its capsule. Bodies fall and move by their velocity, with no collision
// response; they send the trigger messages.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool isTrigger;

		internal virtual Vector3 size => transform.lossyScale;
		internal Vector3 min => transform.position - size * 0.5f;
		internal Vector3 max => transform.position + size * 0.5f;
	}

	public class BoxCollider : Collider
	{
	}

	public class MeshCollider : Collider
	{
	}

	public class CapsuleCollider : Collider
	{
		public float height = 2;
		public float radius = 0.5f;

		internal override Vector3 size => new Vector3(radius * 2, height, radius * 2);
	}

	public enum ForceMode
	{
		Force,
		Acceleration,
		VelocityChange,
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1;

		internal Vector3 force;
		internal HashSet<Collider> touching = new HashSet<Collider>();

		// A force acts over the next physics step, an acceleration too but whatever the mass; a
		// velocity change at once.
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if(mode == ForceMode.VelocityChange)
			{
				velocity += force;
			}
			else
			{
				this.force += mode == ForceMode.Acceleration ? force * mass : force;
			}
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
	}

	public static class LayerMask
	{
		// The layer names, by layer; the host fills them as the project's settings would.
		public static string[] names = new string[32];

		public static int NameToLayer(string layerName) => System.Array.IndexOf(names, layerName);
	}

	public static class Physics
	{
		const float step = 0.02f;
		static Vector3 gravity = new Vector3(0, -9.81f, 0);

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask)
		{
			return Cast(origin, direction, 0, out hit, distance, layerMask);
		}

		// The distance is how far the sphere's centre travels; the point is where it touches the face.
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float distance, int layerMask)
		{
			return Cast(origin, direction, radius, out hit, distance, layerMask);
		}

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask)
		{
			RaycastHit hit;
			return Cast(start, end - start, 0, out hit, (end - start).magnitude, layerMask);
		}

		static IEnumerable<Collider> Colliders() => Engine.Components(false).OfType<Collider>();

		// The nearest face entered along the ray, of the boxes grown by the radius; a ray that starts
		// inside a box does not hit it.
		static bool Cast(Vector3 origin, Vector3 direction, float radius, out RaycastHit hit, float distance, int layerMask)
		{
			hit = new RaycastHit { distance = float.PositiveInfinity };
			Vector3 d = direction.normalized;
			foreach(Collider c in Colliders())
			{
				if(c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0)
				{
					continue;
				}
				Vector3 min = c.min - Vector3.one * radius, max = c.max + Vector3.one * radius;
				float enter = 0, exit = distance;
				int axis = -1;
				for(int i = 0; i < 3; i++)
				{
					if(d[i] == 0)
					{
						exit = origin[i] < min[i] || origin[i] > max[i] ? -1 : exit;
						continue;
					}
					float t1 = (min[i] - origin[i]) / d[i], t2 = (max[i] - origin[i]) / d[i];
					if(System.Math.Min(t1, t2) > enter)
					{
						enter = System.Math.Min(t1, t2);
						axis = i;
					}
					exit = System.Math.Min(exit, System.Math.Max(t1, t2));
				}
				if(axis < 0 || enter > exit || enter >= hit.distance)
				{
					continue;
				}
				Vector3 normal = Vector3.zero;
				normal[axis] = d[axis] > 0 ? -1 : 1;
				hit.distance = enter;
				hit.normal = normal;
				hit.point = origin + d * enter - normal * radius;
			}
			return hit.distance != float.PositiveInfinity;
		}

		static bool Overlap(Collider a, Collider b)
		{
			for(int i = 0; i < 3; i++)
			{
				if(a.min[i] >= b.max[i] || b.min[i] >= a.max[i])
				{
					return false;
				}
			}
			return true;
		}

		internal static void Step()
		{
			List<Collider> triggers = Colliders().Where(c => c.isTrigger).ToList();
			foreach(Rigidbody rb in Engine.Components(false).OfType<Rigidbody>())
			{
				rb.velocity += (gravity + rb.force / rb.mass) * step;
				rb.force = Vector3.zero;
				rb.transform.position += rb.velocity * step;
				Collider body = rb.GetComponent<Collider>();
				foreach(Collider c in triggers)
				{
					bool inside = Overlap(body, c);
					bool was = !inside && rb.touching.Remove(c);
					string message = inside ? (rb.touching.Add(c) ? "OnTriggerEnter" : "OnTriggerStay") : was ? "OnTriggerExit" : null;
					if(message != null)
					{
						foreach(Component s in c.gameObject.components.ToArray())
						{
							Engine.Send(s, message, body);
						}
						foreach(Component s in body.gameObject.components.ToArray())
						{
							Engine.Send(s, message, c);
						}
					}
				}
			}
		}
	}
}
