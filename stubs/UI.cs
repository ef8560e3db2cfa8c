// A stand-in for Unity's UI, its event system and TextMeshPro, not the real packages: only the members that the
// game's scripts call. Nothing is drawn; the host calls the pointer handlers as the event system would.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color = Color.white;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }

    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
}

namespace TMPro
{
    public class TextMeshProUGUI : Component
    {
        public string text = "";
        public Color color = Color.white;

        public void SetText(string sourceText) => text = sourceText;
    }
}
