// Stand-in for Unity's Camera, colliders, Physics.Raycast and LayerMask: a top-down picture (screen x/y = world x/z).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Picking is flat. ScreenPointToRay ignores the camera's transform and projection and casts
	/// straight down, taking screen x/y as world x/z. Raycast ignores distance and fills only
	/// hitInfo.collider, with the highest footprint holding the point, not Unity's nearest hit
	/// along the ray.
	/// </summary>
	public class Camera : Behaviour
	{
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public RenderTexture targetTexture;
		public float aspect = 16f / 9f;

		public static Camera main
		{
			get
			{
				foreach (Object o in EngineLoop.Find(typeof(Camera), false))
					if (((Camera)o).enabled && ((Camera)o).tag == "MainCamera") return (Camera)o;
				return null;
			}
		}

		public Ray ScreenPointToRay(Vector3 position) { return new Ray(new Vector3(position.x, 100000f, position.y), Vector3.down); }
	}

	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		// The footprint: the renderer's bounds, or the transform's.
		public virtual Bounds bounds
		{
			get
			{
				Renderer r = renderer;
				if (r != null) return r.bounds;
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		public override Bounds bounds
		{
			get
			{
				if (renderer != null) return renderer.bounds;
				Vector3 s = Vector3.Scale(size, transform.lossyScale);
				return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
	}

	public static class Physics
	{
		// Hits the enabled collider whose footprint holds the ray's x/z, topmost first.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float top = float.NegativeInfinity;
			foreach (Object o in EngineLoop.Find(typeof(Collider), false))
			{
				var c = (Collider)o;
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				Vector3 lo = b.min, hi = b.max;
				if (ray.origin.x < lo.x || ray.origin.x > hi.x || ray.origin.z < lo.z || ray.origin.z > hi.z || hi.y <= top) continue;
				top = hi.y;
				hitInfo.collider = c;
			}
			return hitInfo.collider != null;
		}
	}

	public struct LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "unit", "hex", "ground" };
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
		public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName ?? "-"); }
	}
}
