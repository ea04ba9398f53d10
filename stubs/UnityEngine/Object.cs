// A stand-in for the Unity engine: objects, components, transforms and behaviours.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string ownName;
		internal bool destroyed;
		public virtual string name { get => ownName; set => ownName = value; }

		// A destroyed object equals null and is false, as in the engine.
		static bool Gone(Object o) => o is null || o.destroyed;
		public static implicit operator bool(Object o) => !Gone(o);
		public static bool operator ==(Object a, Object b) => Gone(a) || Gone(b) ? Gone(a) && Gone(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object other ? this == other : o == null && Gone(this);
		public override int GetHashCode() => base.GetHashCode();

		public static void Destroy(Object o)
		{
			if(o)
				World.toDestroy.Add(o);
		}

		public static void DontDestroyOnLoad(Object o)
		{
			// The root of whatever object is given is marked, so its whole tree is kept, unlike
			// Unity, which keeps only root objects and warns for a child.
			var go = o as GameObject ?? (o as Component).gameObject;
			go.transform.root.gameObject.kept = true;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var go = original as GameObject ?? (original as Component).gameObject;
			var map = new Dictionary<Object, Object>();
			var copy = World.Clone(go, null, map);
			copy.name = go.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach(var pair in map)
				if(pair.Value is Component c && c is not Transform)
					World.Remap(c, map);
			World.Awaken(copy);
			return map[original];
		}

		public static void print(object message) => Console.WriteLine(message);
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		public Transform transform;
		internal bool active = true, kept;
		internal List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			World.objects.Add(this);
		}

		public GameObject() : this("New Game Object") { }

		public bool activeSelf => active;
		public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			active = value;
			if(value)
				World.Awaken(this);
		}

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault(c => c);
		public T[] GetComponents<T>() where T : Component => components.OfType<T>().Where(c => c).ToArray();
		public T GetComponentInChildren<T>() where T : Component => GetComponentsInChildren<T>().FirstOrDefault();
		/// <summary>
		/// Components on inactive objects are included, here and in GetComponentInChildren, unlike
		/// Unity, whose forms without includeInactive skip them.
		/// </summary>
		public T[] GetComponentsInChildren<T>() where T : Component =>
			GetComponents<T>().Concat(transform.children.SelectMany(t => t.gameObject.GetComponentsInChildren<T>())).ToArray();

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			components.Add(c);
			World.Awaken(this);
			return c;
		}

		// A name with slashes is a path from an object down through its children.
		public static GameObject Find(string name)
		{
			var parts = name.Split('/');
			foreach(var go in World.Live()){
				var t = go.transform;
				for(int i = 1; t != null && i < parts.Length; i++)
					t = t.children.FirstOrDefault(c => c.name == parts[i] && c.gameObject.activeInHierarchy);
				if(go.name == parts[0] && t != null)
					return t.gameObject;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		public static GameObject[] FindGameObjectsWithTag(string tag) => World.Live().Where(go => go.tag == tag).ToArray();

		// Calls the method on every component that has it; one that returns IEnumerator runs as a coroutine.
		public void SendMessage(string methodName, object value = null)
		{
			foreach(var c in components.ToArray())
				World.Call(c, methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		internal bool awoken, started;
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() where T : Component => gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() where T : Component => gameObject.GetComponentsInChildren<T>();
		public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled
		{
			get => isEnabled;
			// Turning it off runs nothing in this stub, unlike Unity, which calls OnDisable on a
			// script.
			set { bool was = isEnabled; isEnabled = value; if(value && !was) Enabled(); }
		}
		internal virtual void Enabled() { }
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>
		/// This stub returns nothing, unlike Unity, which returns the Coroutine.
		/// </summary>
		public void StartCoroutine(string methodName, object value = null)
		{
			var m = World.Method(GetType(), methodName);
			World.Run(new World.Routine { owner = this, name = methodName, body = (IEnumerator)m.Invoke(this, World.Arguments(m, value)) });
		}

		public void StopCoroutine(string methodName)
		{
			foreach(var r in World.routines.Where(r => r.owner == this && r.name == methodName).ToArray()){
				r.stopped = true;
				World.routines.Remove(r);
			}
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate) =>
			World.invokes.Add(new World.Invoked { owner = this, name = methodName, due = Time.time + time, rate = repeatRate });
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);
		static float Over(float a, float b) => b == 0 ? 0 : a / b;

		public Vector3 position
		{
			get => parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.lossyScale, localPosition);
			set
			{
				if(parentTransform == null){
					localPosition = value;
					return;
				}
				Vector3 p = Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position), s = parentTransform.lossyScale;
				localPosition = new Vector3(Over(p.x, s.x), Over(p.y, s.y), Over(p.z, s.z));
			}
		}

		public Quaternion rotation
		{
			get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
			set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
		}

		// Setting the parent keeps the world position and rotation.
		public Transform parent
		{
			get => parentTransform;
			// World scale is not kept here: localScale is left as it was, unlike Unity, which also
			// adjusts it so the world scale stays.
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public Transform root => parentTransform == null ? this : parentTransform.root;
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;

		public void Translate(Vector3 translation) => position += rotation * translation;
		public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
		public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
		public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			var q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
	}
}
