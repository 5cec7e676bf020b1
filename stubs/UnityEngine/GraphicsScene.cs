// Stands in for the engine's scene rendering side: sprites, meshes, renderers, cameras, lights and
// the cursor. Everything is kept as data; nothing is drawn. The camera maps the screen
// orthographically: one world unit per 100 screen pixels around the screen's centre.
using System;

namespace UnityEngine
{
	public enum CursorMode { Auto, ForceSoftware }

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
			=> new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
	}

	/// <summary>
	/// Holds no vertices, triangles or bounds, unlike the engine's Mesh.
	/// </summary>
	public class Mesh : Object
	{
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
		/// <summary>
		/// Returns the shared mesh itself. The engine's mesh getter first gives the filter its own
		/// copy of the shared mesh.
		/// </summary>
		public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
	}

	// The first use of material/materials gives this renderer its own copies of the shared materials.
	public class Renderer : Component
	{
		[SerializeField] Material[] m_Materials = new Material[0];
		[NonSerialized] bool instanced;
		public bool enabled { get; set; } = true;

		public Material sharedMaterial { get => m_Materials.Length > 0 ? m_Materials[0] : null; set => sharedMaterials = new[] { value }; }
		public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set { m_Materials = (Material[])value.Clone(); instanced = false; } }
		public Material material { get { Instance(); return sharedMaterial; } set { sharedMaterial = value; instanced = true; } }
		public Material[] materials { get { Instance(); return sharedMaterials; } set { sharedMaterials = value; instanced = true; } }

		void Instance()
		{
			if (instanced) return;
			instanced = true;
			if (m_Materials.Length == 0) m_Materials = new[] { new Material(Shader.Find("Standard")) };
			else m_Materials = Array.ConvertAll(m_Materials, m => m == null ? null : new Material(m) { name = m.name + " (Instance)" });
		}
	}

	public class MeshRenderer : Renderer { }

	public class Camera : Behaviour
	{
		const float PixelsPerUnit = 100f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;

		public static Camera main
		{
			get
			{
				foreach (var c in FindObjectsOfType<Camera>()) if (c.enabled && c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		public Ray ScreenPointToRay(Vector3 position) => new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0)), transform.forward);

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			var t = transform;
			return t.position + t.right * ((position.x - Screen.width / 2f) / PixelsPerUnit)
				+ t.up * ((position.y - Screen.height / 2f) / PixelsPerUnit) + t.forward * position.z;
		}
	}

	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
		public float range { get; set; } = 10f;
		public Color color { get; set; } = Color.white;
	}

	// The cursor image is kept, not drawn.
	public static class Cursor
	{
		public static Texture2D texture { get; private set; }
		public static Vector2 hotspot { get; private set; }
		public static bool visible { get; set; } = true;

		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
		{
			Cursor.texture = texture;
			Cursor.hotspot = hotspot;
		}
	}
}
