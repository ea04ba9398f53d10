[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts in a fresh world of the engine stand-in.
public abstract class Setup
{
	protected Setup() { Engine.Reset(); }

	protected static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.position = new Vector3(x, y);
		return go;
	}

	protected static T Add<T>(GameObject go) where T : Component, new() => go.AddComponent<T>();

	protected static BoxCollider2D Box(GameObject go, bool trigger = false, float w = 1, float h = 1)
	{
		var box = go.AddComponent<BoxCollider2D>();
		box.isTrigger = trigger;
		box.size = new Vector2(w, h);
		return box;
	}

	// Holds the key for some frames, then lets go of it for one.
	protected static void Tap(KeyCode key, int frames = 1)
	{
		Engine.Press(key);
		Engine.Step(frames);
		Engine.Release(key);
		Engine.Step();
	}
}
