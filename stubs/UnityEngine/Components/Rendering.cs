// Stand-ins for UnityEngine's renderers, MeshFilter, TextMesh, Light, ParticleSystem and render settings; nothing is drawn.
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] mats = new Material[0];
		public bool enabled = true;

		// Reading material(s) gives this renderer its own copies, named "<name> (Instance)", as Unity does.
		Material Own(int i)
		{
			Material m = mats[i];
			if (m == null || m.owner == this) return m;
			Material copy = new Material(m);
			copy.name = m.name + " (Instance)";
			copy.owner = this;
			mats[i] = copy;
			return copy;
		}

		public Material material
		{
			get
			{
				if (mats.Length == 0 || mats[0] == null)
				{
					if (mats.Length == 0) mats = new Material[1];
					mats[0] = new Material();
					mats[0].name = "Default-Material";
				}
				return Own(0);
			}
			set
			{
				if (mats.Length == 0) mats = new Material[1];
				mats[0] = value;
			}
		}

		public Material[] materials
		{
			get
			{
				for (int i = 0; i < mats.Length; i++) Own(i);
				return (Material[])mats.Clone();
			}
			set
			{
				mats = value == null ? new Material[0] : (Material[])value.Clone();
			}
		}

		internal virtual Bounds LocalBounds()
		{
			return new Bounds(Vector3.zero, Vector3.one);
		}

		public Bounds bounds
		{
			get { return Physics.WorldBox(transform, LocalBounds()); }
		}
	}

	public class MeshRenderer : Renderer
	{
		internal override Bounds LocalBounds()
		{
			MeshFilter f = GetComponent<MeshFilter>();
			return f != null && f.current != null ? f.current.LocalBounds() : base.LocalBounds();
		}
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;

		internal override Bounds LocalBounds()
		{
			// The box follows the mesh alone, not the skinned pose Unity uses.
			return sharedMesh != null ? sharedMesh.LocalBounds() : base.LocalBounds();
		}
	}

	public class MeshFilter : Component
	{
		internal Mesh current;

		// Reading mesh gives this filter its own copy ("<name> Instance") the first time, as Unity does.
		public Mesh mesh
		{
			get
			{
				if (current == null)
				{
					current = new Mesh();
					current.owner = this;
				}
				else if (current.owner != this)
				{
					current = current.Copy(current.name + " Instance");
					current.owner = this;
				}
				return current;
			}
			set { current = value; }
		}
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Font font;
		public float characterSize = 1f;
		public TextAnchor anchor = TextAnchor.UpperLeft;
		public TextAlignment alignment = TextAlignment.Left;
		public float offsetZ;
		public float lineSpacing = 1f;
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
	}

	public class ParticleSystem : Component
	{
		bool emitting = true;
		internal int emitted;

		public struct EmissionModule
		{
			readonly ParticleSystem system;

			internal EmissionModule(ParticleSystem system)
			{
				this.system = system;
			}

			public bool enabled
			{
				get { return system.emitting; }
				set { system.emitting = value; }
			}
		}

		public EmissionModule emission
		{
			get { return new EmissionModule(this); }
		}

		// Counts the particles asked for; nothing is drawn.
		public void Emit(int count)
		{
			if (gameObject.activeInHierarchy && count > 0) emitted += count;
		}
	}

	public static class RenderSettings
	{
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static Material skybox;
	}

	public enum BlendWeights
	{
		TwoBones = 2,
		FourBones = 4
	}

	public static class QualitySettings
	{
		public static BlendWeights blendWeights = BlendWeights.FourBones;
	}

	// Gizmos show only in the editor's scene view; a player never draws them, so there is nothing to do here.
	public static class Gizmos
	{
		public static Color color = new Color(1f, 1f, 1f, 1f);

		public static void DrawSphere(Vector3 center, float radius)
		{
		}
	}
}
