// Stand-in for Unity's engine (UnityEngine): the built-in components and assets — Camera, Physics,
// renderers, meshes, line renderer, particles, Animator, audio, colliders, Gizmos. They keep what the
// scripts read back (a particle system knows whether it plays) and draw or sound nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Screen 1080 x 1920; one screen pixel is one world unit; screen = world + (width/2, height/2).</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;

        /// <summary>The first live, enabled camera in the scene.</summary>
        public static Camera main
        {
            get
            {
                // Any enabled camera qualifies here, whereas Unity's Camera.main returns only an
                // enabled camera tagged MainCamera.
                foreach (Camera c in Engine.LiveComponents(typeof(Camera))) if (c.enabled) return c;
                return null;
            }
        }

        public float aspect => (float)Screen.width / Screen.height;

        internal static Vector3 ScreenToWorld(Vector3 s) => new Vector3(s.x - Screen.width / 2f, s.y - Screen.height / 2f, s.z);
        internal static Vector3 WorldToScreen(Vector3 w) => new Vector3(w.x + Screen.width / 2f, w.y + Screen.height / 2f, w.z);
        /// <summary>
        /// The camera's position, rotation and field of view play no part here, unlike Unity, which
        /// projects the point through the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => ScreenToWorld(position);
        public Vector3 WorldToScreenPoint(Vector3 position) => WorldToScreen(position);
        public Ray ScreenPointToRay(Vector3 position) => new Ray(ScreenToWorld(new Vector3(position.x, position.y, transform.position.z)), Vector3.forward);
    }

    public static class Physics
    {
        /// <summary>The nearest enabled live BoxCollider whose world bounds the ray enters within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            // Only BoxColliders are tested, and the hit carries just its point, whereas Unity
            // checks every collider type and also fills in distance, normal and collider. A box
            // the ray starts inside is hit at distance 0 here, a hit Unity does not report.
            hitInfo = new RaycastHit();
            float best = float.MaxValue;
            foreach (BoxCollider c in Engine.LiveComponents(typeof(BoxCollider)))
            {
                if (!c.enabled) continue;
                Bounds b = c.bounds;
                float near = 0, far = maxDistance;
                bool hit = true;
                for (int i = 0; i < 3 && hit; i++)
                {
                    float o = i == 0 ? ray.origin.x : i == 1 ? ray.origin.y : ray.origin.z;
                    float d = i == 0 ? ray.direction.x : i == 1 ? ray.direction.y : ray.direction.z;
                    float lo = i == 0 ? b.min.x : i == 1 ? b.min.y : b.min.z;
                    float hi = i == 0 ? b.max.x : i == 1 ? b.max.y : b.max.z;
                    if (System.Math.Abs(d) < 1e-8f) { hit = o >= lo && o <= hi; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    near = System.Math.Max(near, System.Math.Min(t1, t2));
                    far = System.Math.Min(far, System.Math.Max(t1, t2));
                    hit = near <= far;
                }
                if (hit && near < best)
                {
                    best = near;
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * near };
                }
            }
            return best != float.MaxValue;
        }
    }

    public class Sprite : Object { }
    public class Material : Object { }
    public class AudioClip : Object { }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    /// <summary>Holds no geometry: nothing reads a mesh back.</summary>
    public class Mesh : Object
    {
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices) { }
    }

    public class MeshFilter : Component
    {
        Mesh meshField;
        public Mesh mesh { get => meshField ?? (meshField = new Mesh { name = name }); set => meshField = value; }
    }

    public class Renderer : Component
    {
        public Material[] sharedMaterials { get; set; } = new Material[0];
        public Material sharedMaterial
        {
            get => sharedMaterials.Length > 0 ? sharedMaterials[0] : null;
            set => sharedMaterials = new[] { value };
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public bool useWorldSpace { get; set; } = true;

        public void SetVertexCount(int count) => System.Array.Resize(ref positions, count);
        /// <summary>
        /// Widths are ignored here, while Unity stores them on the line renderer.
        /// </summary>
        public void SetWidth(float start, float end) { }
        public void SetPosition(int index, Vector3 position) => positions[index] = position;

        /// <summary>World bounds of the points; with none, a point at the object's position.</summary>
        public Bounds bounds
        {
            get
            {
                if (positions.Length == 0) return new Bounds(transform.position, Vector3.zero);
                Vector3 min = Point(0), max = min;
                for (int i = 1; i < positions.Length; i++) { min = Vector3.Min(min, Point(i)); max = Vector3.Max(max, Point(i)); }
                return Bounds.FromMinMax(min, max);
            }
        }
        Vector3 Point(int i) => useWorldSpace ? positions[i] : transform.TransformPoint(positions[i]);
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Animator : Behaviour
    {
        Dictionary<string, int> ints = new Dictionary<string, int>();
        public void SetInteger(string name, int value) => ints[name] = value;
        public int GetInteger(string name) => ints.TryGetValue(name, out var v) ? v : 0;
    }

    /// <summary>Plays nothing; knows whether it plays.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool loop;
        bool playing;

        public void Play() => playing = (object)clip != null;
        public void Stop() => playing = false;
        /// <summary>From Play (with a clip) until Stop: clips have no length here, so they never end by themselves.</summary>
        public bool isPlaying => playing && clip != null;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        /// <summary>The world axis-aligned box around the transformed local box.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 min = default, max = default;
                for (int i = 0; i < 8; i++)
                {
                    var corner = center + Vector3.Scale(size, new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f));
                    var p = transform.TransformPoint(corner);
                    min = i == 0 ? p : Vector3.Min(min, p);
                    max = i == 0 ? p : Vector3.Max(max, p);
                }
                return Bounds.FromMinMax(min, max);
            }
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
