// Stand-in for the renderer's, the sound device's and the physics' side of UnityEngine: state
// only, nothing is drawn or heard. Colliders are boxes in world space (see Engine.Triggers).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center, extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
        internal static Bounds Around(IEnumerable<Vector3> points)
        {
            bool first = true;
            Vector3 min = Vector3.zero, max = Vector3.zero;
            foreach (var p in points)
            {
                if (first) { min = max = p; first = false; continue; }
                min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }
        internal IEnumerable<Vector3> Corners()
        {
            for (int i = 0; i < 8; i++)
                yield return center + Vector3.Scale(extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
        }
    }

    public class Mesh : Object
    {
        Vector3[] _vertices = new Vector3[0];
        public Vector3[] vertices { get { return _vertices; } set { _vertices = value; bounds = Bounds.Around(value); } }
        public int[] triangles = new int[0];
        public Vector3[] normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public Bounds bounds { get; private set; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class MeshRenderer : Component
    {
        public Material material;
        // The world box of the mesh beside it.
        public Bounds bounds
        {
            get
            {
                var filter = GetComponent<MeshFilter>();
                var local = filter == null || filter.sharedMesh == null ? new Bounds() : filter.sharedMesh.bounds;
                var corners = new List<Vector3>();
                foreach (var c in local.Corners()) corners.Add(transform.TransformPoint(c));
                return Bounds.Around(corners);
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        internal virtual Bounds WorldBound() { return new Bounds(transform.position, Vector3.zero); }
        internal virtual List<Bounds> WorldBoxes() { return new List<Bounds> { WorldBound() }; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Bounds WorldBound()
        {
            var corners = new List<Vector3>();
            foreach (var c in new Bounds(center, size).Corners()) corners.Add(transform.TransformPoint(c));
            return Bounds.Around(corners);
        }
    }

    // Each triangle is tested as its own box.
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        internal override Bounds WorldBound()
        {
            if (sharedMesh == null) return base.WorldBound();
            var corners = new List<Vector3>();
            foreach (var c in sharedMesh.bounds.Corners()) corners.Add(transform.TransformPoint(c));
            return Bounds.Around(corners);
        }
        internal override List<Bounds> WorldBoxes()
        {
            var boxes = new List<Bounds>();
            if (sharedMesh == null) return boxes;
            Vector3 p = transform.position, s = transform.lossyScale;
            Quaternion r = transform.rotation;
            var v = Array.ConvertAll(sharedMesh.vertices, x => p + r * Vector3.Scale(s, x));
            var t = sharedMesh.triangles;
            for (int i = 0; i + 2 < t.Length; i += 3)
                boxes.Add(Bounds.Around(new[] { v[t[i]], v[t[i + 1]], v[t[i + 2]] }));
            return boxes;
        }
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor;
        public float fieldOfView = 60;
        public float aspect = 16f / 9f;
        // The first active camera.
        public static Camera main { get { foreach (var c in Engine.LiveComponents()) if (c is Camera cam && cam.enabled) return cam; return null; } }
        public Ray ViewportPointToRay(Vector3 p)
        {
            float h = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            var dir = new Vector3((2 * p.x - 1) * h * aspect, (2 * p.y - 1) * h, 1);
            return new Ray(transform.position, transform.rotation * dir);
        }
    }

    public class Animator : Behaviour
    {
        public string lastTrigger;
        public void SetTrigger(string name) { lastTrigger = name; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out var v) ? v : 0; }
        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { return colors.TryGetValue(name, out var c) ? c : new Color(0, 0, 0, 0); }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
    }

    public static class Shader
    {
        static readonly Dictionary<string, float> globals = new Dictionary<string, float>();
        public static void SetGlobalFloat(string name, float value) { globals[name] = value; }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        float duration = 1, rate = 10;
        public struct MinMaxCurve { public float constant; }
        public struct MainModule
        {
            internal ParticleSystem system;
            public float duration { get { return system.duration; } set { system.duration = value; } }
        }
        // Writes through to its particle system, as in Unity.
        public struct EmissionModule
        {
            internal ParticleSystem system;
            public MinMaxCurve rateOverTime
            {
                get { return new MinMaxCurve { constant = system.rate }; }
                set { system.rate = value.constant; }
            }
        }
        public MainModule main { get { return new MainModule { system = this }; } }
        public EmissionModule emission { get { return new EmissionModule { system = this }; } }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        float startedAt;
        public float volume = 1, pitch = 1, spatialBlend, maxDistance = 500;
        public AudioClip clip;
        public bool loop;
        public void Play() { playing = true; startedAt = Time.time; }
        public void Stop() { playing = false; }
        /// <summary>
        /// Does nothing in this stub and leaves isPlaying unchanged, unlike Unity, which plays the
        /// clip once.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
        public bool isPlaying { get { return playing && clip != null && (loop || Time.time < startedAt + clip.length); } }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        /// <summary>
        /// The rect and pivot are ignored here, unlike Unity, which uses them to cut and place the
        /// sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
    }

    public class RenderTexture : Object { }

    public static class Graphics
    {
        /// <summary>
        /// An empty body here, unlike Unity, which draws the source into dest through the material.
        /// </summary>
        public static void Blit(RenderTexture source, RenderTexture dest, Material mat) { }
    }

    public class RectTransform : Component
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
        public Vector3 localScale { get { return transform.localScale; } set { transform.localScale = value; } }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
        // A UI graphic brings its RectTransform along.
        internal override void Attached() { if (GetComponent<RectTransform>() == null) gameObject.AddComponent<RectTransform>(); }
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert { }
}
