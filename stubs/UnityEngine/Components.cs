// Stands in for Unity (UnityEngine, UnityEngine.UI, UnityEngine.EventSystems): sound, physics and UI components,
// plain holders of the values the scripts read and write
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public bool loop;
        public float length = 1f; // Length of the clip (s)
        float startTime = -1f;

        public bool isPlaying => startTime >= 0 && (loop || Time.time - startTime < length);
        public void Play() { startTime = Time.time; }
        public void Stop() { startTime = -1f; }
    }

    public class Canvas : Behaviour
    {
        public float scaleFactor = 1f;
    }

    // Physics is the engine's: nothing calls the trigger messages but what stands in for it
    public class Collider : Component { }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic { }

    public class Button : MonoBehaviour { }

    public class InputField : MonoBehaviour
    {
        public string text = "";
        public bool isFocused; // Set by the host while the user types in the field
    }

    public class Dropdown : MonoBehaviour
    {
        public int value;
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }
}

namespace UnityEngine.EventSystems
{
    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public Vector2 delta;
    }
}
