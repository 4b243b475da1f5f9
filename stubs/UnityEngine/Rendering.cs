// Stand-in for Unity's rendering types: UnityEngine.Renderer, MeshRenderer, SpriteRenderer, Material, Texture, Texture2D and Sprite. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// With no material set, sharedMaterial gives a new Material here, while Unity gives null.
	/// </summary>
	public class Renderer : Component
	{
		[SerializeField] Material m_SharedMaterial;
		bool m_Instanced;

		public Material sharedMaterial
		{
			get => m_SharedMaterial ??= new Material();
			set
			{
				m_SharedMaterial = value;
				m_Instanced = false;
			}
		}

		// The first read makes a copy of the shared material for this renderer alone, as Unity does.
		public Material material
		{
			get
			{
				if (!m_Instanced)
				{
					// The copy keeps the source's name, while Unity adds " (Instance)".
					m_SharedMaterial = new Material(m_SharedMaterial);
					m_Instanced = true;
				}
				return m_SharedMaterial;
			}
			set => sharedMaterial = value;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] Color m_Color = Color.white;
		public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
		public Color color { get => m_Color; set => m_Color = value; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

		public Material()
		{
			name = "Material";
		}

		public Material(Material source) : this()
		{
			if (source is null)
				return;
			name = source.name;
			mainTexture = source.mainTexture;
			foreach (var pair in source.m_Colors)
				m_Colors[pair.Key] = pair.Value;
		}

		public Texture mainTexture { get; set; }
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Color GetColor(string name) => m_Colors.TryGetValue(name, out var c) ? c : name == "_Color" ? Color.white : new Color(0, 0, 0, 0);
		public void SetColor(string name, Color value) => m_Colors[name] = value;
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			name = "";
		}

		public int width { get; }
		public int height { get; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }

		/// <summary>
		/// rect and pivot are ignored, while Unity takes the sprite's area and pivot from them.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = texture?.name };
	}
}
