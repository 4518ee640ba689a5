// Stand-in for Unity's rendering types. Nothing is drawn: cameras, renderers, materials, lights, LOD groups,
// render settings (back to their defaults at each scene load) and GL keep plain state.
// Camera.WorldToViewportPoint does real perspective math, and Texture2D.EncodeToPNG / LoadImage write and
// read a real (blank) PNG of the texture's size.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum RenderingPath { UsePlayerSettings = -1, VertexLit, Forward, DeferredLighting, DeferredShading }

	public class Camera : Behaviour
	{
		public delegate void CameraCallback(Camera cam);
		public static CameraCallback onPostRender;

		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main => Engine.Find<Camera>(false).FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public int pixelWidth => (int)(Screen.width * rect.width);
		public int pixelHeight => (int)(Screen.height * rect.height);
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public int cullingMask { get; set; } = -1;
		public float depth { get; set; }
		public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;
		public bool useOcclusionCulling { get; set; } = true;
		public bool allowHDR { get; set; }
		public bool allowMSAA { get; set; } = true;
		public bool allowDynamicResolution { get; set; }
		public float[] layerCullDistances { get; set; } = new float[32];
		public RenderTexture targetTexture { get; set; }

		public void Render() { }
		/// <summary>
		/// Reports success without writing anything to the cubemap, whereas Unity renders the scene
		/// into its six faces.
		/// </summary>
		public bool RenderToCubemap(Cubemap cubemap) => true;

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfHeight = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * local.z;
			float halfWidth = halfHeight * pixelWidth / pixelHeight;
			return new Vector3(0.5f + 0.5f * local.x / halfWidth, 0.5f + 0.5f * local.y / halfHeight, local.z);
		}
	}

	public class Shader : Object
	{
		/// <summary>
		/// Every name yields a new Shader, so a lookup never fails here, unlike Unity, which
		/// returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public int renderQueue { get; set; } = 2000;
		public float GetFloat(string property) => floats.TryGetValue(property, out float v) ? v : 0f;
		public void SetFloat(string property, float value) => floats[property] = value;
		public void SetColor(string property, Color value) => colors[property] = value;
		public bool SetPass(int pass) => true;
	}

	public class Font : Object { }

	public class Sprite : Object { }

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
	}

	public class MeshFilter : Component
	{
		Mesh mesh_;
		public Mesh mesh { get => mesh_ ?? (mesh_ = new Mesh { name = name }); set => mesh_ = value; }
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get; set; }
		/// <summary>
		/// The getter hands back the shared material itself. In Unity, reading material gives this
		/// renderer its own copy, whereas here a change reaches every renderer that shares it.
		/// </summary>
		public Material material { get => sharedMaterial; set => sharedMaterial = value; }
		/// <summary>Host setting: whether some camera sees it.</summary>
		public bool isVisible { get; set; } = true;
		internal bool seen;
		public Rendering.LightProbeUsage lightProbeUsage { get; set; }
		public Rendering.ReflectionProbeUsage reflectionProbeUsage { get; set; }
		public bool receiveShadows { get; set; } = true;
		public Rendering.ShadowCastingMode shadowCastingMode { get; set; }
		public int sortingOrder { get; set; }
	}

	public class MeshRenderer : Renderer { }

	public enum SkinQuality { Auto, Bone1, Bone2, Bone4 }

	public class SkinnedMeshRenderer : Renderer
	{
		public SkinQuality quality { get; set; }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ETC2_RGB = 45 }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
		public void Compress(bool highQuality) { }

		/// <summary>A PNG of this size with every pixel black.</summary>
		public byte[] EncodeToPNG()
		{
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var header = new MemoryStream();
			WriteInt(header, width);
			WriteInt(header, height);
			header.Write(new byte[] { 8, 2, 0, 0, 0 });
			Chunk(png, "IHDR", header.ToArray());
			var pixels = new MemoryStream();
			using (var z = new ZLibStream(pixels, CompressionLevel.Fastest, true))
			{
				var row = new byte[1 + width * 3];
				for (int y = 0; y < height; y++) z.Write(row);
			}
			Chunk(png, "IDAT", pixels.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		/// <summary>Takes the size of the PNG; false when the data is no PNG.</summary>
		public bool LoadImage(byte[] data)
		{
			// Only PNG data passes this check. JPG data, which Unity's LoadImage also accepts,
			// returns false here and leaves the size unchanged. No pixels are read, only the width
			// and height stored at bytes 16 to 23.
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}

		static void WriteInt(Stream s, int v) => s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });

		static void Chunk(Stream s, string type, byte[] data)
		{
			WriteInt(s, data.Length);
			byte[] body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			s.Write(body);
			uint crc = 0xffffffff;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
			}
			WriteInt(s, (int)~crc);
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	public class Cubemap : Texture { }

	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
	}

	public class Skybox : Behaviour
	{
		public Material material { get; set; }
	}

	public class OcclusionPortal : Component
	{
		public bool open { get; set; } = true;
	}

	public struct LOD
	{
		public float screenRelativeTransitionHeight;
		public Renderer[] renderers;
		public LOD(float screenRelativeTransitionHeight, Renderer[] renderers)
		{
			this.screenRelativeTransitionHeight = screenRelativeTransitionHeight;
			this.renderers = renderers;
		}
	}

	public class LODGroup : Component
	{
		LOD[] lods = new LOD[0];
		public bool enabled { get; set; } = true;
		/// <summary>The forced level, or -1.</summary>
		public int forcedLevel { get; private set; } = -1;
		public LOD[] GetLODs() => lods;
		public void SetLODs(LOD[] value) { lods = value; }
		public void ForceLOD(int index) { forcedLevel = index; }
		public void RecalculateBounds() { }
	}

	/// <summary>Each scene holds its own: a scene load puts back the defaults (the host's scenes set none).</summary>
	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
		public static float fogDensity { get; set; }
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; }
		public static Material skybox { get; set; }

		static RenderSettings() => Reset();

		internal static void Reset()
		{
			fog = false;
			fogColor = Color.white;
			fogDensity = 0.01f;
			fogStartDistance = 0f;
			fogEndDistance = 300f;
			skybox = null;
		}
	}

	public static class DynamicGI
	{
		public static void UpdateEnvironment() { }
	}

	public static class GL
	{
		public const int QUADS = 7;
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadOrtho() { }
		public static void Color(Color c) { }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Vertex3(float x, float y, float z) { }
	}
}

namespace UnityEngine.Rendering
{
	public enum LightProbeUsage { Off, BlendProbes }
	public enum ReflectionProbeUsage { Off, BlendProbes }
	public enum ShadowCastingMode { Off, On }
}
