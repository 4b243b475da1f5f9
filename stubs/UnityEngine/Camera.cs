// Stand-in for Unity's UnityEngine.Camera (orthographic screen/world mapping), BoxCollider, Physics, Ray and RaycastHit.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		internal static readonly List<Camera> s_All = new List<Camera>();
		[SerializeField] float m_OrthographicSize = 5;

		public Camera() { s_All.Add(this); }

		// The first live, enabled camera on an active scene object.
		public static Camera main => s_All.Find(c => !c.m_Destroyed && !(c.m_GameObject is null) && c.enabled && c.m_GameObject.activeInHierarchy && !c.m_GameObject.IsPrefab);

		public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
		public int pixelWidth => Screen.width;

		float HalfWidth => m_OrthographicSize * Screen.width / Screen.height;

		/// <summary>
		/// The camera's rotation is ignored: screen x and y map straight onto world x and y around
		/// its position. Unity's mapping turns with the camera.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2 * HalfWidth, c.y + (p.y / Screen.height - 0.5f) * 2 * m_OrthographicSize, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3(((p.x - c.x) / (2 * HalfWidth) + 0.5f) * Screen.width, ((p.y - c.y) / (2 * m_OrthographicSize) + 0.5f) * Screen.height, p.z - c.z);
		}

		/// <summary>
		/// The ray always points along world +z, not along the camera's forward as in Unity.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), Vector3.forward);
	}

	public class BoxCollider : Behaviour
	{
		[SerializeField] Vector3 m_Center;
		[SerializeField] Vector3 m_Size = Vector3.one;
		public Vector3 center { get => m_Center; set => m_Center = value; }
		public Vector3 size { get => m_Size; set => m_Size = value; }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction / direction.Length;
		}
	}

	public struct RaycastHit
	{
		public Transform transform { get; internal set; }
		public float distance { get; internal set; }
	}

	public static class Physics
	{
		/// <summary>
		/// Hits come back nearest first; Unity's RaycastAll gives no guaranteed order.
		/// </summary>
		public static RaycastHit[] RaycastAll(Ray ray) => Hits(ray, float.PositiveInfinity).ToArray();

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			var hits = Hits(ray, maxDistance);
			hitInfo = hits.Count > 0 ? hits[0] : default;
			return hits.Count > 0;
		}

		// Axis-aligned boxes in world space; a ray that starts inside a box does not hit it.
		static List<RaycastHit> Hits(Ray ray, float maxDistance)
		{
			var hits = new List<RaycastHit>();
			foreach (var g in Engine.s_Objects)
			{
				if (g.m_Destroyed || !g.activeInHierarchy || g.IsPrefab)
					continue;
				foreach (var c in g.m_Components)
				{
					// Only BoxCollider components are tested; Unity's queries hit every collider
					// type.
					if (!(c is BoxCollider box) || !box.enabled)
						continue;
					var s = g.m_Transform.lossyScale;
					var center = g.m_Transform.position + Vector3.Scale(box.center, s);
					var half = Vector3.Scale(box.size, s) * 0.5f;
					if (Slab(ray.origin.x, ray.direction.x, center.x, Math.Abs(half.x), out var a0, out var a1)
						&& Slab(ray.origin.y, ray.direction.y, center.y, Math.Abs(half.y), out var b0, out var b1)
						&& Slab(ray.origin.z, ray.direction.z, center.z, Math.Abs(half.z), out var c0, out var c1))
					{
						float near = Math.Max(a0, Math.Max(b0, c0)), far = Math.Min(a1, Math.Min(b1, c1));
						if (near <= far && near >= 0 && near <= maxDistance)
							hits.Add(new RaycastHit { transform = g.m_Transform, distance = near });
					}
				}
			}
			hits.Sort((x, y) => x.distance.CompareTo(y.distance));
			return hits;
		}

		static bool Slab(float o, float d, float c, float h, out float t0, out float t1)
		{
			t0 = float.NegativeInfinity;
			t1 = float.PositiveInfinity;
			if (Math.Abs(d) < 1e-9f)
				return o >= c - h && o <= c + h;
			float a = (c - h - o) / d, b = (c + h - o) / d;
			t0 = Math.Min(a, b);
			t1 = Math.Max(a, b);
			return true;
		}
	}
}
