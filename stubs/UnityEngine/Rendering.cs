// Stand-in for Unity's rendering types: Renderer (MeshRenderer, SkinnedMeshRenderer, SpriteRenderer), MeshFilter,
// Material, Shader, Texture, Texture2D, Sprite, Mesh and ParticleSystem. Nothing is drawn; they hold what is set.
// As in Unity, Renderer.material(s) and MeshFilter.mesh give the object its own copy on first use, while the
// shared* members give the asset itself.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, int> s_aiIds = new Dictionary<string, int>();
		static readonly Dictionary<string, Shader> s_aoLoaded = new Dictionary<string, Shader>();

		// The shaders the stand-in has, with the properties each declares: Unity's built-in ones and the
		// post-processing stack's (MaterialFactory).
		static readonly Dictionary<string, string[]> s_aoKnown = new Dictionary<string, string[]>
		{
			{ "Standard", new[] { "_Color", "_MainTex" } },
			{ "Sprites/Default", new[] { "_Color", "_MainTex" } },
			{ "Unlit/Color", new[] { "_Color" } },
			{ "Unlit/Texture", new[] { "_MainTex" } },
			{ "Hidden/Post FX/Ambient Occlusion", new[] { "_MainTex" } },
			{ "Hidden/Post FX/Blit", new[] { "_MainTex" } },
			{ "Hidden/Post FX/Bloom", new[] { "_MainTex" } },
			{ "Hidden/Post FX/Builtin Debug Views", new[] { "_MainTex" } },
			{ "Hidden/Post FX/Depth Of Field", new[] { "_MainTex" } },
			{ "Hidden/Post FX/Eye Adaptation", new[] { "_MainTex" } },
			{ "Hidden/Post FX/Fog", new[] { "_MainTex" } },
			{ "Hidden/Post FX/FXAA", new[] { "_MainTex" } },
			{ "Hidden/Post FX/Grain Generator", new[] { "_MainTex" } },
			{ "Hidden/Post FX/Lut Generator", new[] { "_MainTex" } },
			{ "Hidden/Post FX/Motion Blur", new[] { "_MainTex" } },
			{ "Hidden/Post FX/Screen Space Reflection", new[] { "_MainTex" } },
			{ "Hidden/Post FX/Temporal Anti-aliasing", new[] { "_MainTex" } },
			{ "Hidden/Post FX/Uber Shader", new[] { "_MainTex" } },
		};

		internal string[] m_asProperties;

		/// <summary>The shader of that name if the stand-in has it, else null.</summary>
		public static Shader Find(string name)
		{
			string[] asProperties;
			if (name == null || !s_aoKnown.TryGetValue(name, out asProperties)) return null;
			Shader s;
			if (!s_aoLoaded.TryGetValue(name, out s))
			{
				s = new Shader { name = name, m_asProperties = asProperties };
				s_aoLoaded[name] = s;
			}
			return s;
		}

		/// <summary>A number per property name, the same for the same name.</summary>
		public static int PropertyToID(string name)
		{
			int i;
			if (!s_aiIds.TryGetValue(name, out i))
			{
				i = s_aiIds.Count + 1;
				s_aiIds[name] = i;
			}
			return i;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<int, Color> m_aoColors = new Dictionary<int, Color>();
		readonly Dictionary<int, float> m_afFloats = new Dictionary<int, float>();
		readonly Dictionary<int, Texture> m_aoTextures = new Dictionary<int, Texture>();

		public Material(Shader shader) { this.shader = shader; }

		public Shader shader { get; set; }

		public Material(Material source)
		{
			name = source.name;
			hideFlags = source.hideFlags;
			shader = source.shader;
			m_aoColors = new Dictionary<int, Color>(source.m_aoColors);
			m_afFloats = new Dictionary<int, float>(source.m_afFloats);
			m_aoTextures = new Dictionary<int, Texture>(source.m_aoTextures);
		}

		protected internal override Object CloneAsset() { return new Material(this); }

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		/// <summary>True if the shader declares the property or a value was set on this material.</summary>
		public bool HasProperty(string name)
		{
			if (shader != null && Array.IndexOf(shader.m_asProperties, name) >= 0) return true;
			int i = Shader.PropertyToID(name);
			return m_aoColors.ContainsKey(i) || m_afFloats.ContainsKey(i) || m_aoTextures.ContainsKey(i);
		}

		public void SetColor(string name, Color value) { m_aoColors[Shader.PropertyToID(name)] = value; }

		/// <summary>A colour never set reads as white, the default of Unity's colour properties.</summary>
		public Color GetColor(string name)
		{
			Color c;
			return m_aoColors.TryGetValue(Shader.PropertyToID(name), out c) ? c : Color.white;
		}

		public void SetFloat(int nameID, float value) { m_afFloats[nameID] = value; }
		public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }

		public float GetFloat(int nameID)
		{
			float f;
			return m_afFloats.TryGetValue(nameID, out f) ? f : 0f;
		}

		public void SetTexture(string name, Texture value) { m_aoTextures[Shader.PropertyToID(name)] = value; }

		public Texture GetTexture(string name)
		{
			Texture t;
			return m_aoTextures.TryGetValue(Shader.PropertyToID(name), out t) ? t : null;
		}
	}

	public class Texture : Object { }

	/// <summary>No pixels are kept: nothing reads a texture's size or contents.</summary>
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }
	}

	public sealed class Sprite : Object { }

	public sealed class Mesh : Object
	{
		Vector3[] m_avVertices = new Vector3[0];
		Color[] m_aoColors = new Color[0];
		readonly List<string> m_asBlendShapes = new List<string>();

		public int vertexCount { get { return m_avVertices.Length; } }

		public Vector3[] vertices
		{
			get { return (Vector3[])m_avVertices.Clone(); }
			set { m_avVertices = (Vector3[])value.Clone(); }
		}

		/// <summary>Vertex colours: none, or one per vertex (Unity refuses other lengths).</summary>
		public Color[] colors
		{
			get { return (Color[])m_aoColors.Clone(); }
			set
			{
				if (value != null && value.Length != 0 && value.Length != vertexCount)
				{
					Debug.LogError("Mesh.colors is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
					return;
				}
				m_aoColors = value == null ? new Color[0] : (Color[])value.Clone();
			}
		}

		public Color32[] colors32
		{
			get { return Array.ConvertAll(m_aoColors, c => (Color32)c); }
			set { colors = value == null ? null : Array.ConvertAll(value, c => (Color)c); }
		}

		public int blendShapeCount { get { return m_asBlendShapes.Count; } }

		/// <summary>Adds a blend shape (only its name is kept; there is no geometry to deform).</summary>
		public void AddBlendShapeFrame(string shapeName, float frameWeight, Vector3[] deltaVertices, Vector3[] deltaNormals, Vector3[] deltaTangents)
		{
			if (!m_asBlendShapes.Contains(shapeName)) m_asBlendShapes.Add(shapeName);
		}

		protected internal override Object CloneAsset()
		{
			Mesh m = new Mesh { name = name, m_avVertices = m_avVertices, m_aoColors = m_aoColors };
			m.m_asBlendShapes.AddRange(m_asBlendShapes);
			return m;
		}
	}

	public class Renderer : Component
	{
		[SerializeField] bool m_bEnabled = true;
		[SerializeField] Material[] m_aoMaterials = new Material[0];
		bool m_bOwnMaterials;

		public bool enabled
		{
			get { return m_bEnabled; }
			set { m_bEnabled = value; }
		}

		public Material sharedMaterial
		{
			get { return m_aoMaterials.Length > 0 ? m_aoMaterials[0] : null; }
			set { sharedMaterials = new[] { value }; }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_aoMaterials.Clone(); }
			set
			{
				m_aoMaterials = (Material[])value.Clone();
				m_bOwnMaterials = false;
			}
		}

		/// <summary>This renderer's own copy of its first material (made on first use).</summary>
		public Material material { get { OwnMaterials(); return sharedMaterial; } }
		public Material[] materials { get { OwnMaterials(); return sharedMaterials; } }

		void OwnMaterials()
		{
			if (m_bOwnMaterials) return;
			for (int i = 0; i < m_aoMaterials.Length; i++)
			{
				if (m_aoMaterials[i] != null) m_aoMaterials[i] = new Material(m_aoMaterials[i]) { name = m_aoMaterials[i].name + " (Instance)" };
			}
			m_bOwnMaterials = true;
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		[SerializeField] List<float> m_afBlendShapeWeights = new List<float>();

		public void SetBlendShapeWeight(int index, float value)
		{
			while (m_afBlendShapeWeights.Count <= index) m_afBlendShapeWeights.Add(0f);
			m_afBlendShapeWeights[index] = value;
		}

		public float GetBlendShapeWeight(int index)
		{
			return index < m_afBlendShapeWeights.Count ? m_afBlendShapeWeights[index] : 0f;
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public sealed class MeshFilter : Component
	{
		[SerializeField] Mesh m_oMesh;
		bool m_bOwnMesh;

		/// <summary>This filter's own copy of its mesh (made on first use; a new empty mesh when it has none).</summary>
		public Mesh mesh
		{
			get
			{
				if (m_oMesh == null)
				{
					m_oMesh = new Mesh();
					m_bOwnMesh = true;
				}
				else if (!m_bOwnMesh)
				{
					m_oMesh = (Mesh)m_oMesh.CloneAsset();
					m_oMesh.name += " Instance";
					m_bOwnMesh = true;
				}
				return m_oMesh;
			}
			set { m_oMesh = value; m_bOwnMesh = true; }
		}
	}

	/// <summary>A particle effect: nothing is emitted or drawn, and nothing reads its state.</summary>
	public sealed class ParticleSystem : Component
	{
		public void Play() { }
		public void Stop() { }
	}
}

namespace UnityEngine.Rendering
{
	/// <summary>Present because the game imports UnityEngine.Rendering (a namespace needs a type); nothing in it is used.</summary>
	public enum ShadowCastingMode
	{
	}
}
