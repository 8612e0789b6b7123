// Stand-in for the Unity engine: renderers, sprites, textures, materials, text meshes, particles,
// audio clips, animators, cameras and text assets. Nothing is drawn: each keeps its state so that
// a dump can show it.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		Material materialValue;

		/// Reading material gives this renderer its own instance, as Unity does.
		public Material material
		{
			get
			{
				if (materialValue != null && materialValue.shared)
				{
					materialValue = new Material(materialValue);
				}
				if (materialValue == null) materialValue = new Material((Shader)null);
				return materialValue;
			}
			set { materialValue = value; }
		}

		public Material sharedMaterial
		{
			get { return materialValue; }
			set
			{
				materialValue = value;
				if (value != null) value.shared = true;
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class MeshRenderer : Renderer {}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] result = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
			{
				for (int i = 0; i < blockWidth; i++)
				{
					result[j * blockWidth + i] = pixels[(y + j) * width + x + i];
				}
			}
			return result;
		}

		public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
		public void Apply() {}
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
		public Rect textureRect;

		/// A blank placeholder sprite of the given size, as missing art is here.
		public static Sprite Create(string name, int width, int height)
		{
			Sprite sprite = new Sprite();
			sprite.name = name;
			sprite.texture = new Texture2D(width, height);
			sprite.rect = new Rect(0, 0, width, height);
			sprite.textureRect = sprite.rect;
			return sprite;
		}
	}

	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			Shader shader = new Shader();
			shader.name = name;
			return shader;
		}
	}

	public class Material : Object
	{
		internal bool shared;
		readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			color = source.color;
			mainTexture = source.mainTexture;
			vectors = new Dictionary<string, Vector4>(source.vectors);
		}

		public Vector4 GetVector(string property)
		{
			Vector4 v;
			return vectors.TryGetValue(property, out v) ? v : Vector4.zero;
		}

		public void SetVector(string property, Vector4 value) { vectors[property] = value; }
	}

	public class Font : Object
	{
		public Material material;
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Font font;
		public float characterSize = 1;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;
		public int emitted;

		public void Play() { isPlaying = true; }
		public void Emit(int count) { emitted += count; }
	}

	public class AudioClip : Object {}

	public class AudioSource : Behaviour
	{
		public AudioClip lastPlayed;

		public void PlayOneShot(AudioClip clip, float volume) { lastPlayed = clip; }
	}

	public class Animator : Behaviour
	{
		public string lastTrigger;
		public int triggerCount;

		public void SetTrigger(string name)
		{
			lastTrigger = name;
			triggerCount++;
		}
	}

	/// An orthographic camera looking along z: the screen's height spans 2 * orthographicSize world
	/// units centred on the camera's position, and its width as many more as the screen is wider.
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public static Camera main { get { return FindObjectOfType<Camera>(); } }
		/// The camera rendering right now; nothing renders here, so it is the main one.
		public static Camera current { get { return main; } }

		/// A screen point in pixels (z the distance from the camera) to the world.
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float unitsPerPixel = 2 * orthographicSize / Screen.height;
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * unitsPerPixel, c.y + (p.y - Screen.height / 2f) * unitsPerPixel, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			float pixelsPerUnit = Screen.height / (2 * orthographicSize);
			Vector3 c = transform.position;
			return new Vector3(Screen.width / 2f + (p.x - c.x) * pixelsPerUnit, Screen.height / 2f + (p.y - c.y) * pixelsPerUnit, p.z - c.z);
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class TextAsset : Object
	{
		readonly byte[] data;

		public TextAsset(byte[] data) { this.data = data; }
		public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }
	}
}
