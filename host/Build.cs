// Scene-building helpers for the host: objects, components and field values set by name, as a
// scene file would, plus the blank placeholder art (sprites, clips with a length).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

static class Build
{
	static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

	/// <summary>
	/// A new object under the parent (a GameObject or Component) at a local position.
	/// </summary>
	public static GameObject Obj (string name, object parent = null, float x = 0f, float y = 0f, float z = 0f, string tag = null) {
		GameObject go = new GameObject(name);
		if (tag != null)
			go.tag = tag;
		if (parent != null)
			go.transform.parent = parent is GameObject ? ((GameObject)parent).transform : ((Component)parent).transform;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	public static T Add<T> (GameObject go, params object[] fields) where T : Component {
		T c = go.AddComponent<T>();
		Set(c, fields);
		return c;
	}

	/// <summary>
	/// Sets public fields by name from name, value pairs. As in a scene file, a name the script
	/// does not have is skipped, and an object given for a component field stands for its
	/// component of that type.
	/// </summary>
	public static void Set (object target, params object[] fields) {
		for (int i = 0; i + 1 < fields.Length; i += 2) {
			FieldInfo f = target.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public);
			if (f != null)
				f.SetValue(target, Convert(fields[i + 1], f.FieldType));
		}
	}

	static object Convert (object value, Type type) {
		if (value == null || type.IsInstanceOfType(value))
			return value;
		GameObject go = value is GameObject ? (GameObject)value : value is Component ? ((Component)value).gameObject : null;
		if (go != null)
			return type == typeof(GameObject) ? go : (object)go.GetComponent(type);
		return System.Convert.ChangeType(value, type);
	}

	/// <summary>
	/// Sets the same value on numbered fields: name + first ... name + last.
	/// </summary>
	public static void SetNumbered (object target, string name, int first, int last, Func<int, object> value) {
		for (int i = first; i <= last; i++)
			Set(target, name + i, value(i));
	}

	public static AudioClip Clip (string name, float length = 1f) { return new AudioClip(name, length); }

	public static AudioSource Audio (GameObject go, string clip = null, float length = 1f) {
		return Add<AudioSource>(go, "clip", clip == null ? null : Clip(clip, length));
	}

	public static tk2dSprite Sprite (GameObject go, float r = 1f, float g = 1f, float b = 1f, float a = 1f) {
		return Add<tk2dSprite>(go, "color", new Color(r, g, b, a));
	}

	public static tk2dAnimatedSprite Anim (GameObject go) { return Add<tk2dAnimatedSprite>(go); }

	public static TextMesh Text (GameObject go, string text = "") {
		Add<MeshRenderer>(go);
		return Add<TextMesh>(go, "text", text);
	}

	public static BoxCollider Box (GameObject go, float size = 1f, bool trigger = false) {
		return Add<BoxCollider>(go, "size", new Vector3(size, size, size), "isTrigger", trigger);
	}

	/// <summary>
	/// The blocker that scenes fade from: opaque black.
	/// </summary>
	public static tk2dSprite Blocker (string name = "LoadBlocker", string tag = null) {
		return Sprite(Obj(name, null, 0f, 0f, -9f, tag), 0f, 0f, 0f, 1f);
	}

	public static Camera MainCamera (float x = 0f, float y = 0f, float z = -10f, float size = 3f) {
		GameObject go = Obj("Main Camera", null, x, y, z, "MainCamera");
		return Add<Camera>(go, "orthographicSize", size);
	}

	/// <summary>
	/// A prefab: an inactive object kept across scene loads, made once per world.
	/// </summary>
	public static GameObject Prefab (string name, Action<GameObject> make) {
		GameObject p;
		if (prefabs.TryGetValue(name, out p) && p)
			return p;
		p = new GameObject(name);
		p.SetActive(false);
		UnityEngine.Object.DontDestroyOnLoad(p);
		make(p);
		prefabs[name] = p;
		return p;
	}

	/// <summary>
	/// The screen pixel at which the main camera shows a world point.
	/// </summary>
	public static Vector3 ScreenPoint (Vector3 world) {
		Camera cam = Camera.main;
		Vector3 local = Quaternion.Inverse(cam.transform.rotation) * (world - cam.transform.position);
		float x = (local.x / (cam.orthographicSize * cam.aspect) + 1f) * 0.5f * Screen.width;
		float y = (local.y / cam.orthographicSize + 1f) * 0.5f * Screen.height;
		return new Vector3((float)Math.Round(x), (float)Math.Round(y), 0f);
	}
}
