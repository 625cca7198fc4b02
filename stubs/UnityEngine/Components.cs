// Stand-in for Unity's engine (UnityEngine): the built-in components and assets — Camera, Physics,
// renderers, meshes, line renderer, particles, Animator, audio, colliders, Gizmos. They keep what they
// are given and draw or sound nothing.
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
                foreach (Camera c in Engine.LiveComponents(typeof(Camera))) if (c.enabled) return c;
                return null;
            }
        }

        public float aspect => (float)Screen.width / Screen.height;

        internal static Vector3 ScreenToWorld(Vector3 s) => new Vector3(s.x - Screen.width / 2f, s.y - Screen.height / 2f, s.z);
        public Vector3 ScreenToWorldPoint(Vector3 position) => ScreenToWorld(position);
        public Vector3 WorldToScreenPoint(Vector3 position) => new Vector3(position.x + Screen.width / 2f, position.y + Screen.height / 2f, position.z);
        public Ray ScreenPointToRay(Vector3 position) => new Ray(ScreenToWorld(new Vector3(position.x, position.y, transform.position.z)), Vector3.forward);
    }

    public static class Physics
    {
        /// <summary>The nearest enabled live BoxCollider whose world bounds the ray enters within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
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
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * near, distance = near, collider = c };
                }
            }
            return best != float.MaxValue;
        }
    }

    public class Sprite : Object { }
    public class Material : Object { }
    public class AudioClip : Object
    {
        /// <summary>Seconds (stand-in: settable; 0 means the clip plays until stopped).</summary>
        public float length { get; set; }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public class Mesh : Object
    {
        internal CombineInstance[] combined = new CombineInstance[0];
        internal int subMeshCount = 1;

        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            combined = (CombineInstance[])combine.Clone();
            subMeshCount = mergeSubMeshes ? 1 : combine.Length;
        }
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
        /// <summary>World bounds; a plain renderer is a point at its position.</summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        internal Vector3[] positions = new Vector3[0];
        internal float startWidth = 1, endWidth = 1;
        public bool useWorldSpace { get; set; } = true;

        public void SetVertexCount(int count) => System.Array.Resize(ref positions, count);
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetPosition(int index, Vector3 position) => positions[index] = position;

        public override Bounds bounds
        {
            get
            {
                if (positions.Length == 0) return base.bounds;
                Vector3 min = Point(0), max = min;
                for (int i = 1; i < positions.Length; i++) { min = Vector3.Min(min, Point(i)); max = Vector3.Max(max, Point(i)); }
                return Bounds.FromMinMax(min, max);
            }
        }
        Vector3 Point(int i) => useWorldSpace ? positions[i] : transform.TransformPoint(positions[i]);
    }

    public class ParticleSystem : Component
    {
        internal bool playing;
        public bool isPlaying => playing;
        public void Play() => playing = true;
        public void Stop() => playing = false;
    }

    public class Animator : Behaviour
    {
        internal Dictionary<string, int> ints = new Dictionary<string, int>();
        public void SetInteger(string name, int value) => ints[name] = value;
        public int GetInteger(string name) => ints.TryGetValue(name, out var v) ? v : 0;
    }

    /// <summary>Plays nothing; knows what it plays and remembers the clip it played last.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool loop;
        public float volume = 1f;
        /// <summary>Stand-in only: the clip of the last Play or PlayOneShot.</summary>
        public AudioClip lastPlayed;
        internal bool playing;
        internal double playStart;

        public void Play()
        {
            playing = (object)clip != null;
            playStart = Time.realTime;
            if (playing) lastPlayed = clip;
        }
        public void Stop() => playing = false;
        public void PlayOneShot(AudioClip oneShot) { if ((object)oneShot != null) lastPlayed = oneShot; }
        /// <summary>After Play until Stop; a clip that does not loop and has a length ends after it (unscaled time).</summary>
        public bool isPlaying => playing && clip != null && (loop || clip.length <= 0 || Time.realTime - playStart < clip.length);
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        /// <summary>The world axis-aligned box around the transformed local box.</summary>
        public override Bounds bounds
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
