// Stand-in for Unity's UI (UnityEngine.UI), not Unity's code: graphics keep their colour, sprite and text.
namespace UnityEngine.UI {
    public class Graphic : MonoBehaviour {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Image : Graphic {
        public Sprite sprite;
        public bool preserveAspect;
    }

    public class Text : Graphic {
        public string text = "";
    }

    public class Selectable : MonoBehaviour { }

    public class CanvasGroup : Behaviour {
        public float alpha = 1;
    }

    public class CanvasRenderer : Component { }
}
