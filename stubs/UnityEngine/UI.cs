// Stand-in for Unity's uGUI (UnityEngine.UI): the widgets keep their values; nothing is drawn.
namespace UnityEngine.EventSystems {
	public class UIBehaviour : MonoBehaviour {}
}

namespace UnityEngine.UI {
	using UnityEngine.EventSystems;

	public class Graphic : UIBehaviour {
		public Color color = Color.white;
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { color.a = alpha; }
	}

	public class Text : Graphic {
		public string text = string.Empty;
		public int fontSize = 14;
	}

	public class Image : Graphic {
		public Sprite sprite;
	}

	public class RawImage : Graphic {
		public Texture texture;
	}

	public class Selectable : UIBehaviour {
		public bool interactable = true;
		public void Select() {}
	}

	public class Button : Selectable {}

	public class InputField : Selectable {
		private string value = string.Empty;
		/// <summary>As in Unity, the field's child Text (its textComponent) shows what is typed.</summary>
		public string text { get { return value; } set { this.value = value ?? string.Empty; transform.FindChild("Text").gameObject.GetComponent<Text>().text = this.value; } }
	}

	public class Mask : UIBehaviour {}
	public class Outline : UIBehaviour {}
}
