// Stand-in for the Unity engine: colliders, rays and triggers. No physics simulation: a ray finds the nearest
// enabled BoxCollider or MeshCollider (triggers too, as in Unity 4) of an active scene object whose layer the mask holds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		[SerializeField] internal bool m_Enabled = true;
		public bool isTrigger;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		internal virtual bool Raycast(Vector3 origin, Vector3 dir, out float distance) { distance = 0; return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override bool Raycast(Vector3 origin, Vector3 dir, out float distance)
		{
			Quaternion inv = Quaternion.Inverse(transform.rotation);
			Vector3 o = inv * (origin - transform.position) - center, d = inv * dir;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { size.x / 2, size.y / 2, size.z / 2 };
			distance = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ds[i]) < 1e-9f)
				{
					if (os[i] < -hs[i] || os[i] > hs[i]) return false;
					continue;
				}
				float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			// As in Unity, a ray that starts inside the box does not hit it.
			if (tmax < tmin || tmin < 0) return false;
			distance = tmin;
			return true;
		}

		/// <summary>Whether a world point lies within reach of the box (its distance below radius).</summary>
		internal bool Near(Vector3 point, float radius)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (point - transform.position) - center;
			Vector3 h = size / 2;
			var q = new Vector3(Mathf.Clamp(p.x, -h.x, h.x), Mathf.Clamp(p.y, -h.y, h.y), Mathf.Clamp(p.z, -h.z, h.z));
			return (p - q).sqrMagnitude <= radius * radius;
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		Mesh cachedMesh;
		Vector3 cachedPos;
		Quaternion cachedRot;
		Vector3[] world;
		Vector3 min, max;

		void Prepare()
		{
			Vector3 pos = transform.position;
			Quaternion rot = transform.rotation;
			if (world != null && cachedMesh == sharedMesh && cachedPos == pos && cachedRot.Equals(rot)) return;
			cachedMesh = sharedMesh;
			cachedPos = pos;
			cachedRot = rot;
			Vector3[] v = sharedMesh.vertices;
			world = new Vector3[v.Length];
			min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			max = -min;
			for (int i = 0; i < v.Length; i++)
			{
				Vector3 w = pos + rot * v[i];
				world[i] = w;
				min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y), Math.Min(min.z, w.z));
				max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y), Math.Max(max.z, w.z));
			}
		}

		internal override bool Raycast(Vector3 origin, Vector3 dir, out float distance)
		{
			distance = float.MaxValue;
			if (sharedMesh == null) return false;
			Prepare();
			if (!BoxHit(origin, dir)) return false;
			int[] tris = sharedMesh.triangles;
			bool hit = false;
			for (int i = 0; i + 2 < tris.Length; i += 3)
			{
				if (Triangle(origin, dir, world[tris[i]], world[tris[i + 1]], world[tris[i + 2]], out float t) && t < distance)
				{
					distance = t;
					hit = true;
				}
			}
			return hit;
		}

		bool BoxHit(Vector3 o, Vector3 d)
		{
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ds[i]) < 1e-9f)
				{
					if (os[i] < lo[i] - 1e-4f || os[i] > hi[i] + 1e-4f) return false;
					continue;
				}
				float t1 = (lo[i] - 1e-4f - os[i]) / ds[i], t2 = (hi[i] + 1e-4f - os[i]) / ds[i];
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			return tmax >= tmin && tmax >= 0;
		}

		static bool Triangle(Vector3 o, Vector3 d, Vector3 a, Vector3 b, Vector3 c, out float t)
		{
			t = 0;
			Vector3 e1 = b - a, e2 = c - a, p = Vector3.Cross(d, e2);
			float det = Vector3.Dot(e1, p);
			// Both faces of a triangle count as hits because only the size of det is tested.
			// Unity's raycasts skip back faces unless queriesHitBackfaces is set.
			if (Math.Abs(det) < 1e-9f) return false;
			float inv = 1f / det;
			Vector3 s = o - a;
			float u = Vector3.Dot(s, p) * inv;
			if (u < -1e-5f || u > 1 + 1e-5f) return false;
			Vector3 q = Vector3.Cross(s, e1);
			float v = Vector3.Dot(d, q) * inv;
			if (v < -1e-5f || u + v > 1 + 1e-5f) return false;
			t = Vector3.Dot(e2, q) * inv;
			return t >= 0;
		}
	}

	/// <summary>A vertical capsule; Move moves the transform (no collision response).</summary>
	public class CharacterController : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;

		public void Move(Vector3 motion) { transform.position = transform.position + motion; }

		internal bool Overlaps(BoxCollider box)
		{
			Vector3 c = transform.position + center;
			float half = Math.Max(height / 2 - radius, 0);
			for (int i = 0; i <= 8; i++)
			{
				if (box.Near(c + Vector3.up * (-half + half * i / 4f), radius)) return true;
			}
			return false;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			float best = distance;
			bool found = false;
			foreach (Collider col in Host.colliders)
			{
				// Character controllers are never hit here, though Unity's raycasts do hit them.
				if (col is CharacterController || !col.m_Enabled || col.destroyed) continue;
				GameObject go = col.gameObject;
				if ((layerMask & (1 << go.layer)) == 0 || !go.inScene || !go.activeInHierarchy) continue;
				if (col.Raycast(origin, dir, out float t) && t <= best)
				{
					best = t;
					found = true;
					hitInfo = new RaycastHit { collider = col, point = origin + dir * t, distance = t };
				}
			}
			return found;
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			return Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask);
		}

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask)
		{
			return Linecast(start, end, out RaycastHit hit, layerMask);
		}
	}

	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component
	{
		public Vector3 velocity;

		public void AddForce(Vector3 force, ForceMode mode)
		{
			// Impulse adds the force whole, and every other mode scales it by deltaTime,
			// VelocityChange included. No mode divides by mass. Unity applies VelocityChange
			// whole, does not scale Impulse by time, and divides Force and Impulse by the body's
			// mass.
			velocity = velocity + (mode == ForceMode.Impulse ? force : force * Time.deltaTime);
		}
	}
}
