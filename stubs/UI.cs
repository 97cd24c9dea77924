// Stand-in for Unity: UI values, TextMeshPro text, pointer events and the Input System's callbacks, as the host sets them.
using System;
using System.Linq;

namespace UnityEngine
{
    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color color, float time) { this.color = color; this.time = time; }
    }

    [Serializable]
    public class Gradient
    {
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };

        public Color Evaluate(float time)
        {
            var keys = colorKeys.OrderBy(k => k.time).ToArray();
            if (time <= keys[0].time) return keys[0].color;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                    return Color.Lerp(keys[i - 1].color, keys[i].color, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
            return keys[^1].color;
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>The screen point relative to the rectangle's centre (an overlay canvas: one screen pixel is one unit).</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Slider : Behaviour
    {
        public float minValue;
        public float maxValue = 1f;
        float current;
        public float value { get => current; set => current = Mathf.Clamp(value, minValue, maxValue); }
    }
}

namespace TMPro
{
    using UnityEngine;

    public class TMP_Text : Behaviour
    {
        public string text = "";
        public void SetText(string sourceText) => text = sourceText;
        public void ForceMeshUpdate() { }

        /// <summary>Width of the longest line and height of all lines, at a fixed glyph size.</summary>
        public Vector2 GetRenderedValues()
        {
            var lines = (text ?? "").Split('\n');
            return new Vector2(lines.Max(l => l.Length) * 10f, lines.Length * 20f);
        }
    }

    public class TextMeshProUGUI : TMP_Text { }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour { }

    public class PointerEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
}

namespace UnityEngine.InputSystem
{
    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }

    public class InputAction
    {
        /// <summary>What an action's callback receives: its phase and value, made by the host from a key or stick.</summary>
        public struct CallbackContext
        {
            readonly float value;
            public InputActionPhase phase { get; }
            public CallbackContext(InputActionPhase phase, float value) { this.phase = phase; this.value = value; }
            public bool started => phase == InputActionPhase.Started;
            public bool canceled => phase == InputActionPhase.Canceled;
            public T ReadValue<T>() where T : struct => (T)(object)value;
        }
    }

    public class Vector2Control
    {
        Vector2 value;
        public Vector2 ReadValue() => value;
        /// <summary>Moves the control (the host's pointer).</summary>
        public void Set(Vector2 newValue) => value = newValue;
    }

    public class Pointer
    {
        public static Pointer current { get; } = new Pointer();
        public Vector2Control position { get; } = new Vector2Control();
    }
}
