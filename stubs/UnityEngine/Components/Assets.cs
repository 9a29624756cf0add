// Stand-ins for UnityEngine's blank art assets: Shader, Material, Texture, Texture2D, Mesh, Font, AudioClip.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();

		Shader(string name)
		{
			this.name = name;
		}

		// Every name is found, and the same name gives the same shader.
		public static Shader Find(string name)
		{
			if (name == null) return null;
			Shader s;
			if (!known.TryGetValue(name, out s) || !s)
			{
				s = new Shader(name);
				known[name] = s;
			}
			return s;
		}
	}

	public class Material : Object
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		internal Renderer owner;
		public Shader shader;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;

		public Material() : this(Shader.Find("Standard"))
		{
		}

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : "";
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
			colors = new Dictionary<string, Color>(source.colors);
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public void SetColor(string propertyName, Color value)
		{
			colors[propertyName] = value;
		}

		public Color GetColor(string propertyName)
		{
			Color c;
			return colors.TryGetValue(propertyName, out c) ? c : new Color(1f, 1f, 1f, 1f);
		}
	}

	public class Texture : Object
	{
		internal int w = 64;
		internal int h = 64;

		public int width
		{
			get { return w; }
		}

		public int height
		{
			get { return h; }
		}
	}

	// Pixels are kept as plain colours (blank is opaque white); EncodeToPNG writes them raw ("RAWTEX", width, height, RGBA bytes) and LoadImage reads that
	// back, or takes just the size of a real PNG.
	public sealed class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height)
		{
			w = Math.Max(1, width);
			h = Math.Max(1, height);
		}

		Color[] Pixels
		{
			get
			{
				if (pixels == null || pixels.Length != w * h)
				{
					pixels = new Color[w * h];
					Array.Fill(pixels, new Color(1f, 1f, 1f, 1f));
				}
				return pixels;
			}
		}

		public Color GetPixel(int x, int y)
		{
			// Coordinates out of range are always clamped to the edge here; in Unity they are
			// clamped or repeated according to the texture's wrap mode.
			return Pixels[Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1)];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < w && y < h) Pixels[y * w + x] = color;
		}

		/// <summary>
		/// This does nothing here, while Unity uploads the changed pixels to the GPU. GetPixel
		/// reads the same array that SetPixel writes, so reads need no Apply.
		/// </summary>
		public void Apply()
		{
		}

		static readonly byte[] magic = { (byte)'R', (byte)'A', (byte)'W', (byte)'T', (byte)'E', (byte)'X' };

		public byte[] EncodeToPNG()
		{
			Color[] p = Pixels;
			byte[] data = new byte[14 + p.Length * 4];
			Array.Copy(magic, data, 6);
			BitConverter.GetBytes(w).CopyTo(data, 6);
			BitConverter.GetBytes(h).CopyTo(data, 10);
			for (int i = 0; i < p.Length; i++)
			{
				Color32 c = p[i];
				data[14 + i * 4] = c.r;
				data[15 + i * 4] = c.g;
				data[16 + i * 4] = c.b;
				data[17 + i * 4] = c.a;
			}
			return data;
		}

		public bool LoadImage(byte[] data)
		{
			if (data == null) return false;
			if (data.Length >= 14 && data.AsSpan(0, 6).SequenceEqual(magic))
			{
				int nw = BitConverter.ToInt32(data, 6), nh = BitConverter.ToInt32(data, 10);
				if (nw <= 0 || nh <= 0 || data.Length < 14 + nw * nh * 4) return false;
				w = nw;
				h = nh;
				pixels = new Color[w * h];
				for (int i = 0; i < pixels.Length; i++)
				{
					pixels[i] = new Color32(data[14 + i * 4], data[15 + i * 4], data[16 + i * 4], data[17 + i * 4]);
				}
				return true;
			}
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
				pixels = null;
				return w > 0 && h > 0;
			}
			return false;
		}
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];

		internal Object owner;

		internal Mesh Copy(string copyName)
		{
			Mesh m = new Mesh();
			m.name = copyName;
			m.vertices = (Vector3[])vertices.Clone();
			m.uv = (Vector2[])uv.Clone();
			m.triangles = (int[])triangles.Clone();
			return m;
		}

		// The box around the vertices, or a unit box when the mesh is blank.
		internal Bounds LocalBounds()
		{
			if (vertices == null || vertices.Length == 0) return new Bounds(Vector3.zero, Vector3.one);
			Bounds b = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices) b.Encapsulate(v);
			return b;
		}
	}

	public sealed class Font : Object
	{
	}

	public sealed class AudioClip : Object
	{
		/// <summary>
		/// This is a settable field fixed at one second, whereas Unity's length is read-only and is
		/// the clip's real duration. AudioSource here uses it as the play time.
		/// </summary>
		public float length = 1f;
	}
}
