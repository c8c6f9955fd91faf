// Stand-in for Unity's physics: Physics.SphereCast sweeps a sphere against the scene's active box colliders
// (real geometry); Collider, BoxCollider, RaycastHit, and a Rigidbody whose torque changes its angular
// velocity at once (no simulation step).
using System;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
	}

	public class Collider : Component
	{
	}

	/// <summary>A box of the given size around the given centre, both in the object's local space.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
	}

	public static class Physics
	{
		/// <summary>
		/// Sweeps a sphere from origin along direction for up to maxDistance and reports the first box
		/// collider, on an active object whose layer is in layerMask, that it touches. As in Unity, colliders the
		/// sphere already overlaps at the origin are not reported.
		/// </summary>
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool bHit = false;
			Vector3 vDir = direction.normalized;
			foreach (BoxCollider b in Object.FindObjectsOfType<BoxCollider>())
			{
				if ((layerMask & (1 << b.gameObject.layer)) == 0) continue;
				RaycastHit h;
				if (SweepBox(b, origin, radius, vDir, maxDistance, out h) && (!bHit || h.distance < hitInfo.distance))
				{
					hitInfo = h;
					bHit = true;
				}
			}
			return bHit;
		}

		static bool SweepBox(BoxCollider box, Vector3 origin, float radius, Vector3 dir, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			// work in the box's frame (rotation only), where it is an axis-aligned box of half extents e
			Transform t = box.transform;
			Vector3 c = t.TransformPoint(box.center);
			Quaternion q = t.rotation;
			Quaternion qi = Quaternion.Inverse(q);
			Vector3 s = t.lossyScale;
			Vector3 e = new Vector3(Math.Abs(box.size.x * s.x), Math.Abs(box.size.y * s.y), Math.Abs(box.size.z * s.z)) * 0.5f;
			Vector3 o = qi * (origin - c);
			Vector3 d = qi * dir;
			Func<float, float> dist = tt => Distance(o + d * tt, e);

			if (dist(0f) <= radius) return false;
			// the distance to a convex box along a line is convex; past the box's far side it only grows
			float fEnd = Math.Min(maxDistance, Vector3.Dot(-o, d) + e.magnitude);
			if (!(fEnd > 0f)) return false;
			float a = 0f, b = fEnd;
			for (int i = 0; i < 100; i++)
			{
				float m1 = a + (b - a) / 3f, m2 = b - (b - a) / 3f;
				if (dist(m1) < dist(m2)) b = m2; else a = m1;
			}
			float fClosest = (a + b) * 0.5f;
			if (dist(fClosest) > radius) return false;
			// first touch: the distance falls monotonically to the closest point, so bisect for radius
			a = 0f;
			b = fClosest;
			for (int i = 0; i < 60; i++)
			{
				float m = (a + b) * 0.5f;
				if (dist(m) <= radius) b = m; else a = m;
			}
			Vector3 vCenter = o + d * b;
			Vector3 vContact = Clamp(vCenter, e);
			hit.distance = b;
			hit.point = c + q * vContact;
			hit.normal = (q * (vCenter - vContact)).normalized;
			hit.collider = box;
			return true;
		}

		static Vector3 Clamp(Vector3 p, Vector3 e)
		{
			return new Vector3(Mathf.Clamp(p.x, -e.x, e.x), Mathf.Clamp(p.y, -e.y, e.y), Mathf.Clamp(p.z, -e.z, e.z));
		}

		static float Distance(Vector3 p, Vector3 e) { return (p - Clamp(p, e)).magnitude; }
	}

	public enum ForceMode
	{
		Acceleration = 5
	}

	public class Rigidbody : Component
	{
		public float maxAngularVelocity = 7f;
		public Vector3 angularVelocity;

		/// <summary>Applies a torque given in local axes as an angular acceleration over this frame (ForceMode.Acceleration, the one mode the game uses).</summary>
		public void AddRelativeTorque(Vector3 torque, ForceMode mode)
		{
			angularVelocity = Vector3.ClampMagnitude(angularVelocity + transform.TransformDirection(torque) * Time.deltaTime, maxAngularVelocity);
		}
	}
}
