// Stand-in of the Unity engine (UnityEngine): renderers, materials, textures, meshes and text meshes, as plain state.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		private static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		public static Shader Find(string name)
		{
			Shader s;
			// An unknown name still gives a new shader, so Find never returns null here, unlike
			// Unity, which returns null when no shader of that name exists.
			if (!found.TryGetValue(name, out s) || !s) found[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Texture : Object
	{
		internal int w = 64, h = 64;

		public Texture() { }
		public virtual int width { get { return w; } set { w = value; } }
		public virtual int height { get { return h; } set { h = value; } }
	}

	public sealed class Texture2D : Texture
	{
		internal Texture2D() { }
		public Texture2D(int width, int height) { w = width; h = height; }
	}

	public class Material : Object
	{
		private Shader m_Shader;
		private Texture m_MainTexture;
		private Vector2 m_Offset;
		private Dictionary<string, float> floats = new Dictionary<string, float>();
		private Color m_Color = Color.white;
		internal Renderer instanceOf;

		public Material(Shader shader) { m_Shader = shader; name = shader ? shader.name : ""; }
		public Material(Material source)
		{
			name = source.name;
			m_Shader = source.m_Shader;
			m_MainTexture = source.m_MainTexture;
			m_Offset = source.m_Offset;
			m_Color = source.m_Color;
			floats = new Dictionary<string, float>(source.floats);
		}

		public Shader shader { get { return m_Shader; } set { m_Shader = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
		public Texture mainTexture { get { return m_MainTexture; } set { m_MainTexture = value; } }
		public Vector2 mainTextureOffset { get { return m_Offset; } set { m_Offset = value; } }
		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
		public float GetFloat(string propertyName) { float v; floats.TryGetValue(propertyName, out v); return v; }
	}

	public class Renderer : Component
	{
		private bool m_Enabled = true;
		private Material m_Material;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		/// <summary>
		/// There is no camera or frustum test, so a renderer counts as visible whenever it is
		/// enabled and active, unlike Unity, where it must be seen by some camera.
		/// </summary>
		public bool isVisible { get { return m_Enabled && gameObject.activeInHierarchy; } }
		public Material sharedMaterial { get { return m_Material; } set { m_Material = value; } }
		public Material material
		{
			get
			{
				if (m_Material == null) m_Material = new Material(Shader.Find("Diffuse")) { instanceOf = this };
				else if (m_Material.instanceOf != this) m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)", instanceOf = this };
				return m_Material;
			}
			set { m_Material = value; }
		}
	}

	public sealed class TrailRenderer : Renderer
	{
		private float m_StartWidth = 1f, m_EndWidth = 1f;

		public float startWidth { get { return m_StartWidth; } set { m_StartWidth = value; } }
		public float endWidth { get { return m_EndWidth; } set { m_EndWidth = value; } }
	}

	public sealed class Mesh : Object
	{
		private Vector3[] m_Vertices = new Vector3[0];
		private Vector2[] m_Uv = new Vector2[0];
		private Color[] m_Colors = new Color[0];
		private int[] m_Triangles = new int[0];
		private Bounds m_Bounds;
		internal MeshFilter owner;

		public Mesh() { }
		internal Mesh(Mesh source)
		{
			name = source.name;
			m_Vertices = source.vertices;
			m_Uv = source.uv;
			m_Colors = source.colors;
			m_Triangles = source.triangles;
			m_Bounds = source.m_Bounds;
		}

		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = (Vector2[])value.Clone(); } }
		public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = (Color[])value.Clone(); } }
		public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = (int[])value.Clone(); } }
		public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0) { m_Bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
			Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
			foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
			m_Bounds = b;
		}
	}

	public sealed class MeshFilter : Component
	{
		private Mesh m_Mesh;

		public Mesh mesh
		{
			get
			{
				if (m_Mesh != null && m_Mesh.owner != this) m_Mesh = new Mesh(m_Mesh) { owner = this };
				return m_Mesh;
			}
			set { m_Mesh = value; if (value != null) value.owner = this; }
		}
	}

	public sealed class TextMesh : Component
	{
		private string m_Text = "";

		public string text { get { return m_Text; } set { m_Text = value; } }
	}

	public sealed class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		/// <summary>
		/// Draws nothing, unlike Unity, which draws these gizmos in the Scene view.
		/// </summary>
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
