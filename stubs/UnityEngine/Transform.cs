// Stand-in for Unity's Transform and RectTransform: a hierarchy with local position, rotation and
// scale; FindChild makes a blank placeholder child for a name the scene does not hold.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public class Transform : Component, IEnumerable {
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return parentT; } }
		public Transform root { get { return parentT == null ? this : parentT.root; } }
		public int childCount { get { return children.Count; } }
		internal IEnumerable<Transform> Children() { return children.Where(t => !t.IsGone); }
		public IEnumerator GetEnumerator() { return Children().ToList().GetEnumerator(); }
		public Transform GetChild(int index) { return children[index]; }
		/// <summary>
		/// A root always gives 0 in this stub, where Unity gives its place among the scene's root
		/// objects.
		/// </summary>
		public int GetSiblingIndex() { return parentT == null ? 0 : parentT.children.IndexOf(this); }

		internal string Path { get { return parentT == null ? name : parentT.Path + "/" + name; } }

		public void SetParent(Transform p, bool worldPositionStays) {
			Vector3 world = position;
			if (parentT != null) parentT.children.Remove(this);
			parentT = p;
			if (p != null) p.children.Add(this);
			if (p != null) StandIn.Reuse(Path);
			// Only the world position is carried over; Unity's SetParent with worldPositionStays
			// also keeps the world rotation and scale as far as it can.
			if (worldPositionStays) position = world;
		}

		internal void CopyFrom(Transform t) {
			localPosition = t.localPosition;
			localRotation = t.localRotation;
			localScale = t.localScale;
			if (this is RectTransform) ((RectTransform)this).anchoredPosition = ((RectTransform)t).anchoredPosition;
		}

		public Quaternion rotation {
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		public Vector3 position {
			get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
			set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}
		public Vector3 eulerAngles { set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 s = lossyScale, l = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x == 0 ? 0 : l.x / s.x, s.y == 0 ? 0 : l.y / s.y, s.z == 0 ? 0 : l.z / s.z);
		}
		public Matrix4x4 worldToLocalMatrix { get { return new Matrix4x4(this); } }

		public void Translate(Vector3 v) { localPosition += rotation * v; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(new Vector3(x, y, z)); }
		public void LookAt(Vector3 target) { rotation = Quaternion.LookRotation(target - position); }

		public Transform FindChild(string path) {
			Transform t = this;
			foreach (string part in path.Split('/')) {
				Transform next = t.Children().FirstOrDefault(c => c.name == part);
				if (next == null) {
					string full = t.Path + "/" + part;
					// Only a path destroyed earlier or a name in knownNames gives null here, as
					// Unity does for any child it cannot find; any other missing name gets a
					// placeholder and the walk goes on through it.
					if (StandIn.destroyedPaths.Contains(full) || StandIn.knownNames.Contains(part)) return null;
					next = StandIn.Placeholder(part, t).transform;
				}
				t = next;
			}
			return t;
		}
	}

	public class RectTransform : Transform {
		public Vector2 anchoredPosition { get { return new Vector2(localPosition.x, localPosition.y); } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
		public Vector2 sizeDelta = new Vector2(100, 100);
		/// <summary>
		/// The rect is always centred on the transform and sized by sizeDelta alone, whereas Unity
		/// works it out from the pivot and the anchors as well.
		/// </summary>
		public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
	}

	public struct Matrix4x4 {
		private readonly Vector3 origin;
		private readonly Quaternion inverse;
		private readonly Vector3 scale;
		internal Matrix4x4(Transform t) { origin = t.position; inverse = Quaternion.Inverse(t.rotation); scale = t.lossyScale; }
		public Vector3 MultiplyPoint(Vector3 p) {
			Vector3 l = inverse * (p - origin);
			return new Vector3(scale.x == 0 ? 0 : l.x / scale.x, scale.y == 0 ? 0 : l.y / scale.y, scale.z == 0 ? 0 : l.z / scale.z);
		}
	}
}
