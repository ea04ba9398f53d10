// A stand-in for the Unity engine: the world, its frame loop, coroutines, scenes and prefabs.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	internal static class World
	{
		internal class Routine { public MonoBehaviour owner; public string name; public IEnumerator body; public double wake; public bool stopped; }
		internal class Invoked { public MonoBehaviour owner; public string name; public double due; public float rate; }

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> toDestroy = new List<Object>();
		internal static List<Routine> routines = new List<Routine>();
		internal static List<Invoked> invokes = new List<Invoked>();
		internal static Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
		internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
		internal static object pendingLevel;
		internal static int building;
		internal static double time;
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static void Reset()
		{
			objects.Clear(); toDestroy.Clear(); routines.Clear(); invokes.Clear(); scenes.Clear(); resources.Clear();
			pendingLevel = null; building = 0; time = 0;
		}

		internal static IEnumerable<GameObject> Live() => objects.Where(go => go.activeInHierarchy).ToArray();

		static IEnumerable<MonoBehaviour> Behaviours() =>
			Live().SelectMany(go => go.components.OfType<MonoBehaviour>().ToArray()).ToArray();

		internal static MethodInfo Method(Type type, string name)
		{
			if(!methods.TryGetValue((type, name), out var m))
				methods[(type, name)] = m = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(x => x.Name == name);
			return m;
		}

		// An int reaches a float parameter; a missing argument is the parameter's default.
		internal static object[] Arguments(MethodInfo m, object value)
		{
			var ps = m.GetParameters();
			if(ps.Length == 0)
				return null;
			if(value == null)
				return new object[] { ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null };
			return new object[] { ps[0].ParameterType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, ps[0].ParameterType) };
		}

		// Calls the method where the component has it; one that returns IEnumerator runs as a coroutine. An exception is printed.
		internal static void Call(Component c, string name, object value = null)
		{
			var m = Method(c.GetType(), name);
			if(m == null || !c)
				return;
			try{
				if(m.ReturnType == typeof(IEnumerator))
					((MonoBehaviour)c).StartCoroutine(name, value);
				else
					m.Invoke(c, Arguments(m, value));
			}
			catch(Exception e){
				Console.Error.WriteLine(e.InnerException ?? e);
			}
		}

		// Sends a message to the enabled behaviours of every active object.
		internal static void Broadcast(string name, object value = null)
		{
			foreach(var b in Behaviours())
				if(b.enabled && b.gameObject.activeInHierarchy)
					Call(b, name, value);
		}

		// Awake runs once on each behaviour of an active object, unless a scene or prefab is being built.
		internal static void Awaken(GameObject go)
		{
			if(building > 0 || !go.activeInHierarchy)
				return;
			foreach(var t in go.transform.children.ToArray())
				Awaken(t.gameObject);
			foreach(var c in go.components.ToArray())
				if(!c.awoken){
					c.awoken = true;
					Call(c, "Awake");
				}
		}

		internal static void Build(Action build)
		{
			int before = objects.Count;
			building++;
			try{ build(); }
			finally{ building--; }
			foreach(var go in objects.Skip(before).Where(g => g.transform.parent == null).ToArray())
				Awaken(go);
		}

		// Runs a coroutine up to its next yield: null waits a frame, WaitForSeconds waits game time.
		internal static void Run(Routine r)
		{
			if(!r.owner){
				routines.Remove(r);
				return;
			}
			bool more;
			try{ more = r.body.MoveNext(); }
			catch(Exception e){
				Console.Error.WriteLine(e);
				more = false;
			}
			if(!more || r.stopped){
				routines.Remove(r);
				return;
			}
			r.wake = time + (r.body.Current is WaitForSeconds w ? w.seconds : 0) - 1e-6;
			if(!routines.Contains(r))
				routines.Add(r);
		}

		internal static GameObject Clone(GameObject go, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(go.name) { tag = go.tag, layer = go.layer, active = go.active };
			map[go] = copy;
			map[go.transform] = copy.transform;
			copy.transform.parent = parent;
			copy.transform.localPosition = go.transform.localPosition;
			copy.transform.localRotation = go.transform.localRotation;
			copy.transform.localScale = go.transform.localScale;
			foreach(var c in go.components.Where(c => c is not Transform && c)){
				// A memberwise copy gives the new component every field of the old one, private
				// and unserialized fields too. It shares any list or array that Remap does not
				// replace. Unity's Instantiate copies only serialized fields and gives the copy
				// its own arrays.
				var cc = (Component)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, null);
				cc.awoken = cc.started = false;
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach(var t in go.transform.children)
				Clone(t.gameObject, copy.transform, map);
			return copy;
		}

		// Points a copy's references into the original hierarchy at their copies.
		internal static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for(var type = c.GetType(); type != typeof(Object); type = type.BaseType)
				foreach(var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)){
					var v = f.GetValue(c);
					if(v is Object o && map.TryGetValue(o, out var copy))
						f.SetValue(c, copy);
					else if(v is Object[] array){
						var a = (Object[])array.Clone();
						for(int i = 0; i < a.Length; i++)
							if(a[i] is not null && map.TryGetValue(a[i], out var e))
								a[i] = e;
						f.SetValue(c, a);
					}
				}
		}

		internal static void Remove(GameObject go)
		{
			go.destroyed = true;
			foreach(var c in go.components)
				c.destroyed = true;
			foreach(var t in go.transform.children.ToArray())
				Remove(t.gameObject);
			objects.Remove(go);
		}

		// Destroys take effect at the end of a frame; those asked for between frames (in a scene's Awake), before the next.
		static void Flush()
		{
			foreach(var o in toDestroy.ToArray())
				if(o is GameObject go){
					go.transform.parent?.children.Remove(go.transform);
					Remove(go);
				}
				else if(o is Component c){
					c.destroyed = true;
					c.gameObject.components.Remove(c);
				}
			toDestroy.Clear();
		}

		/// <summary>
		/// Each call is one frame in which FixedUpdate and one physics step run exactly once, and
		/// coroutines and Invoke calls resume before Update. Unity instead can run zero or several
		/// fixed steps in a frame and resumes coroutines after Update.
		/// </summary>
		internal static void Step()
		{
			Flush();
			time += Time.deltaTime;
			foreach(var b in Behaviours())
				if(b.enabled && !b.started && b.gameObject.activeInHierarchy){
					b.started = true;
					Call(b, "Start");
				}
			Broadcast("FixedUpdate");
			Physics2D.Step();
			Physics.Step();
			foreach(var r in routines.ToArray())
				if(r.wake <= time && routines.Contains(r))
					Run(r);
			foreach(var i in invokes.ToArray())
				if(!i.owner)
					invokes.Remove(i);
				else if(i.due <= time + 1e-6){
					i.due += i.rate;
					Call(i.owner, i.name);
				}
			Broadcast("Update");
			Broadcast("LateUpdate");
			GUI.drawn.Clear();
			Broadcast("OnGUI");
			GUI.clicked = null;
			foreach(var cam in Live().SelectMany(go => go.GetComponents<Camera>()).Where(c => c.enabled))
				foreach(var c in cam.gameObject.components.ToArray())
					Call(c, "OnPostRender");
			Flush();
			Input.EndFrame();
			if(pendingLevel != null)
				Load();
		}

		// Destroys all but the kept objects, builds the scene and tells every object it was loaded.
		static void Load()
		{
			var key = pendingLevel;
			pendingLevel = null;
			var index = key is int i ? i : scenes.First(s => s.Value.name == (string)key).Key;
			foreach(var go in objects.Where(g => g.transform.parent == null && !g.kept).ToArray())
				Remove(go);
			routines.RemoveAll(r => !r.owner);
			scenes.TryGetValue(index, out var scene);
			Application.loadedLevel = index;
			Application.loadedLevelName = scene.name;
			Build(scene.build ?? (() => { }));
			Broadcast("OnLevelWasLoaded", index);
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Time
	{
		/// <summary>
		/// Fixed at 0.02 seconds for every frame, unlike Unity, where deltaTime is the measured
		/// time of the last frame.
		/// </summary>
		public static float deltaTime => 0.02f;
		public static float fixedDeltaTime => 0.02f;
		public static float time => (float)World.time;
	}

	public static class Application
	{
		public static int loadedLevel;
		public static string loadedLevelName;
		public static int targetFrameRate;
		public static string openedURL;
		public static void LoadLevel(int index) => World.pendingLevel = index;
		public static void LoadLevel(string name) => World.pendingLevel = name;
		/// <summary>
		/// Only records the URL, unlike Unity, which opens it.
		/// </summary>
		public static void OpenURL(string url) => openedURL = url;
	}

	public static class Resources
	{
		/// <summary>
		/// Returns only the objects registered in World.resources, matched by exact path, and null
		/// for any other path. Unity loads assets from Resources folders.
		/// </summary>
		public static Object Load(string path) => World.resources.TryGetValue(path, out var o) ? o : null;
	}

	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> values = new Dictionary<string, object>();
		internal static string file;

		internal static void Open(string path)
		{
			file = path;
			values.Clear();
			if(path != null && File.Exists(path))
				foreach(var line in File.ReadAllLines(path).Select(l => l.Split('\t')))
					values[line[0]] = line[1] == "i" ? int.Parse(line[2]) : line[2];
		}

		static void Save()
		{
			if(file != null)
				File.WriteAllLines(file, values.Select(v => v.Key + "\t" + (v.Value is int ? "i" : "s") + "\t" + v.Value));
		}

		public static bool HasKey(string key) => values.ContainsKey(key);
		public static int GetInt(string key) => values.TryGetValue(key, out var v) && v is int i ? i : 0;
		public static string GetString(string key) => values.TryGetValue(key, out var v) && v is string s ? s : "";
		/// <summary>
		/// Each set or delete rewrites the whole file at once. Unity keeps changes in memory until
		/// PlayerPrefs.Save is called or the application quits.
		/// </summary>
		public static void SetInt(string key, int value) { values[key] = value; Save(); }
		public static void SetString(string key, string value) { values[key] = value; Save(); }
		public static void DeleteKey(string key) { values.Remove(key); Save(); }
		public static void DeleteAll() { values.Clear(); Save(); }
	}
}
