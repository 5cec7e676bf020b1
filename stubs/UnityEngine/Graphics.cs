// Stands in for the engine's textures, render textures, Graphics.Blit, materials and shaders.
// Textures hold real pixels (row 0 is the bottom row); shaders are never run, so a material pass
// draws nothing and a blit only copies the source's pixels.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }
	public enum TextureWrapMode { Repeat, Clamp }

	public class Texture : Object
	{
		internal Color[] pixels = new Color[0];
		internal int w, h;
		public int width => w;
		public int height => h;
		public TextureWrapMode wrapMode { get; set; }

		internal void Alloc(int width, int height)
		{
			w = Math.Max(width, 0); h = Math.Max(height, 0);
			pixels = new Color[w * h];
		}

		internal int Wrap(int v, int size) => wrapMode == TextureWrapMode.Repeat ? ((v % size) + size) % size : Mathf.Clamp(v, 0, size - 1);

		// Nearest-pixel copy of another texture's pixels, resampled when the sizes differ.
		internal void CopyFrom(Texture src)
		{
			if (src.w == w && src.h == h) { Array.Copy(src.pixels, pixels, pixels.Length); return; }
			if (src.w == 0 || src.h == 0) { Array.Clear(pixels, 0, pixels.Length); return; }
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
					pixels[y * w + x] = src.pixels[(y * src.h / h) * src.w + x * src.w / w];
		}
	}

	public class Texture2D : Texture
	{
		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		/// <summary>
		/// The mipmap flag is ignored and no mip levels exist, unlike the engine, which builds
		/// mipmaps when it is true.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { Alloc(width, height); this.format = format; }

		public Color GetPixel(int x, int y) => w == 0 || h == 0 ? default : pixels[Wrap(y, h) * w + Wrap(x, w)];
		public Color[] GetPixels() => (Color[])pixels.Clone();
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			var r = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = GetPixel(x + i, y + j);
			return r;
		}
		public Color32[] GetPixels32() => Array.ConvertAll(pixels, c => (Color32)c);

		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < w && y < h) pixels[y * w + x] = c; }
		public void SetPixels(Color[] colors)
		{
			if (colors.Length < pixels.Length) throw new ArgumentException("Array size must be at least width*height");
			Array.Copy(colors, pixels, pixels.Length);
		}
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
		}

		// Copies a block of RenderTexture.active (nothing is on the screen when none is active) to destX, destY.
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
		{
			var src = RenderTexture.active;
			int sx = (int)source.x, sy = (int)source.y, sw = (int)source.width, sh = (int)source.height;
			for (int j = 0; j < sh; j++)
				for (int i = 0; i < sw; i++)
				{
					int x = sx + i, y = sy + j;
					bool inside = src != null && x >= 0 && y >= 0 && x < src.w && y < src.h;
					SetPixel(destX + i, destY + j, inside ? src.pixels[y * src.w + x] : default);
				}
		}

		/// <summary>
		/// Nothing is uploaded because the pixels are already live: SetPixel results are seen by
		/// blits and reads at once. In the engine they reach the GPU only after Apply.
		/// </summary>
		public void Apply() { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }

		public bool Resize(int width, int height) { Alloc(width, height); return true; }
		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) { Alloc(width, height); this.format = format; return true; }

		public byte[] EncodeToPNG()
		{
			var data = new byte[w * h * 4];
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
				{
					Color32 c = pixels[y * w + x];
					int o = ((h - 1 - y) * w + x) * 4;
					data[o] = c.r; data[o + 1] = c.g; data[o + 2] = c.b; data[o + 3] = c.a;
				}
			return Png(data, w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha);
		}

		internal static byte[] Png(byte[] data, int width, int height, StbImageWriteSharp.ColorComponents comp)
		{
			using (var ms = new MemoryStream())
			{
				new StbImageWriteSharp.ImageWriter().WritePng(data, width, height, comp, ms);
				return ms.ToArray();
			}
		}

		public bool LoadImage(byte[] data, bool markNonReadable = false)
		{
			StbImageSharp.ImageResult img;
			try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
			catch (Exception) { return false; }
			Alloc(img.Width, img.Height);
			// Every decoded image becomes RGBA32 here. The engine loads PNG data as ARGB32 and JPG
			// data as RGB24.
			format = TextureFormat.RGBA32;
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
				{
					int o = ((h - 1 - y) * w + x) * 4;
					pixels[y * w + x] = new Color32(img.Data[o], img.Data[o + 1], img.Data[o + 2], img.Data[o + 3]);
				}
			return true;
		}
	}

	public class RenderTexture : Texture
	{
		static readonly List<RenderTexture> released = new List<RenderTexture>();
		public static RenderTexture active { get; set; }
		public int depth { get; private set; }
		public RenderTextureFormat format { get; private set; }

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { Alloc(width, height); this.depth = depth; this.format = format; }

		public bool Create() => true;
		/// <summary>
		/// Create and Release keep the pixel array as it is. The engine's Release frees the GPU
		/// memory.
		/// </summary>
		public void Release() { }

		// A released temporary of the same size is handed out again, with whatever pixels it kept.
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0)
		{
			var rt = released.Find(r => r.w == width && r.h == height && r.depth == depthBuffer && Alive(r));
			if (rt == null) return new RenderTexture(width, height, depthBuffer);
			released.Remove(rt);
			return rt;
		}
		public static void ReleaseTemporary(RenderTexture temp) { if (temp != null && !released.Contains(temp)) released.Add(temp); }
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) => Blit(source, dest, null, -1);
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1)
		{
			if (dest == null) return; // the screen: nothing is drawn
			if (source == null) Array.Clear(dest.pixels, 0, dest.pixels.Length);
			else dest.CopyFrom(source);
		}
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		Shader(string name) { this.name = name; }
		public static Shader Find(string name)
		{
			// Any name yields a shader, created on first use and cached. The engine's Shader.Find
			// returns null for a shader it does not know.
			if (!shaders.TryGetValue(name, out var s)) shaders[name] = s = new Shader(name);
			return s;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Shader shader { get; set; }

		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source)
		{
			shader = source.shader; name = source.name;
			foreach (var p in source.props) props[p.Key] = p.Value;
		}

		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

		T Get<T>(string n) => props.TryGetValue(n, out var v) && v is T t ? t : default;
		public void SetColor(string n, Color v) => props[n] = (Vector4)v;
		public Color GetColor(string n) => Get<Vector4>(n);
		public void SetVector(string n, Vector4 v) => props[n] = v;
		public void SetFloat(string n, float v) => props[n] = v;
		public float GetFloat(string n) => Get<float>(n);
		public void SetInt(string n, int v) => props[n] = (float)v;
		public int GetInt(string n) => (int)Get<float>(n);
		public void SetTexture(string n, Texture v) => props[n] = v;
		public Texture GetTexture(string n) => Get<Texture>(n);
	}
}
