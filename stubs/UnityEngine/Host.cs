// A stand-in for the Unity engine: input, GUI and screen, and the few host calls for the example and the tests.
namespace UnityEngine
{
	public static class Engine
	{
		// A fresh world; PlayerPrefs load from and save to the file, where one is named.
		public static void Reset(string prefsFile = null)
		{
			World.Reset();
			PlayerPrefs.Open(prefsFile);
			Input.Reset();
			Application.loadedLevel = 0;
			Application.loadedLevelName = null;
			Application.openedURL = null;
			Application.targetFrameRate = 0;
			Screen.fullScreen = true;
			Physics2D.touching.Clear();
			Physics.touching.Clear();
		}

		public static void Scene(int index, string name, Action build) => World.scenes[index] = (name, build);

		// Builds objects as a scene would hold them: Awake runs once all of them are built.
		public static void Build(Action build) => World.Build(build);

		// A prefab stays out of the scene until it is instantiated.
		public static GameObject Prefab(Func<GameObject> build)
		{
			GameObject go = null;
			World.building++;
			try{ go = build(); }
			finally{ World.building--; }
			foreach(var o in World.objects.ToArray())
				if(o.transform.root == go.transform)
					World.objects.Remove(o);
			return go;
		}

		public static void Resource(string path, Object o) => World.resources[path] = o;

		// Loads the scene at the end of a frame, then steps one frame in it.
		public static void Load(int index)
		{
			Application.LoadLevel(index);
			Step(2);
		}

		public static void Step(int frames = 1)
		{
			for(int i = 0; i < frames; i++)
				World.Step();
		}

		public static void Seconds(float seconds) => Step((int)MathF.Ceiling(seconds / Time.deltaTime - 0.001f));
		public static void Press(KeyCode key) { Input.held.Add(key); Input.down.Add(key); }
		public static void Release(KeyCode key) { Input.held.Remove(key); Input.up.Add(key); }
		public static void Click(string button) => GUI.clicked = button;

		// What OnGUI drew in the last frame: each label's and button's text and each texture.
		public static List<GUI.Drawn> Drawn => GUI.drawn;
		public static IEnumerable<string> Texts => GUI.drawn.Select(d => d.text).Where(t => !string.IsNullOrEmpty(t));
	}

	public enum KeyCode { None, UpArrow, DownArrow, LeftArrow, RightArrow, Space, RightShift, A, C, D, N, S, W, Mouse0, Mouse1 }

	public static class Input
	{
		internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		public static Vector3 mousePosition;
		public static float mouseX;

		static readonly Dictionary<string, KeyCode> names = new Dictionary<string, KeyCode> {
			["up"] = KeyCode.UpArrow, ["down"] = KeyCode.DownArrow, ["left"] = KeyCode.LeftArrow, ["right"] = KeyCode.RightArrow,
			["space"] = KeyCode.Space, ["right shift"] = KeyCode.RightShift };

		internal static void Reset() { held.Clear(); down.Clear(); up.Clear(); mousePosition = Vector3.zero; mouseX = 0; }
		internal static void EndFrame() { down.Clear(); up.Clear(); }

		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => up.Contains(key);
		public static bool GetKey(string name) => GetKey(names[name]);
		public static bool GetKeyDown(string name) => GetKeyDown(names[name]);
		public static bool GetKeyUp(string name) => GetKeyUp(names[name]);
		public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
		public static float GetAxis(string axis) => axis == "Mouse X" ? mouseX : 0;
	}

	public static class GUI
	{
		public class Drawn { public string text; public Rect rect; public Texture texture; public Color color; }
		internal static List<Drawn> drawn = new List<Drawn>();
		internal static string clicked;
		public static GUISkin skin;
		public static Color color = Color.white;

		static void Add(Rect r, string text, Texture texture = null) => drawn.Add(new Drawn { rect = r, text = text, texture = texture, color = color });

		// True once, in the pass after the host clicked a button of this text.
		public static bool Button(Rect position, string text)
		{
			Add(position, text);
			if(clicked != text)
				return false;
			clicked = null;
			return true;
		}

		public static void Label(Rect position, string text) => Add(position, text);
		public static void Label(Rect position, string text, GUIStyle style) => Add(position, text);
		public static void DrawTexture(Rect position, Texture image) => Add(position, null, image);
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) => Add(position, null, image);
	}

	public struct Resolution { public int width, height, refreshRate; }

	public static class Screen
	{
		public static int width => 1280;
		public static int height => 720;
		public static Resolution currentResolution => new Resolution { width = 1920, height = 1080, refreshRate = 60 };
		public static bool fullScreen = true;
		public static Resolution requested;

		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
		{
			fullScreen = fullscreen;
			requested = new Resolution { width = width, height = height, refreshRate = preferredRefreshRate };
		}
	}
}
