// Stand-in for Unity's Object, GameObject and Component: not the engine, only the members the
// game scripts call, with Unity's rules for names, tags, null checks and destruction.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public class Object {
		private string objName = string.Empty;
		internal bool destroyed;

		public virtual string name { get { return objName; } set { objName = value; } }

		internal virtual bool IsGone { get { return destroyed; } }

		internal static bool Missing(Object o) { return ReferenceEquals(o, null) || o.IsGone; }

		public static implicit operator bool(Object o) { return !Missing(o); }
		public static bool operator ==(Object a, Object b) {
			if (Missing(a) || Missing(b)) return Missing(a) && Missing(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : Missing(this) && o == null; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		/// <summary>As in Unity, with no delay the object goes at the end of the current frame.</summary>
		public static void Destroy(Object obj, float delay) {
			if (Missing(obj)) return;
			if (delay <= 0) StandIn.endOfFrame.Add(obj);
			else StandIn.Schedule(delay, () => DestroyImmediate(obj));
		}
		public static void DestroyImmediate(Object obj) {
			if (Missing(obj)) return;
			if (obj is GameObject) ((GameObject)obj).Dispose();
			else if (obj is Component) ((Component)obj).Dispose();
			else obj.destroyed = true;
		}
		public static void DontDestroyOnLoad(Object obj) {
			GameObject go = obj is Component ? ((Component)obj).gameObject : obj as GameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}
		/// <summary>
		/// Only a GameObject can be cloned here, and any other Object throws InvalidCastException,
		/// while Unity also instantiates components and assets.
		/// </summary>
		public static Object Instantiate(Object original) { return ((GameObject)original).Clone(null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject go = ((GameObject)original).Clone(null);
			go.transform.position = position;
			go.transform.rotation = rotation;
			return go;
		}
		public static Object FindObjectOfType(Type type) {
			// Components on inactive objects count here, unlike Unity, which returns only those on
			// active objects.
			return GameObject.Live().SelectMany(g => g.components).FirstOrDefault(c => type.IsInstanceOfType(c) && !c.IsGone);
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, keep, prefab, placeholder;
		internal string scene;	// the scene whose load made this root object
		private Transform trans;

		public GameObject(string name) : this(name, false) {}
		internal GameObject(string name, bool prefab) {
			this.name = name;
			this.prefab = prefab;
			trans = new RectTransform();
			Attach(trans);
			if (!prefab) StandIn.objects.Add(this);
		}

		public string tag = "Untagged";
		public int layer;
		public Transform transform { get { return trans; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public void SetActive(bool value) {
			if (active == value) return;
			active = value;
			// No OnEnable or OnDisable is sent, unlike Unity.
			if (value) StandIn.Wake(this);
			else foreach (MonoBehaviour mb in GetComponentsInChildren<MonoBehaviour>()) mb.StopAllCoroutines();
		}

		internal void Attach(Component c) {
			c.owner = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			StandIn.FillFields(c);
			if (!prefab && activeInHierarchy && !StandIn.building) StandIn.Wake(this);
			return c;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) {
			Component c = components.FirstOrDefault(x => type.IsInstanceOfType(x) && !x.IsGone);
			// Where Unity returns null, a non-abstract type from outside the game's scripts, or
			// any type on a placeholder, gets a fresh component added, so such lookups don't come
			// back empty.
			if (c == null && (placeholder || type.Assembly != StandIn.ScriptAssembly) && !type.IsAbstract) c = AddComponent(type);
			return c;
		}
		/// <summary>Depth first; with none found, the same blank as GetComponent gives.</summary>
		public T GetComponentInChildren<T>() where T : Component {
			// Unity's default search skips inactive children; this stub searches them too.
			return GetComponentsInChildren<T>().FirstOrDefault(x => !x.IsGone) ?? (placeholder || typeof(T).Assembly != StandIn.ScriptAssembly ? GetComponent<T>() : null);
		}
		internal IEnumerable<T> GetComponentsInChildren<T>() where T : Component {
			return components.OfType<T>().Concat(transform.Children().SelectMany(t => t.gameObject.GetComponentsInChildren<T>())).ToList();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value) {
			// A message with no receiver passes silently, unlike Unity's default, which logs an
			// error.
			foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList()) StandIn.Call(mb, methodName, value);
		}

		internal void Dispose() {
			if (destroyed) return;
			foreach (Transform child in transform.Children().ToList()) child.gameObject.Dispose();
			foreach (Component c in components.ToList()) c.Dispose();
			destroyed = true;
			if (transform.parent != null) transform.parent.children.Remove(transform);
			StandIn.objects.Remove(this);
			StandIn.destroyedPaths.Add(transform.Path);
		}

		internal GameObject Clone(Transform parent) {
			GameObject go = new GameObject(parent == null ? name + "(Clone)" : name, false);
			go.tag = tag;
			go.layer = layer;
			go.active = active;
			go.placeholder = placeholder;
			if (parent != null) go.transform.SetParent(parent, false);
			go.transform.CopyFrom(transform);
			StandIn.building = true;
			foreach (Component c in components.Where(c => !(c is Transform))) go.Attach(c.CloneFor());
			foreach (Transform child in transform.Children().ToList()) child.gameObject.Clone(go.transform);
			StandIn.building = parent != null;
			if (parent == null) { StandIn.Reuse(go.name); StandIn.Wake(go); }
			return go;
		}

		internal static IEnumerable<GameObject> Live() { return StandIn.objects.ToList().Where(g => !g.destroyed); }

		public static GameObject Find(string name) {
			string[] parts = name.Trim('/').Split('/');
			GameObject first = Live().FirstOrDefault(g => g.name == parts[0] && g.activeInHierarchy && (parts.Length == 1 || g.transform.parent == null));
			if (first == null) {
				if (StandIn.knownNames.Contains(parts[0]) || StandIn.destroyedPaths.Contains(parts[0])) return null;
				// Unity returns null here; a first name that no scene declares and that was not
				// destroyed gets a blank placeholder instead.
				first = StandIn.Placeholder(parts[0], null);
			}
			if (parts.Length == 1) return first;
			Transform t = first.transform.FindChild(string.Join("/", parts.Skip(1).ToArray()));
			return t == null || !t.gameObject.activeInHierarchy ? null : t.gameObject;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag) {
			GameObject go = Live().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
			// Unity throws for a tag it doesn't define; here an unregistered tag gets a
			// placeholder object carrying it.
			if (go == null && !StandIn.knownTags.Contains(tag)) {
				go = StandIn.Placeholder(tag, null);
				go.tag = tag;
			}
			return go;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Live().Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }
	}

	public class Component : Object {
		internal GameObject owner;

		public override string name { get { return owner.name; } set { owner.name = value; } }
		internal override bool IsGone { get { return destroyed || owner == null || owner.destroyed; } }

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public string tag { get { return owner.tag; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return owner.GetComponentInChildren<T>(); }

		internal virtual void Dispose() {
			if (destroyed) return;
			destroyed = true;
			if (this is MonoBehaviour) StandIn.Retire((MonoBehaviour)this);
			owner.components.Remove(this);
		}

		internal virtual Component CloneFor() {
			Component c = (Component)MemberwiseClone();
			c.destroyed = false;
			if (c is MonoBehaviour) ((MonoBehaviour)c).ResetLife();
			return c;
		}
	}

	public class Behaviour : Component {
		/// <summary>
		/// This is a field, so setting it sends no OnEnable or OnDisable as Unity's property does.
		/// </summary>
		public bool enabled = true;
	}
}
