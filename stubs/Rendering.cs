// Stand-in for Unity: the visible parts keep their values for the host to read; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// SetTrigger only stores true, and in this stub nothing clears it except ResetTrigger, whereas
    /// in Unity a transition that fires on the trigger consumes it and sets it back to false.
    /// </summary>
    public class Animator : Behaviour
    {
        [System.NonSerialized] Dictionary<string, bool> parameters;
        Dictionary<string, bool> Parameters => parameters ??= new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => Parameters[name] = value;
        public bool GetBool(string name) => Parameters.TryGetValue(name, out var value) && value;
        public void SetTrigger(string name) => Parameters[name] = true;
        public void ResetTrigger(string name) => Parameters[name] = false;
    }

    public class Renderer : Behaviour
    {
        [System.NonSerialized] Material ownMaterial;
        public Material material => ownMaterial ??= new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Vector2 size;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class Material
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public void SetFloat(string name, float value) => values[name] = value;
        public void SetVector(string name, Vector4 value) => values[name] = value;
        public float GetFloat(string name) => values.TryGetValue(name, out var v) ? (float)v : 0;
        public Vector4 GetVector(string name) => values.TryGetValue(name, out var v) ? (Vector4)v : default;
    }

    public struct Vector4
    {
        public float x, y, z, w;
        public static implicit operator Vector4(Vector2 v) => new Vector4 { x = v.x, y = v.y };
        public static implicit operator Vector2(Vector4 v) => new Vector2(v.x, v.y);
    }

    /// <summary>A blank placeholder texture: only its size.</summary>
    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    /// <summary>A blank placeholder sprite: a texture and its pixels per unit.</summary>
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public float pixelsPerUnit { get; private set; }
        /// <summary>
        /// The rect and pivot arguments are ignored here, so the sprite keeps only its texture and
        /// pixels per unit and is always named "placeholder", while Unity cuts the sprite from that
        /// rect and places it around that pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, pixelsPerUnit = pixelsPerUnit, name = "placeholder" };
    }

    public class Canvas : Behaviour { }
    public class Camera : Behaviour { }

    /// <summary>Editor drawing: nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class Light2D : Behaviour
    {
        public float intensity = 1f;
    }
}
