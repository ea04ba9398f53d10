// A stand-in for the Unity engine: renderers, pictures, cameras, sound and animation as plain holders of their values.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
		public string sortingLayerName = "Default";
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Vector2 mainTextureOffset;
		public Texture mainTexture;
		public Dictionary<string, object> values = new Dictionary<string, object>();
		public void SetFloat(string property, float value) => values[property] = value;
		public void SetTexture(string property, Texture value) => values[property] = value;
	}

	public class Texture : Object { }

	public enum FilterMode { Point, Bilinear, Trilinear }

	public class Texture2D : Texture
	{
		public int width, height;
		public FilterMode filterMode = FilterMode.Bilinear;
		public Rect readFrom;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		/// <summary>
		/// This stub only records the source rectangle and copies no pixels, and Apply does
		/// nothing, unlike Unity, which reads pixels into the texture and uploads them on Apply.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) => readFrom = source;
		public void Apply() { }
	}

	public class Sprite : Object { }

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		// The enabled camera tagged "MainCamera".
		public static Camera main => World.Live().Where(go => go.tag == "MainCamera").Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled);

		// An orthographic view: the screen point's place on the camera's plane, looking forward.
		public Ray ScreenPointToRay(Vector3 position)
		{
			// This stub always treats the camera as orthographic, unlike Unity, where a
			// perspective camera's ray starts at its eye.
			float unit = orthographicSize * 2 / Screen.height;
			var p = transform.position + transform.right * ((position.x - Screen.width / 2f) * unit) + transform.up * ((position.y - Screen.height / 2f) * unit);
			return new Ray(p, transform.forward);
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, time;
		public bool playOnAwake = true, isPlaying;
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
		// Plays from its object's Awake when enabled, as from enabling later.
		void Awake()
		{
			if(enabled)
				Enabled();
		}
		internal override void Enabled()
		{
			if(playOnAwake)
				Play();
		}
	}

	public enum WrapMode { Default, Once, Loop, PingPong, ClampForever }

	// Keeps the name of the clip playing.
	public class Animation : Behaviour
	{
		public string clip = "Default", playing;
		public WrapMode wrapMode;
		public void Play() => playing = clip;
		public void Play(string animation) => playing = animation;
		public void CrossFade(string animation) => playing = animation;
		public void Stop() => playing = null;
	}

	public class GUISkin : Object { }
	public class GUIStyle { }
	public class ExecuteInEditMode : Attribute { }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
}
