// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour and
// coroutines. The engine runs only inside Unity; this keeps what the game's scripts rely on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Keeps Unity's object model for the game's scripts: a destroyed Object compares equal to null
	/// and tests false, a GameObject registers itself with Engine and owns a component list that
	/// begins with its Transform, component lookups skip destroyed entries, and destruction,
	/// cloning, messages and coroutines are handed to Engine.
	/// </summary>
	public class Object
	{
		string _name;
		internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		/// <summary>
		/// False for null and for destroyed objects, as in Unity.
		/// </summary>
		public static implicit operator bool (Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		public static bool operator == (Object a, Object b) {
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator != (Object a, Object b) { return !(a == b); }

		/// <summary>
		/// Destroyed at the end of the frame, as in Unity.
		/// </summary>
		public static void Destroy (Object obj) {
			if (obj)
				Engine.DestroyLater(obj);
		}

		public static void DontDestroyOnLoad (Object target) {
			GameObject go = target as GameObject ?? (target as Component).gameObject;
			go.transform.root.gameObject.keepOnLoad = true;
		}

		/// <summary>
		/// Clones a GameObject hierarchy with its components; fields that point inside the original
		/// point to the copies.
		/// </summary>
		public static Object Instantiate (Object original) {
			GameObject go = original as GameObject;
			if (go == null)
				return Engine.Clone((original as Component).gameObject).GetComponent(original.GetType());
			return Engine.Clone(go);
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			Object o = Instantiate(original);
			Transform t = o is GameObject ? ((GameObject)o).transform : ((Component)o).transform;
			t.position = position;
			t.rotation = rotation;
			return o;
		}

		/// <summary>
		/// Components of that type on active objects, returned as an array of that element type.
		/// </summary>
		public static Object[] FindObjectsOfType (Type type) {
			List<Component> found = Engine.FindAll(type);
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
				result.SetValue(found[i], i);
			return (Object[])result;
		}

		/// <summary>
		/// Gives the bare name, where Unity adds the type in parentheses.
		/// </summary>
		public override string ToString () { return _name; }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool keepOnLoad;
		Transform _transform;
		string _tag = "Untagged";

		public GameObject () : this("New Game Object") { }

		public GameObject (string name) {
			this.name = name;
			_transform = new Transform();
			_transform.go = this;
			components.Add(_transform);
			Engine.objects.Add(this);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is accepted as a tag in this stub, unlike Unity, which throws for a tag that
		/// is not defined.
		/// </summary>
		public string tag { get { return _tag; } set { _tag = value; } }
		public bool activeSelf { get { return activeSelfValue; } }

		public bool activeInHierarchy {
			get {
				if (destroyed || !activeSelfValue)
					return false;
				Transform p = _transform.parentValue;
				return p == null || p.go.activeInHierarchy;
			}
		}

		public void SetActive (bool value) {
			if (activeSelfValue == value)
				return;
			activeSelfValue = value;
			if (value)
				Engine.Activated(this);
			else
				Engine.Deactivated(this);
		}

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public T GetComponent<T> () where T : class { return GetComponent(typeof(T)) as T; }

		public Component GetComponent (Type type) {
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T GetComponentInChildren<T> () where T : class { return _transform.GetComponentInChildren<T>(); }

		public T AddComponent<T> () where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent (Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			Engine.Added(c);
			return c;
		}

		/// <summary>
		/// Calls the named method on every behaviour of this object; an IEnumerator one is started
		/// as a coroutine.
		/// </summary>
		public void SendMessage (string methodName) { SendMessage(methodName, null); }

		public void SendMessage (string methodName, object value) {
			foreach (Component c in components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb && !c.destroyed)
					Engine.Call(mb, methodName, value);
			}
		}

		/// <summary>
		/// SendMessage to this object and every active child below it.
		/// </summary>
		public void BroadcastMessage (string methodName) {
			if (!activeInHierarchy)
				return;
			SendMessage(methodName, null);
			foreach (Transform child in _transform)
				child.go.BroadcastMessage(methodName);
		}

		public static GameObject FindGameObjectWithTag (string tag) {
			foreach (GameObject go in Engine.objects)
				if (go.tag == tag && go.activeInHierarchy)
					return go;
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public override string name { get { return go.name; } set { go.name = value; } }

		public AudioSource audio { get { return go.audio; } }
		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public Camera camera { get { return go.camera; } }
		public Renderer renderer { get { return go.renderer; } }
		public Collider collider { get { return go.collider; } }
		public ParticleSystem particleSystem { get { return go.particleSystem; } }

		public T GetComponent<T> () where T : class { return go.GetComponent<T>(); }
		public Component GetComponent (Type type) { return go.GetComponent(type); }

		/// <summary>
		/// This object first, then its children depth first; active objects only.
		/// </summary>
		public T GetComponentInChildren<T> () where T : class {
			if (!go.activeInHierarchy)
				return null;
			T own = go.GetComponent<T>();
			if (own != null)
				return own;
			foreach (Transform child in transform) {
				T found = child.GetComponentInChildren<T>();
				if (found != null)
					return found;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T> () where T : class {
			List<T> found = new List<T>();
			Collect(transform, found);
			return found.ToArray();
		}

		static void Collect<T> (Transform t, List<T> found) where T : class {
			if (!t.go.activeInHierarchy)
				return;
			foreach (Component c in t.go.components)
				if (!c.destroyed && c is T)
					found.Add(c as T);
			foreach (Transform child in t)
				Collect(child, found);
		}

		public void SendMessage (string methodName) { go.SendMessage(methodName, null); }
		public void SendMessage (string methodName, object value) { go.SendMessage(methodName, value); }
		public void BroadcastMessage (string methodName) { go.BroadcastMessage(methodName); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field here, so changing it calls no OnEnable or OnDisable, unlike Unity's
		/// enabled property.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine (IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

		/// <summary>
		/// Starts the named method as a coroutine; only these can be stopped by name.
		/// </summary>
		public Coroutine StartCoroutine (string methodName) {
			MethodInfo m = Engine.FindMethod(GetType(), methodName, 0);
			if (m == null)
				throw new MissingMethodException(GetType().Name, methodName);
			return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
		}

		public void StopCoroutine (string methodName) { Engine.StopCoroutines(this, methodName); }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal int resumeFrame;
		internal double resumeTime;
		internal Coroutine waitFor;
		internal bool done;
	}

	/// <summary>
	/// Waits scaled time, so it stalls while Time.timeScale is 0.
	/// </summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		/// <summary>
		/// The menu name is ignored; in Unity it places the script in the editor's Add Component
		/// menu.
		/// </summary>
		public AddComponentMenu (string menuName) { }
	}
}
