// Stand-in for Unity's static services: Application, Debug, Input, Random, Resources, PlayerPrefs,
// Screen and SystemInfo. Settings: UNITY_PERSISTENT_DATA_PATH (the device's data folder) and
// UNITY_RANDOM_SEED; Input is fed by the player.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {

	public enum SystemLanguage { Japanese }

	public static class Application {
		internal static string level = string.Empty;
		private static string dataPath;
		public static int targetFrameRate;
		/// <summary>
		/// This is always Japanese, unlike Unity, which reports the device's language.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.Japanese; } }
		public static string loadedLevelName { get { return level; } }
		/// <summary>
		/// This is always 0, unlike Unity's build index of the loaded scene.
		/// </summary>
		public static int loadedLevel { get { return 0; } }
		public static string persistentDataPath {
			get {
				if (dataPath == null) dataPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "game-data");
				Directory.CreateDirectory(dataPath);
				return dataPath;
			}
			set { dataPath = value; }
		}
		public static void LoadLevel(string name) { StandIn.QueueLoad(name, false); }
		public static void LoadLevelAdditive(string name) { StandIn.QueueLoad(name, true); }
		public static void OpenURL(string url) { StandIn.Print("open url", url); }
	}

	public static class Debug {
		/// <summary>
		/// This is always true, where a Unity release build reports false.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }
		public static void Log(object message) { StandIn.Print("log", message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { StandIn.Print("warning", message == null ? "Null" : message.ToString()); }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0) {}
	}

	public static class Screen {
		public static int width = 640, height = 1136;
	}

	public static class SystemInfo {
		public static string deviceModel { get { return "Stand-in Device"; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static string deviceUniqueIdentifier { get { return "standin-" + Environment.MachineName; } }
	}

	public static class Random {
		public static int seed = int.Parse(Environment.GetEnvironmentVariable("UNITY_RANDOM_SEED") ?? "1");
		private static System.Random rng = new System.Random(seed);
		public static void Seed(int value) { seed = value; rng = new System.Random(value); }
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
	}

	public static class Resources {
		/// <summary>
		/// This never returns null: an unknown path gives a placeholder, where Unity returns null
		/// for a missing asset.
		/// </summary>
		public static Object Load(string path) { return StandIn.Prefab(path, path.Split('/').Last()); }
		/// <summary>
		/// This returns a fresh blank object named after the path's last part, never null, and
		/// nothing is loaded.
		/// </summary>
		public static T Load<T>(string path) where T : Object, new() { return new T { name = path.Split('/').Last() }; }
		public static void UnloadUnusedAssets() {}
	}

	/// <summary>Kept in a file of the device's data folder, so the same folder is the same device.</summary>
	public static class PlayerPrefs {
		private static Dictionary<string, string> values;
		private static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
		internal static void Load() {
			values = new Dictionary<string, string>();
			if (System.IO.File.Exists(File))
				foreach (string line in System.IO.File.ReadAllLines(File)) { int i = line.IndexOf('\t'); values[line.Substring(0, i)] = line.Substring(i + 1); }
		}
		public static string GetString(string key) {
			if (values == null) Load();
			string v;
			return values.TryGetValue(key, out v) ? v : string.Empty;
		}
		public static void SetString(string key, string value) {
			if (values == null) Load();
			values[key] = value;
			System.IO.File.WriteAllLines(File, values.Select(p => p.Key + "\t" + p.Value).ToArray());
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>A touch is a list of points, one a frame: the first begins it, the last ends it.</summary>
	public static class Input {
		private static readonly Queue<Touch> queued = new Queue<Touch>();
		private static Touch? current;
		public static Vector3 mousePosition;

		public static void Touch(params Vector2[] points) {
			for (int i = 0; i < points.Length; i++) queued.Enqueue(new Touch { position = points[i], phase = i == 0 ? TouchPhase.Began : TouchPhase.Moved });
			queued.Enqueue(new Touch { position = points.Last(), phase = TouchPhase.Ended });
		}
		internal static void Clear() { queued.Clear(); current = null; }
		internal static void NextFrame() {
			current = queued.Count > 0 ? queued.Dequeue() : (Touch?)null;
			if (current != null) mousePosition = current.Value.position;
		}
		public static bool Pending { get { return queued.Count > 0; } }

		public static int touchCount { get { return current == null ? 0 : 1; } }
		/// <summary>
		/// The index is ignored, and at most one touch exists.
		/// </summary>
		public static Touch GetTouch(int index) { return current.Value; }
		/// <summary>
		/// The button number is ignored, unlike Unity, where 0, 1 and 2 are separate buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return current != null && current.Value.phase == TouchPhase.Began; }
		public static bool GetMouseButton(int button) { return current != null && current.Value.phase != TouchPhase.Ended; }
		public static bool GetMouseButtonUp(int button) { return current != null && current.Value.phase == TouchPhase.Ended; }
	}
}
