// Stand-in for Unity's built-in components and assets: nothing is drawn and nothing is heard.
// Camera projects with a plain pinhole model, Rigidbody moves by its velocity into box colliders'
// triggers, Physics.Raycast finds those boxes, AudioSource records
// and prints what it plays, Texture2D keeps the bytes it is given.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace UnityEngine {

	public class ScriptableObject : Object {}
	public class Material : Object { public Color color = Color.white; }
	public class RuntimeAnimatorController : Object {}
	public class Canvas : Behaviour {}
	/// <summary>A box: the unit cube of its transform (a default BoxCollider).</summary>
	public class Collider : Component {
		internal static IEnumerable<Collider> All() { return GameObject.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).ToList(); }
		internal bool Contains(Vector3 p) {
			Vector3 l = transform.InverseTransformPoint(p);
			return Mathf.Abs(l.x) <= 0.5f && Mathf.Abs(l.y) <= 0.5f && Mathf.Abs(l.z) <= 0.5f;
		}
		/// <summary>Where a ray enters the box, as a distance along it, or -1.</summary>
		internal float Enter(Vector3 origin, Vector3 dir) {
			Vector3 o = transform.InverseTransformPoint(origin), d = transform.InverseTransformPoint(origin + dir) - o;
			float near = 0, far = float.MaxValue;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z };
			for (int i = 0; i < 3; i++) {
				if (ds[i] == 0) { if (Mathf.Abs(os[i]) > 0.5f) return -1; continue; }
				float a = (-0.5f - os[i]) / ds[i], b = (0.5f - os[i]) / ds[i];
				near = Math.Max(near, Math.Min(a, b)); far = Math.Min(far, Math.Max(a, b));
			}
			return near <= far ? near * dir.magnitude : -1;
		}
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material = new Material();
	}

	public class Animator : Behaviour {
		public RuntimeAnimatorController runtimeAnimatorController;
		/// <summary>
		/// Empty body here, so no animator parameter or transition changes, unlike Unity, where the
		/// trigger stays set until a transition uses it.
		/// </summary>
		public void SetTrigger(string name) {}
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public bool useGravity = true;
		private readonly List<Collider> inside = new List<Collider>();
		/// <summary>Moves by the velocity; entering another object's collider calls OnTriggerEnter on this object's scripts.</summary>
		internal void Step(float dt) {
			// Unity sends OnTriggerEnter to both objects and tests whether collider shapes
			// overlap; this stub tests only this object's position, tells only its own scripts,
			// and sends no OnTriggerExit.
			if (useGravity) velocity += new Vector3(0, -9.81f, 0) * dt;
			transform.position += velocity * dt;
			foreach (Collider c in Collider.All().Where(c => c.gameObject != gameObject)) {
				if (!c.Contains(transform.position)) { inside.Remove(c); continue; }
				if (inside.Contains(c)) continue;
				inside.Add(c);
				foreach (MonoBehaviour mb in gameObject.components.OfType<MonoBehaviour>().ToList()) StandIn.Call(mb, "OnTriggerEnter", c);
			}
		}
	}

	public class AudioClip : Object {}

	public class AudioSource : Behaviour {
		public float volume = 1;
		public bool loop;
		public AudioClip clip;
		/// <summary>
		/// This is a plain field that stays true until Stop, unlike Unity's read-only isPlaying,
		/// which turns false when the clip ends.
		/// </summary>
		public bool isPlaying;
		public void Play() { isPlaying = true; StandIn.Print("sound", (loop ? "BGM " : "") + (clip == null ? "" : clip.name) + " volume " + volume); }
		public void PlayOneShot(AudioClip c, float volumeScale) { StandIn.Print("sound", "SE " + c.name + " volume " + volume * volumeScale); }
		public void Stop() { isPlaying = false; }
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60;
		public static Camera main {
			get {
				// Unity returns null when no camera is tagged MainCamera; here an unregistered tag
				// yields a placeholder object, and GetComponent then adds a blank Camera to it.
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}
		private float Focal { get { return Screen.height / 2f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float z = l.z == 0 ? 1e-6f : l.z;
			return new Vector3(Screen.width / 2f + l.x * Focal / z, Screen.height / 2f + l.y * Focal / z, l.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s) {
			Vector3 l = new Vector3((s.x - Screen.width / 2f) * s.z / Focal, (s.y - Screen.height / 2f) * s.z / Focal, s.z);
			return transform.position + transform.rotation * l;
		}
		public Ray ScreenPointToRay(Vector3 s) {
			return new Ray(transform.position, ScreenToWorldPoint(new Vector3(s.x, s.y, 1)) - transform.position);
		}
	}

	public static class Physics {
		/// <summary>The nearest collider box the ray enters within that distance.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance) {
			hit = new RaycastHit();
			float best = distance;
			foreach (Collider c in Collider.All()) {
				// A ray that starts inside a box hits it at distance 0, unlike Unity, whose
				// raycasts skip colliders that contain the origin.
				float d = c.Enter(origin, direction);
				if (d < 0 || d > best) continue;
				best = d;
				hit = new RaycastHit { collider = c, point = origin + direction.normalized * d };
			}
			return hit.collider != null;
		}
		/// <summary>
		/// This always returns an empty array, unlike Unity, which returns every collider the ray
		/// hits.
		/// </summary>
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance) { return new RaycastHit[0]; }
	}

	public class Texture : Object {
		public int width, height;
	}

	public enum TextureFormat { ARGB32 }

	public class Texture2D : Texture {
		internal byte[] bytes = new byte[0];
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) {}
		public bool LoadImage(byte[] data) {
			bytes = data;
			// A PNG's size sits in its header; other images keep the size they were made with.
			if (data.Length > 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G') {
				width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
				height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			}
			return true;
		}
		public byte[] EncodeToPNG() { return bytes; }
		public byte[] EncodeToJPG() { return bytes; }
	}

	public class Sprite : Object {
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { name = texture == null ? "" : texture.name }; }
	}

	public sealed class WWWForm {
		private readonly StringBuilder body = new StringBuilder();
		public void AddField(string fieldName, string value) {
			if (body.Length > 0) body.Append('&');
			body.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value));
		}
		public Hashtable headers { get { return new Hashtable { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
		public byte[] data { get { return Encoding.UTF8.GetBytes(body.ToString()); } }
	}

	/// <summary>Real HTTP through HttpWebRequest (so the http_proxy setting applies), done at once so runs repeat exactly.</summary>
	public sealed class WWW {
		private byte[] body = new byte[0];
		public string error;

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) {}
		public WWW(string url, byte[] postData, Hashtable headers) {
			try {
				HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
				req.Method = "POST";
				req.Timeout = 10000;
				foreach (DictionaryEntry h in headers) {
					if ((string)h.Key == "Content-Type") req.ContentType = (string)h.Value;
					else req.Headers[(string)h.Key] = (string)h.Value;
				}
				using (Stream s = req.GetRequestStream()) s.Write(postData, 0, postData.Length);
				using (WebResponse res = req.GetResponse())
				using (MemoryStream m = new MemoryStream()) {
					res.GetResponseStream().CopyTo(m);
					body = m.ToArray();
				}
			} catch (WebException e) {
				error = e.Message;
			}
		}
		public string text { get { return Encoding.UTF8.GetString(body); } }
		public Texture2D texture {
			get {
				Texture2D t = new Texture2D(2, 2);
				t.LoadImage(body);
				return t;
			}
		}
	}
}
