// Stand-in for Unity's rendering types: they keep what is set on them and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// The rendering types only store what is set on them and draw nothing. GUI and Gizmos calls,
	/// Apply and RecalculateNormals are empty, and RenderTexture keeps only its size.
	/// </summary>
	public enum TextureWrapMode { Repeat, Clamp }
	public enum RenderTextureFormat { ARGB32, Depth, ARGBHalf }
	public enum TextAlignment { Left, Center, Right }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class Shader : Object
	{
		internal static readonly Dictionary<string, object> globals = new Dictionary<string, object>();
		public static void SetGlobalFloat(string name, float value) { globals[name] = value; }
		public static void SetGlobalColor(string name, Color value) { globals[name] = value; }
		public static void SetGlobalTexture(string name, Texture value) { globals[name] = value; }
		public static float GetGlobalFloat(string name) { object v; return globals.TryGetValue(name, out v) && v is float f ? f : 0f; }
	}

	public static class RenderSettings
	{
		public static Color fogColor = Color.grey, ambientLight = new Color(0.2f, 0.2f, 0.2f);
		public static float fogStartDistance, fogEndDistance = 300f;
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Material(Material source)
		{
			name = source.name;
			foreach (var p in source.props) props[p.Key] = p.Value;
		}
		internal Material(string name) { this.name = name; }

		T Get<T>(string key, T fallback) { object v; return props.TryGetValue(key, out v) ? (T)v : fallback; }
		public void SetFloat(string name, float value) { props["f" + name] = value; }
		public float GetFloat(string name) { return Get("f" + name, 0f); }
		public void SetColor(string name, Color value) { props["c" + name] = value; }
		public Color GetColor(string name) { return Get("c" + name, Color.white); }
		public void SetTexture(string name, Texture value) { props["t" + name] = value; }
		public Texture GetTexture(string name) { return Get<Texture>("t" + name, null); }
		public void SetTextureOffset(string name, Vector2 value) { props["o" + name] = value; }
		public Vector2 GetTextureOffset(string name) { return Get("o" + name, Vector2.zero); }
		public void SetTextureScale(string name, Vector2 value) { props["s" + name] = value; }

	}

	public class Texture : Object
	{
		internal int w, h;
		public int width { get { return w; } }
		public int height { get { return h; } }
		public TextureWrapMode wrapMode;
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D(int width, int height) { w = width; h = height; }

		Color[] Pixels() { return pixels = pixels ?? new Color[w * h]; }
		int Index(int x, int y)
		{
			if (wrapMode == TextureWrapMode.Clamp) { x = Mathf.Clamp(x, 0, w - 1); y = Mathf.Clamp(y, 0, h - 1); }
			else { x = ((x % w) + w) % w; y = ((y % h) + h) % h; }
			return y * w + x;
		}
		public void SetPixel(int x, int y, Color color) { Pixels()[Index(x, y)] = color; }
		public Color GetPixel(int x, int y) { return Pixels()[Index(x, y)]; }
		public void Apply() { }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { w = width; h = height; }
	}

	public class Mesh : Object
	{
		/// <summary>
		/// These are plain fields, so an array read from them is the mesh's own and edits show at
		/// once, whereas Unity's properties return copies that must be assigned back.
		/// </summary>
		public Vector3[] vertices = new Vector3[0];
		public Color[] colors = new Color[0];
		public Vector2[] uv = new Vector2[0], uv2 = new Vector2[0];
		public int[] triangles = new int[0];
		public Bounds bounds;
		public void Clear()
		{
			vertices = new Vector3[0]; colors = new Color[0];
			uv = new Vector2[0]; uv2 = new Vector2[0]; triangles = new int[0];
		}
		public void RecalculateNormals() { }
	}

	public class MeshFilter : Component
	{
		[SerializeField] Mesh m_Mesh;
		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
		public Mesh mesh { get { return m_Mesh; } set { m_Mesh = value; } }
	}

	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material m_Material;
		bool instanced;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public Material sharedMaterial { get { return m_Material; } set { m_Material = value; instanced = false; } }
		public Material material
		{
			get
			{
				if (!instanced) m_Material = m_Material == null ? new Material("Default-Material (Instance)") : new Material(m_Material) { name = m_Material.name + " (Instance)" };
				instanced = true;
				return m_Material;
			}
			set { m_Material = value; instanced = false; }
		}

		// Bounds from the transform; a TextMesh's grow with its text.
		public Bounds bounds
		{
			get
			{
				Transform t = transform;
				Vector3 s = t.lossyScale;
				s = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
				var tm = GetComponent<TextMesh>();
				return tm == null ? new Bounds(t.position, s) : tm.Bounds(t.position, s);
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text = string.Empty;
		public Color color = Color.white;
		public TextAlignment alignment;
		public TextAnchor anchor;
		public float characterSize = 1f;
		public int fontSize;

		internal Bounds Bounds(Vector3 pos, Vector3 scale)
		{
			string[] lines = (text ?? string.Empty).Split('\n');
			int longest = 0;
			foreach (string l in lines) longest = Math.Max(longest, l.Length);
			float size = characterSize * (fontSize > 0 ? fontSize : 16) * 0.1f;
			float w = longest * size * 0.5f * scale.x, h = (text ?? string.Empty).Length == 0 ? 0 : lines.Length * size * scale.y;
			int a = (int)anchor;
			var c = new Vector3(pos.x + (1 - a % 3) * w / 2, pos.y + (a / 3 - 1) * h / 2, pos.z);
			return new Bounds(c, new Vector3(w, h, 0));
		}
	}

	public static class GUI
	{
		public static void DrawTexture(Rect position, Texture image) { }
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
