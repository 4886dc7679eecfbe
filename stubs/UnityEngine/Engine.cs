// Stand-in for the Unity player loop: life cycle by reflection, coroutines, frames with a fixed
// step, scene loads and the calls a host makes to drive it (input, frames, screen, scenes).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Each Step advances game time by this fixed 0.02 s times timeScale, so deltaTime never
		/// varies between frames; in Unity it follows the real frame time.
		/// </summary>
		public const float FrameTime = 0.02f;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<MonoBehaviour> awakeQueue = new List<MonoBehaviour>();
		static readonly List<GameObject[]> contacts = new List<GameObject[]>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static readonly List<string> sceneNames = new List<string>();
		static readonly List<Action> sceneBuilders = new List<Action>();
		static bool loading, inFrame;
		static object pendingLoad;
		internal static int frame;
		internal static double time, realTime;

		/// <summary>
		/// What the stand-ins report for the host to print: scene loads, opened URLs, Kiip moments,
		/// Social reports, quit, and errors the scripts threw.
		/// </summary>
		public static event Action<string> Reported;
		public static readonly List<Exception> Errors = new List<Exception>();

		public static void Report (string line) {
			if (Reported != null)
				Reported(line);
		}

		/// <summary>
		/// Empties the world and every stand-in's state; the registered scenes stay.
		/// </summary>
		public static void Reset () {
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			foreach (GameObject go in objects.ToArray())
				DestroyNow(go);
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			awakeQueue.Clear();
			contacts.Clear();
			Errors.Clear();
			frame = 0;
			time = realTime = 0;
			Time.scale = 1f;
			Time.delta = 0f;
			pendingLoad = null;
			loading = inFrame = false;
			Input.Reset();
			Application.Reset();
			PlayerPrefs.DeleteAll();
			PlayerPrefs.file = null;
			Random.InitState(1);
			memorySize = -1;
			PoolManager.Pools.Clear();
			Kiip.moments.Clear();
			Social.reports.Clear();
		}

		/// <summary>
		/// Registers a scene in build order; LoadLevel runs the builder to make its objects.
		/// </summary>
		public static void RegisterScene (string name, Action builder) {
			sceneNames.Add(name);
			sceneBuilders.Add(builder);
		}

		public static string SceneName (int index) { return sceneNames[index]; }

		public static void ClearScenes () {
			sceneNames.Clear();
			sceneBuilders.Clear();
		}

		public static void SetScreen (int width, int height) {
			Screen.width = width;
			Screen.height = height;
		}

		/// <summary>
		/// This machine's memory is reported unless a host sets a size here (-1 clears it).
		/// </summary>
		public static int memorySize = -1;

		public static bool quitCalled { get { return Application.quitRequested; } }

		public static void PressKey (KeyCode key) { Input.keys.Add(key); }
		public static void PressButton (string name) { Input.buttons.Add(name); }
		public static void SetAxis (string name, float value) { Input.axes[name] = value; }
		public static void ConnectJoysticks (int count) { Input.joysticks = count; }

		public static void Click (float x, float y) {
			Input.mousePositionValue = new Vector3(x, y, 0f);
			Input.mouseDown = true;
		}

		/// <summary>
		/// Runs frames until the given seconds of real time have passed.
		/// </summary>
		public static void Wait (float seconds) {
			int frames = (int)Math.Round(seconds / FrameTime);
			for (int i = 0; i < frames && !Application.quitRequested; i++)
				Step();
		}

		/// <summary>
		/// One frame: Start, FixedUpdate and the physics step, Update, coroutines, LateUpdate, then
		/// the end of frame (destroys, scene load). Presses last for this frame only.
		/// </summary>
		public static void Step () {
			inFrame = true;
			frame++;
			realTime += FrameTime;
			Time.delta = FrameTime * Time.scale;
			time += Time.delta;
			foreach (AudioSource a in FindAll<AudioSource>())
				a.Advance(FrameTime);

			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (Live(mb) && mb.awoken && !mb.started && mb.enabled) {
					mb.started = true;
					Call(mb, "Start", null);
				}

			// When time is not paused, exactly one FixedUpdate and one round of OnCollisionStay
			// run per frame. Unity runs as many fixed steps as the elapsed time calls for, which
			// can be none or several.
			if (Time.delta > 0f) {
				foreach (MonoBehaviour mb in behaviours.ToArray())
					if (Running(mb))
						Call(mb, "FixedUpdate", null);
				foreach (GameObject[] pair in contacts.ToArray()) {
					if (!pair[0].activeInHierarchy || !pair[1].activeInHierarchy) {
						contacts.Remove(pair);
						continue;
					}
					pair[0].SendMessage("OnCollisionStay", new Collision(pair[1]));
					pair[1].SendMessage("OnCollisionStay", new Collision(pair[0]));
				}
			}

			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (Running(mb))
					Call(mb, "Update", null);

			foreach (Coroutine co in coroutines.ToArray()) {
				if (co.done)
					continue;
				if (!Live(co.owner)) {
					co.done = true;
					continue;
				}
				if (frame < co.resumeFrame || time + 1e-6 < co.resumeTime || (co.waitFor != null && !co.waitFor.done))
					continue;
				Advance(co);
			}
			coroutines.RemoveAll(c => c.done);

			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (Running(mb))
					Call(mb, "LateUpdate", null);

			Input.EndFrame();
			inFrame = false;
			EndOfFrame();
		}

		static void EndOfFrame () {
			foreach (Object o in destroyQueue.ToArray()) {
				GameObject go = o as GameObject;
				if (go != null)
					DestroyNow(go);
				else
					RemoveComponent((Component)o);
			}
			destroyQueue.Clear();
			if (pendingLoad != null) {
				object level = pendingLoad;
				pendingLoad = null;
				LoadNow(level);
			}
		}

		/// <summary>
		/// Starts (or, outside a frame, at once performs) a scene load.
		/// </summary>
		internal static void RequestLoad (object level) {
			pendingLoad = level;
			if (!inFrame)
				EndOfFrame();
		}

		static void LoadNow (object level) {
			int index = level is int ? (int)level : sceneNames.IndexOf((string)level);
			// A level not in the build throws here, at the end of the frame that asked for it.
			// Unity only logs an error and stays in the current scene.
			if (index < 0 || index >= sceneNames.Count)
				throw new ArgumentException("Level is not in the build: " + level);
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parentValue == null && !go.keepOnLoad)
					DestroyNow(go);
			Application.loadedLevelValue = index;
			Report("load " + sceneNames[index]);
			loading = true;
			try {
				sceneBuilders[index]();
			} finally {
				loading = false;
			}
			foreach (MonoBehaviour mb in awakeQueue.ToArray())
				if (Live(mb))
					Awake(mb);
			awakeQueue.Clear();
		}

		/// <summary>
		/// Host-facing physics: two objects start touching. If either collider is a trigger both get
		/// OnTriggerEnter, else OnCollisionEnter and then OnCollisionStay at each physics step.
		/// </summary>
		public static void Touch (GameObject a, GameObject b) {
			// Triggers never get OnTriggerStay here. Unity sends it at each physics step while the
			// colliders overlap.
			if (IsTrigger(a) || IsTrigger(b)) {
				a.SendMessage("OnTriggerEnter", b.collider);
				b.SendMessage("OnTriggerEnter", a.collider);
				return;
			}
			contacts.Add(new GameObject[] { a, b });
			a.SendMessage("OnCollisionEnter", new Collision(b));
			b.SendMessage("OnCollisionEnter", new Collision(a));
		}

		public static void Part (GameObject a, GameObject b) {
			if (IsTrigger(a) || IsTrigger(b)) {
				a.SendMessage("OnTriggerExit", b.collider);
				b.SendMessage("OnTriggerExit", a.collider);
				return;
			}
			contacts.RemoveAll(p => (p[0] == a && p[1] == b) || (p[0] == b && p[1] == a));
			a.SendMessage("OnCollisionExit", new Collision(b));
			b.SendMessage("OnCollisionExit", new Collision(a));
		}

		static bool IsTrigger (GameObject go) {
			Collider c = go.collider;
			return c != null && c.isTrigger;
		}

		/// <summary>
		/// Host-facing: the first active object of that name, else the first of that name.
		/// </summary>
		public static GameObject Find (string name) {
			GameObject any = null;
			foreach (GameObject go in objects)
				if (go.name == name) {
					if (go.activeInHierarchy)
						return go;
					if (any == null)
						any = go;
				}
			return any;
		}

		internal static List<T> FindAll<T> () where T : Component { return FindAll(typeof(T)).ConvertAll(c => (T)c); }

		/// <summary>
		/// Components of that type on active objects.
		/// </summary>
		internal static List<Component> FindAll (Type type) {
			List<Component> found = new List<Component>();
			foreach (GameObject go in objects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (type.IsInstanceOfType(c) && !c.destroyed)
							found.Add(c);
			return found;
		}

		static bool Live (MonoBehaviour mb) { return mb && mb.go.activeInHierarchy; }
		static bool Running (MonoBehaviour mb) { return Live(mb) && mb.started && mb.enabled; }

		// ---- life cycle ----

		internal static void Added (Component c) {
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null)
				return;
			behaviours.Add(mb);
			if (c.go.activeInHierarchy)
				Wake(mb);
		}

		/// <summary>
		/// Awake now, or once the scene being built is complete.
		/// </summary>
		static void Wake (MonoBehaviour mb) {
			if (loading)
				awakeQueue.Add(mb);
			else
				Awake(mb);
		}

		static void Awake (MonoBehaviour mb) {
			if (mb.awoken)
				return;
			mb.awoken = true;
			Call(mb, "Awake", null);
		}

		/// <summary>
		/// An object became active (or moved under an active parent): its behaviours below wake.
		/// </summary>
		internal static void Activated (GameObject go) { AwakeTree(go.transform); }

		static void AwakeTree (Transform t) {
			if (!t.go.activeInHierarchy)
				return;
			foreach (Component c in t.go.components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb && !mb.awoken)
					Wake(mb);
			}
			foreach (Transform child in t)
				AwakeTree(child);
		}

		/// <summary>
		/// Deactivating an object ends the coroutines of every behaviour below it.
		/// </summary>
		internal static void Deactivated (GameObject go) {
			foreach (Coroutine co in coroutines)
				if (!co.done && !co.owner.go.activeInHierarchy)
					co.done = true;
		}

		internal static void DestroyLater (Object o) {
			if (!destroyQueue.Contains(o))
				destroyQueue.Add(o);
		}

		/// <summary>
		/// No OnDisable or OnDestroy is called on the behaviours removed here, while Unity calls
		/// them.
		/// </summary>
		static void DestroyNow (GameObject go) {
			if (go.destroyed)
				return;
			foreach (Transform child in go.transform)
				DestroyNow(child.go);
			if (go.transform.parentValue != null)
				go.transform.parentValue.children.Remove(go.transform);
			foreach (Component c in go.components)
				RemoveComponent(c);
			go.destroyed = true;
			objects.Remove(go);
			contacts.RemoveAll(p => p[0] == go || p[1] == go);
		}

		static void RemoveComponent (Component c) {
			c.destroyed = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) {
				behaviours.Remove(mb);
				foreach (Coroutine co in coroutines)
					if (co.owner == mb)
						co.done = true;
			}
		}

		// ---- messages and coroutines ----

		/// <summary>
		/// Finds a method by name on any access level, walking the base classes.
		/// </summary>
		internal static MethodInfo FindMethod (Type type, string name, int parameters) {
			var key = (type, name, parameters);
			MethodInfo found;
			if (methods.TryGetValue(key, out found))
				return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == parameters) {
						found = m;
						break;
					}
				if (found != null)
					break;
			}
			methods[key] = found;
			return found;
		}

		/// <summary>
		/// Calls a life-cycle or message method if the behaviour has it, with or without the
		/// argument; one that returns IEnumerator runs as a coroutine. Exceptions are kept in Errors.
		/// </summary>
		internal static void Call (MonoBehaviour mb, string name, object arg) {
			MethodInfo m = FindMethod(mb.GetType(), name, 1);
			object[] args = null;
			if (m != null && (arg == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
				args = new object[] { arg };
			else
				m = FindMethod(mb.GetType(), name, 0);
			if (m == null)
				return;
			try {
				IEnumerator routine = m.Invoke(mb, args) as IEnumerator;
				if (routine != null)
					StartCoroutine(mb, routine, null);
			} catch (TargetInvocationException e) {
				Fail(e.InnerException);
			}
		}

		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine, string name) {
			if (routine == null || !Live(owner))
				return null;
			Coroutine co = new Coroutine { owner = owner, routine = routine, methodName = name };
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance (Coroutine co) {
			try {
				if (!co.routine.MoveNext()) {
					co.done = true;
					return;
				}
			} catch (Exception e) {
				co.done = true;
				Fail(e);
				return;
			}
			object y = co.routine.Current;
			co.resumeFrame = frame + 1;
			co.resumeTime = 0;
			co.waitFor = y as Coroutine;
			WaitForSeconds w = y as WaitForSeconds;
			if (w != null)
				co.resumeTime = time + w.seconds;
		}

		internal static void StopCoroutines (MonoBehaviour owner, string name) {
			foreach (Coroutine co in coroutines)
				if (co.owner == owner && (name == null || co.methodName == name))
					co.done = true;
		}

		static void Fail (Exception e) {
			Errors.Add(e);
			Report("error " + e.GetType().Name + ": " + e.Message + " " + FirstFrame(e));
		}

		static string FirstFrame (Exception e) {
			string trace = e.StackTrace ?? "";
			int at = trace.IndexOf(" at ");
			if (at < 0)
				return "";
			int end = trace.IndexOf('\n', at);
			return "(" + (end < 0 ? trace.Substring(at + 4) : trace.Substring(at + 4, end - at - 4)).Trim() + ")";
		}

		// ---- Instantiate ----

		internal static GameObject Clone (GameObject original) {
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(original, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields((Component)pair.Key, (Component)pair.Value, map);
			AwakeTree(copy.transform);
			return copy;
		}

		static GameObject CloneTree (GameObject src, Transform parent, Dictionary<Object, Object> map) {
			GameObject dst = new GameObject(parent == null ? src.name + "(Clone)" : src.name);
			dst.tag = src.tag;
			dst.activeSelfValue = src.activeSelfValue;
			map[src] = dst;
			map[src.transform] = dst.transform;
			if (parent != null) {
				dst.transform.parentValue = parent;
				parent.children.Add(dst.transform);
			}
			dst.transform.localPosition = src.transform.localPosition;
			dst.transform.localRotation = src.transform.localRotation;
			dst.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
				if (!(c is Transform)) {
					Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
					cc.go = dst;
					dst.components.Add(cc);
					map[c] = cc;
				}
			foreach (Transform child in src.transform)
				CloneTree(child.go, dst.transform, map);
			foreach (Component c in dst.components)
				if (c is MonoBehaviour)
					behaviours.Add((MonoBehaviour)c);
			return dst;
		}

		/// <summary>
		/// Every instance field is copied, serialized or not, and Material references are
		/// duplicated. Unity's Instantiate copies only serialized fields and keeps asset references
		/// such as materials shared.
		/// </summary>
		static void CopyFields (Component src, Component dst, Dictionary<Object, Object> map) {
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object v = f.GetValue(src);
					Object o = v as Object;
					Object mapped;
					if (o != null && map.TryGetValue(o, out mapped))
						v = mapped;
					else if (v is Material)
						v = new Material((Material)v);
					f.SetValue(dst, v);
				}
			if (src is Behaviour)
				((Behaviour)dst).enabled = ((Behaviour)src).enabled;
		}
	}

	public static class Time
	{
		internal static float scale = 1f, delta;

		public static float time { get { return (float)Engine.time; } }
		public static float deltaTime { get { return delta; } }
		/// <summary>
		/// Grows by the fixed frame time per Step, not by the wall clock as in Unity.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)Engine.realTime; } }
		public static float timeScale { get { return scale; } set { scale = value; } }
	}

	public enum KeyCode { None, Space, Escape, LeftArrow, RightArrow, UpArrow, DownArrow, A, D }

	public static class Input
	{
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static readonly HashSet<string> buttons = new HashSet<string>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static bool mouseDown;
		internal static Vector3 mousePositionValue;
		internal static int joysticks;

		internal static void Reset () {
			EndFrame();
			axes.Clear();
			mousePositionValue = Vector3.zero;
			joysticks = 0;
		}

		internal static void EndFrame () {
			keys.Clear();
			buttons.Clear();
			mouseDown = false;
		}

		public static bool GetKeyDown (KeyCode key) { return keys.Contains(key); }
		/// <summary>
		/// A button or axis the host never set reads false or 0 here. Unity throws an
		/// ArgumentException for names not defined in its input settings.
		/// </summary>
		public static bool GetButtonDown (string buttonName) { return buttons.Contains(buttonName); }
		/// <summary>
		/// Only button 0 can ever read as pressed here; Unity also reports the other mouse buttons.
		/// </summary>
		public static bool GetMouseButtonDown (int button) { return button == 0 && mouseDown; }
		public static Vector3 mousePosition { get { return mousePositionValue; } }

		public static float GetAxisRaw (string axisName) {
			float v;
			return axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		public static string[] GetJoystickNames () {
			string[] names = new string[joysticks];
			for (int i = 0; i < joysticks; i++)
				names[i] = "Joystick " + (i + 1);
			return names;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// These are plain settable fields that default to 1280 by 720, where Unity's are read-only
		/// properties reporting the real window.
		/// </summary>
		public static int width = 1280;
		public static int height = 720;
	}

	public static class SystemInfo
	{
		/// <summary>
		/// This machine's memory in MB, unless the host set Engine.memorySize.
		/// </summary>
		public static int systemMemorySize {
			get {
				if (Engine.memorySize >= 0)
					return Engine.memorySize;
				// Falls back to the .NET garbage collector's figure for available memory, which
				// can be lower than the installed RAM that Unity reports, for example under a
				// container limit.
				return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
			}
		}
	}

	public static class Application
	{
		internal static int loadedLevelValue = -1;
		internal static bool quitRequested;
		public static readonly List<string> openedURLs = new List<string>();

		internal static void Reset () {
			loadedLevelValue = -1;
			quitRequested = false;
			openedURLs.Clear();
		}

		public static int loadedLevel { get { return loadedLevelValue; } }
		public static string loadedLevelName { get { return loadedLevelValue < 0 ? "" : Engine.sceneNames[loadedLevelValue]; } }

		public static void LoadLevel (string name) { Engine.RequestLoad(name); }
		public static void LoadLevel (int index) { Engine.RequestLoad(index); }

		/// <summary>
		/// This only records and reports the URL; no browser opens.
		/// </summary>
		public static void OpenURL (string url) {
			openedURLs.Add(url);
			Engine.Report("url " + url);
		}

		/// <summary>
		/// Recorded for the host, which stops when it sees it.
		/// </summary>
		public static void Quit () {
			// This only sets a flag and reports it, so the process keeps running; Wait stops
			// stepping once the flag is set. Unity's player shuts down.
			quitRequested = true;
			Engine.Report("quit");
		}

	}
}
