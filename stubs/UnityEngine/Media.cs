// Stand-in for Unity's audio, particles, text, renderers, PlayerPrefs and Social (Game Center).
// Nothing is heard or drawn: a source plays for its clip's length, a renderer keeps its own
// material colour, and Social records the reports for the host to print.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public readonly float length;

		/// <summary>
		/// Host-facing: a blank placeholder clip of the given length in seconds.
		/// </summary>
		public AudioClip (string name, float length) {
			this.name = name;
			this.length = length;
		}
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		float _volume = 1f;
		bool playing, paused;
		float position;

		public float volume { get { return _volume; } set { _volume = Mathf.Clamp01(value); } }

		/// <summary>
		/// True from Play until the clip's length has played, or Pause or Stop.
		/// </summary>
		public bool isPlaying { get { return playing; } }

		public float time { get { return position; } }

		/// <summary>
		/// Starts the clip from the beginning, or resumes it after Pause.
		/// </summary>
		public void Play () {
			if (clip == null)
				return;
			if (!paused)
				position = 0f;
			paused = false;
			playing = true;
		}

		public void Pause () {
			if (playing)
				paused = true;
			playing = false;
		}

		public void Stop () {
			playing = paused = false;
			position = 0f;
		}

		internal void Advance (float seconds) {
			if (!playing)
				return;
			position += seconds;
			if (clip == null || position >= clip.length)
				Stop();
		}
	}

	public sealed class ParticleSystem : Component
	{
		public bool enableEmission = true;
		bool playing;

		public bool isPlaying { get { return playing; } }
		public void Play () { playing = true; }
		public void Stop () { playing = false; }

		/// <summary>
		/// Nothing is simulated, so there are no live particles to remove.
		/// </summary>
		public void Clear () { }
	}

	public sealed class TextMesh : Component
	{
		public string text = "";
	}

	public sealed class Material
	{
		public Color color = Color.white;

		public Material () { }
		public Material (Material source) { color = source.color; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material _material;

		/// <summary>
		/// This renderer's own material.
		/// </summary>
		public Material material {
			get {
				if (_material == null)
					_material = new Material();
				return _material;
			}
			set { _material = value; }
		}
	}

	public sealed class MeshRenderer : Renderer { }

	/// <summary>
	/// Keys with int, float or string values; Save writes them to the file the host names
	/// (PlayerPrefs.Load), and Load reads it back.
	/// </summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		internal static string file;

		public static int GetInt (string key) { return GetInt(key, 0); }
		public static int GetInt (string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat (string key) { return GetFloat(key, 0f); }
		public static float GetFloat (string key, float defaultValue) { return Get(key, defaultValue); }
		public static string GetString (string key) { return GetString(key, ""); }
		public static string GetString (string key, string defaultValue) { return Get(key, defaultValue); }

		static T Get<T> (string key, T defaultValue) {
			object v;
			return values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
		}

		public static void SetInt (string key, int value) { values[key] = value; }
		public static void SetFloat (string key, float value) { values[key] = value; }
		public static void SetString (string key, string value) { values[key] = value; }
		public static bool HasKey (string key) { return values.ContainsKey(key); }
		public static void DeleteKey (string key) { values.Remove(key); }
		public static void DeleteAll () { values.Clear(); }

		public static void Save () {
			if (file == null)
				return;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> kv in values) {
				string type = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
				lines.Add(type + "\t" + kv.Key + "\t" + Convert.ToString(kv.Value, CultureInfo.InvariantCulture));
			}
			File.WriteAllLines(file, lines);
		}

		/// <summary>
		/// Host-facing: names the prefs file and reads what it holds.
		/// </summary>
		public static void Load (string path) {
			file = path;
			values.Clear();
			if (!File.Exists(path))
				return;
			foreach (string line in File.ReadAllLines(path)) {
				string[] f = line.Split('\t');
				if (f.Length != 3)
					continue;
				if (f[0] == "int")
					values[f[1]] = int.Parse(f[2], CultureInfo.InvariantCulture);
				else if (f[0] == "float")
					values[f[1]] = float.Parse(f[2], CultureInfo.InvariantCulture);
				else
					values[f[1]] = f[2];
			}
		}

		/// <summary>
		/// Host-facing: every key with its value, for printing.
		/// </summary>
		public static IEnumerable<KeyValuePair<string, object>> All () { return values; }
	}

	/// <summary>
	/// Game Center stand-in: reports are recorded, not sent.
	/// </summary>
	public static class Social
	{
		public static readonly List<string> reports = new List<string>();

		public static void ReportProgress (string achievementID, double progress, Action<bool> callback) {
			string line = achievementID + " " + progress.ToString(CultureInfo.InvariantCulture);
			reports.Add(line);
			Engine.Report("social " + line);
			if (callback != null)
				callback(true);
		}
	}
}
