// Stand-in for the Unity player loop: the scene table that the start registers, scene loading,
// blank placeholders for what scenes and prefabs would hold, and one frame at a fixed time step
// (Start, Update, physics, coroutines, Invoke, delayed Destroy, level loads at the end of a frame).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	/// <summary>An object of a scene: its path, tag, whether it starts inactive, its scripts, and its local position.</summary>
	public class SceneObject {
		public readonly string path, tag;
		public readonly Type[] scripts;
		public Vector3 position;
		public bool inactive;
		internal Action<GameObject> setup;
		public SceneObject(string path, string tag, params Type[] scripts) { this.path = path; this.tag = tag; this.scripts = scripts; }
		/// <summary>What the scene's inspector holds (transform, field values), set once the scene's objects are made, before Awake.</summary>
		public SceneObject With(Action<GameObject> setup) { this.setup = setup; return this; }
	}

	public static class StandIn {
		public static float deltaTime = 1f / 60f;
		public static int frame;
		/// <summary>Game time, from the frame count so that it stays exact over long runs.</summary>
		public static float time { get { return frame * deltaTime; } }
		public static Action<string> Output = Console.WriteLine;
		public static Assembly ScriptAssembly;
		public static readonly List<string> loadedScenes = new List<string>();

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly HashSet<string> destroyedPaths = new HashSet<string>();
		internal static readonly HashSet<string> knownNames = new HashSet<string>(), knownTags = new HashSet<string>();
		internal static bool building;
		private static readonly Dictionary<string, SceneObject[]> scenes = new Dictionary<string, SceneObject[]>(StringComparer.OrdinalIgnoreCase);	// scene names are case-insensitive, as in Unity
		private static readonly Dictionary<string, Type[]> prefabScripts = new Dictionary<string, Type[]>();
		private static readonly Dictionary<string, Action<GameObject>> prefabSetups = new Dictionary<string, Action<GameObject>>();
		private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		private static readonly Dictionary<string, string> fieldObjects = new Dictionary<string, string>();
		private static readonly List<KeyValuePair<float, Action>> scheduled = new List<KeyValuePair<float, Action>>();
		internal static readonly List<Object> endOfFrame = new List<Object>();
		private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly List<KeyValuePair<string, bool>> pendingLoads = new List<KeyValuePair<string, bool>>();

		public static void Print(string kind, string text) { Output("[" + kind + "] " + text); }

		/// <summary>Registers a scene of the table: the objects it holds, named and tagged as the scripts find them. Root objects and
		/// objects with scripts are known: where absent, a lookup finds nothing instead of a placeholder.</summary>
		public static void AddScene(string scene, params SceneObject[] objs) {
			scenes[scene] = objs;
			foreach (SceneObject o in objs) {
				if (o.scripts.Length > 0 || !o.path.Contains("/")) knownNames.Add(o.path.Split('/').Last());
				if (o.tag != null) knownTags.Add(o.tag);
			}
		}
		/// <summary>Registers the scripts that a prefab brings: a Resources path, or "Type.field" for an inspector field.</summary>
		public static void AddPrefab(string key, params Type[] scripts) { prefabScripts[key] = scripts; }
		/// <summary>Wires an inspector field ("Type.field") to a scene object by path, as a scene would; the object must be listed before the script.</summary>
		public static void AddField(string key, string path) { fieldObjects[key] = path; }
		/// <summary>A prefab with what its inspector holds (name, tag, field values), set once its scripts are added.</summary>
		public static void AddPrefab(string key, Action<GameObject> setup, params Type[] scripts) { AddPrefab(key, scripts); prefabSetups[key] = setup; }

		/// <summary>Forgets every object, scene and timer: a fresh player.</summary>
		public static void Reset() {
			foreach (GameObject go in objects.ToList()) go.Dispose();
			objects.Clear(); destroyedPaths.Clear(); scheduled.Clear(); endOfFrame.Clear(); behaviours.Clear(); coroutines.Clear();
			pendingLoads.Clear(); loadedScenes.Clear(); prefabs.Clear();
			frame = 0; building = false;
			Application.level = string.Empty;
			Input.Clear();
			Random.Seed(Random.seed);
			PlayerPrefs.Load();
		}

		internal static void Schedule(float delay, Action action) {
			scheduled.Add(new KeyValuePair<float, Action>(time + delay, action));
		}

		/// <summary>A new object put where a destroyed one was: lookups under it may make placeholders again.</summary>
		internal static void Reuse(string path) { destroyedPaths.RemoveWhere(p => p == path || p.StartsWith(path + "/")); }

		internal static void QueueLoad(string scene, bool additive) { pendingLoads.Add(new KeyValuePair<string, bool>(scene, additive)); }

		internal static GameObject Placeholder(string name, Transform parent) {
			GameObject go = new GameObject(name, false);
			go.placeholder = true;
			if (parent != null) go.transform.SetParent(parent, false);
			return go;
		}

		internal static GameObject Prefab(string key, string name) {
			GameObject go;
			if (prefabs.TryGetValue(key, out go)) return go;
			go = new GameObject(name, true);
			Type[] scripts;
			if (prefabScripts.TryGetValue(key, out scripts)) foreach (Type t in scripts) go.AddComponent(t);
			else go.placeholder = true;
			Action<GameObject> setup;
			if (prefabSetups.TryGetValue(key, out setup)) setup(go);
			return prefabs[key] = go;
		}

		/// <summary>Null inspector fields of engine types get the declared object of the field's name, from the script's own scene first, else blank placeholders, as a scene or prefab would fill them.</summary>
		internal static void FillFields(Component c) {
			if (!(c is MonoBehaviour) || c.GetType().Assembly == typeof(StandIn).Assembly) return;
			string scene = c.transform.root.gameObject.scene;
			for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.GetValue(c) != null) continue;
					Type ft = f.FieldType;
					string path;
					GameObject declared = fieldObjects.TryGetValue(t.Name + "." + f.Name, out path) ? GameObject.Live().FirstOrDefault(g => g.transform.Path == path)
						: building && !c.gameObject.prefab ? objects.Where(g => g.name == f.Name && !g.placeholder && !g.transform.root.gameObject.keep).OrderBy(g => g.transform.root.gameObject.scene != scene).FirstOrDefault() : null;
					if (ft == typeof(GameObject)) f.SetValue(c, declared ?? Prefab(t.Name + "." + f.Name, f.Name));
					else if (typeof(Component).IsAssignableFrom(ft) && (declared != null || ft.Assembly != ScriptAssembly)) f.SetValue(c, (declared ?? Placeholder(f.Name, null)).GetComponent(ft));
					else if (typeof(Object).IsAssignableFrom(ft) && !typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract) f.SetValue(c, Activator.CreateInstance(ft, true));
				}
			}
		}

		/// <summary>Awake for the not yet awake scripts of an active object and its children.</summary>
		internal static void Wake(GameObject go) {
			if (go.prefab || !go.activeInHierarchy) return;
			foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>()) {
				if (mb.awake || mb.IsGone || !mb.gameObject.activeInHierarchy || mb.GetType().Assembly == typeof(StandIn).Assembly) continue;
				mb.awake = true;
				behaviours.Add(mb);
				Call(mb, "Awake", null);
			}
		}

		internal static void Retire(MonoBehaviour mb) {
			mb.StopAllCoroutines();
			if (mb.awake) Call(mb, "OnDestroy", null);
			behaviours.Remove(mb);
		}

		private static MethodInfo Method(Type type, string name) {
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
				if (m != null) return m;
			}
			return null;
		}

		/// <summary>Calls a message by reflection, private ones too; an exception is logged, as Unity does, and play goes on.</summary>
		internal static object Call(MonoBehaviour mb, string name, object arg) {
			MethodInfo m = Method(mb.GetType(), name);
			if (m == null) return null;
			try {
				object r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
				if (r is IEnumerator) mb.StartCoroutine((IEnumerator)r);
				return r;
			} catch (TargetInvocationException e) {
				LogException(e.InnerException);
			}
			return null;
		}

		/// <summary>Calls a public or private method with arguments converted from text (a GameObject one: the active object at that path, as show lists paths, else the script's own): the player's taps.</summary>
		public static bool Tap(MonoBehaviour mb, string name, string arg) {
			MethodInfo m = Method(mb.GetType(), name);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object value = ps.Length == 0 ? null : ps[0].ParameterType == typeof(GameObject) ? (object)(arg == null ? mb.gameObject : GameObject.Live().FirstOrDefault(g => g.transform.Path == arg && g.activeInHierarchy)) : Convert.ChangeType(arg, ps[0].ParameterType);
			Call(mb, name, value);
			return true;
		}

		internal static void LogException(Exception e) { Print("exception", e.GetType().Name + ": " + e.Message + "\n" + string.Join("\n", (e.StackTrace ?? "").Split('\n').Take(4).ToArray())); }

		/// <summary>The live scripts of a type, in the order they were made.</summary>
		public static List<MonoBehaviour> Scripts(string typeName) {
			return behaviours.Where(b => !b.IsGone && b.GetType().Name == typeName && b.gameObject.activeInHierarchy).ToList();
		}
		/// <summary>The components of a type on active objects of the loaded scenes, with their paths.</summary>
		public static List<KeyValuePair<string, T>> Live<T>() where T : Component {
			return GameObject.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).Select(c => new KeyValuePair<string, T>(c.transform.Path, c)).ToList();
		}

		/// <summary>The loaded scenes still on screen: the scene, then each additive one that has an object left.</summary>
		public static IEnumerable<string> ScenesShown() {
			return loadedScenes.Where((s, i) => i == 0 || GameObject.Live().Any(g => g.scene == s)).Distinct();
		}

		/// <summary>Loads a scene at once: what a level load does at the end of a frame.</summary>
		public static void Load(string scene, bool additive) {
			SceneObject[] objs;
			if (!scenes.TryGetValue(scene, out objs)) { Print("error", "Scene '" + scene + "' couldn't be loaded"); return; }
			scene = scenes.Keys.First(k => scenes.Comparer.Equals(k, scene));	// the name as the table spells it, as Unity reports it
			if (!additive) {
				foreach (GameObject go in GameObject.Live().Where(g => !g.transform.root.gameObject.keep)) go.Dispose();
				destroyedPaths.Clear();
				prefabs.Clear();	// what the new scene's fields hold comes fresh, as a scene's objects do
				loadedScenes.Clear();
				Application.level = scene;
			}
			loadedScenes.Add(scene);
			Print("scene", (additive ? "additive " : "") + scene);
			List<GameObject> made = new List<GameObject>();
			List<Action> setups = new List<Action>();
			building = true;
			foreach (SceneObject o in objs) {
				Transform parent = null;
				GameObject go = null;
				foreach (string part in o.path.Split('/')) {
					Transform found = parent == null ? null : parent.Children().FirstOrDefault(c => c.name == part);
					if (found == null && parent == null) found = made.Select(g => g.transform).FirstOrDefault(t => t.name == part && t.parent == null);
					go = found != null ? found.gameObject : new GameObject(part);
					if (parent != null && found == null) go.transform.SetParent(parent, false);
					parent = go.transform;
					if (!made.Contains(go)) made.Add(go);
				}
				go.transform.root.gameObject.scene = scene;
				if (o.tag != null) go.tag = o.tag;
				if (o.position != Vector3.zero) go.transform.localPosition = o.position;
				if (o.inactive) go.active = false;
				foreach (Type t in o.scripts) go.AddComponent(t);
				if (o.setup != null) setups.Add(() => o.setup(go));
			}
			foreach (Action setup in setups) setup();
			building = false;
			// An additive scene loaded again brings its objects and their children anew.
			foreach (GameObject go in made) destroyedPaths.RemoveWhere(p => p == go.transform.Path || p.StartsWith(go.transform.Path + "/"));
			foreach (GameObject go in made) Wake(go);
			if (!additive) foreach (MonoBehaviour mb in behaviours.ToList()) if (!mb.IsGone) Call(mb, "OnLevelWasLoaded", Application.loadedLevel);
		}

		/// <summary>One frame: input, physics, Start, Update, coroutines, timers, destroys, then the level loads asked for.</summary>
		public static void Frame() {
			frame++;
			Input.NextFrame();
			foreach (Rigidbody rb in objects.ToList().SelectMany(g => g.components.OfType<Rigidbody>()).ToList()) rb.Step(deltaTime);
			List<MonoBehaviour> live = behaviours.Where(b => !b.IsGone && b.enabled && b.gameObject.activeInHierarchy).ToList();
			foreach (MonoBehaviour mb in live.Where(b => !b.started)) {
				mb.started = true;
				if (!mb.IsGone) Call(mb, "Start", null);
			}
			foreach (MonoBehaviour mb in live) if (!mb.IsGone && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "Update", null);
			foreach (Coroutine c in coroutines.ToList()) c.Step();
			coroutines.RemoveAll(c => c.done);
			List<KeyValuePair<float, Action>> due = scheduled.Where(s => s.Key <= time + 1e-4f).ToList();
			foreach (var s in due) { scheduled.Remove(s); s.Value(); }
			while (endOfFrame.Count > 0) {
				Object o = endOfFrame[0];
				endOfFrame.RemoveAt(0);
				Object.DestroyImmediate(o);
			}
			while (pendingLoads.Count > 0) {
				var load = pendingLoads[0];
				pendingLoads.RemoveAt(0);
				Load(load.Key, load.Value);
			}
		}

		/// <summary>Runs frames for that much game time.</summary>
		public static void Run(float seconds) {
			for (int n = Mathf.CeilToInt(seconds / deltaTime - 1e-3f); n > 0; n--) Frame();
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool awake, started;

		internal void ResetLife() { awake = false; started = false; }

		public Coroutine StartCoroutine(IEnumerator routine) {
			Coroutine c = new Coroutine(this, routine);
			StandIn.coroutines.Add(c);
			c.Step();
			return c;
		}
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine((IEnumerator)GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null)); }
		public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in StandIn.coroutines.Where(c => c.routine == routine)) c.done = true; }
		public void StopAllCoroutines() { foreach (Coroutine c in StandIn.coroutines.Where(c => c.owner == this)) c.done = true; }
		public void Invoke(string methodName, float time) {
			StandIn.Schedule(time, () => { if (!IsGone) StandIn.Call(this, methodName, null); });
		}
	}

	public sealed class Coroutine {
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal bool done;
		private Func<bool> wait;

		private readonly List<Coroutine> waiters = new List<Coroutine>();

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

		/// <summary>As in Unity, a coroutine waiting on this one goes on at once when it ends.</summary>
		private void Finish() {
			done = true;
			foreach (Coroutine c in waiters) c.Step();
		}

		internal void Step() {
			while (!done) {
				if (owner.IsGone) { done = true; return; }
				if (wait != null && !wait()) return;
				wait = null;
				try {
					if (!routine.MoveNext()) { Finish(); return; }
				} catch (Exception e) {
					done = true;
					StandIn.LogException(e);
					return;
				}
				object y = routine.Current;
				int f = StandIn.frame;
				if (y is Coroutine) {
					Coroutine inner = (Coroutine)y;
					wait = () => inner.done;
					if (!inner.done) { inner.waiters.Add(this); return; }
					continue;
				}
				if (y is WaitForSeconds) { float until = StandIn.time + ((WaitForSeconds)y).seconds; wait = () => StandIn.time >= until - 1e-4f; }
				else wait = () => StandIn.frame > f;
				return;
			}
		}
	}

	public class YieldInstruction {}
	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute {}

	public static class Time {
		public static float deltaTime { get { return StandIn.deltaTime; } }
		public static float time { get { return StandIn.time; } }
		public static float realtimeSinceStartup { get { return StandIn.time; } }
	}
}
