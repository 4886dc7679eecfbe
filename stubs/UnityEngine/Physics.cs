// Stand-in for Unity's camera and physics. Physics is not simulated: raycasts and overlaps test
// the colliders' world bounds, contacts come from the host (Engine.Touch), and a Rigidbody keeps
// its velocities, kinematic flag, centre of mass and sleep state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;

		public float aspect { get { return Screen.width / (float)Screen.height; } }

		/// <summary>
		/// The first enabled camera tagged "MainCamera" on an active object.
		/// </summary>
		public static Camera main {
			get {
				foreach (Camera c in Engine.FindAll<Camera>())
					if (c.enabled && c.tag == "MainCamera")
						return c;
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }

		/// <summary>
		/// For an orthographic camera: from the screen point on the near plane, straight ahead.
		/// </summary>
		public Ray ScreenPointToRay (Vector3 position) {
			float vx = position.x / Screen.width * 2f - 1f;
			float vy = position.y / Screen.height * 2f - 1f;
			Vector3 offset = new Vector3(vx * orthographicSize * aspect, vy * orthographicSize, nearClipPlane);
			return new Ray(transform.position + transform.rotation * offset, transform.forward);
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray (Vector3 origin, Vector3 direction) {
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;

		public Transform transform { get { return collider ? collider.transform : null; } }
	}

	public sealed class Collision
	{
		public readonly GameObject gameObject;

		public Collision (GameObject other) { gameObject = other; }

		public Transform transform { get { return gameObject.transform; } }
		public Collider collider { get { return gameObject.collider; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
	}

	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 center;

		/// <summary>
		/// Half the size of the collider's axis-aligned world box.
		/// </summary>
		internal abstract Vector3 Extents ();

		internal Vector3 WorldCenter () { return transform.TransformPoint(center); }

		protected Vector3 Scale () {
			Vector3 s = transform.lossyScale;
			return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
		}

		protected float MaxScale () {
			Vector3 s = Scale();
			return Math.Max(s.x, Math.Max(s.y, s.z));
		}
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		internal override Vector3 Extents () { return Vector3.Scale(size, Scale()) * 0.5f; }
	}

	public sealed class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal override Vector3 Extents () { return Vector3.one * radius * MaxScale(); }
	}

	public sealed class CapsuleCollider : Collider
	{
		public float radius = 0.5f;
		public float height = 1f;
		/// <summary>
		/// 0 along x, 1 along y, 2 along z.
		/// </summary>
		public int direction = 1;

		internal override Vector3 Extents () {
			float r = radius * MaxScale();
			Vector3 e = new Vector3(r, r, r);
			float half = Math.Max(r, height * 0.5f * MaxScale());
			if (direction == 0) e.x = half;
			else if (direction == 1) e.y = half;
			else e.z = half;
			return e;
		}
	}

	public sealed class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public float mass = 1f;
		public Vector3 centerOfMass;
		bool sleeping;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		public bool IsSleeping () { return sleeping; }
		public void WakeUp () { sleeping = false; }

		/// <summary>
		/// A force applied over one physics step.
		/// </summary>
		public void AddTorque (Vector3 torque) {
			if (isKinematic)
				return;
			angularVelocity += torque * (Engine.FrameTime / mass);
			sleeping = false;
		}

		/// <summary>
		/// Pushes the body away from the explosion, fading to nothing at the radius.
		/// </summary>
		public void AddExplosionForce (float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier) {
			if (isKinematic)
				return;
			Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
			Vector3 d = position - from;
			float dist = d.magnitude;
			if (explosionRadius > 0f && dist > explosionRadius)
				return;
			float falloff = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
			Vector3 dir = dist > 0f ? d / dist : Vector3.up;
			velocity += dir * (explosionForce * falloff * Engine.FrameTime / mass);
			sleeping = false;
		}
	}

	public static class Physics
	{
		/// <summary>
		/// The nearest enabled collider whose world box the ray enters within the distance.
		/// </summary>
		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float distance) {
			hitInfo = new RaycastHit();
			float best = float.MaxValue;
			foreach (Collider c in Engine.FindAll<Collider>()) {
				if (!c.enabled)
					continue;
				float t;
				if (Enter(ray, c.WorldCenter(), c.Extents(), out t) && t <= distance && t < best) {
					best = t;
					hitInfo.collider = c;
					hitInfo.distance = t;
					hitInfo.point = ray.origin + ray.direction * t;
				}
			}
			return hitInfo.collider != null;
		}

		/// <summary>
		/// Enabled colliders whose world box meets the sphere.
		/// </summary>
		public static Collider[] OverlapSphere (Vector3 position, float radius) {
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Engine.FindAll<Collider>()) {
				if (!c.enabled)
					continue;
				Vector3 ctr = c.WorldCenter(), e = c.Extents();
				float dx = Math.Max(0f, Math.Abs(position.x - ctr.x) - e.x);
				float dy = Math.Max(0f, Math.Abs(position.y - ctr.y) - e.y);
				float dz = Math.Max(0f, Math.Abs(position.z - ctr.z) - e.z);
				if (dx * dx + dy * dy + dz * dz <= radius * radius)
					found.Add(c);
			}
			return found.ToArray();
		}

		static bool Enter (Ray ray, Vector3 center, Vector3 ext, out float t) {
			float tMin = 0f, tMax = float.MaxValue;
			t = 0f;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
			float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { center.x - ext.x, center.y - ext.y, center.z - ext.z };
			float[] hi = { center.x + ext.x, center.y + ext.y, center.z + ext.z };
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(d[i]) < 1e-8f) {
					if (o[i] < lo[i] || o[i] > hi[i])
						return false;
					continue;
				}
				float a = (lo[i] - o[i]) / d[i], b = (hi[i] - o[i]) / d[i];
				tMin = Math.Max(tMin, Math.Min(a, b));
				tMax = Math.Min(tMax, Math.Max(a, b));
				if (tMin > tMax)
					return false;
			}
			t = tMin;
			return true;
		}
	}
}
