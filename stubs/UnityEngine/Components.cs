// Stand-in for the Unity engine: cameras, renderers, colliders, bodies, lights, canvases, animation, audio and particles.
// They hold their values and keep time (a clip plays for its length); nothing is drawn, heard or simulated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum TransparencySortMode { Default, Perspective, Orthographic }
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public RenderTexture targetTexture { get; set; }
        public TransparencySortMode transparencySortMode { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public Rect pixelRect => new Rect(rect.x * ScreenWidth, rect.y * ScreenHeight, rect.width * ScreenWidth, rect.height * ScreenHeight);
        public int pixelWidth => (int)pixelRect.width;
        public int pixelHeight => (int)pixelRect.height;
        public float aspect => pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight;
        int ScreenWidth => targetTexture != null ? targetTexture.width : Screen.width;
        int ScreenHeight => targetTexture != null ? targetTexture.height : Screen.height;

        Matrix4x4? m_WorldToCamera;
        /// <summary>
        /// Defaults to the transform's world-to-local matrix, so the camera looks down +z and the
        /// conversions below treat positive z as in front. Unity's default matrix flips z so the
        /// camera looks down -z, which means a matrix taken from Unity and set here reverses depth.
        /// </summary>
        public Matrix4x4 worldToCameraMatrix { get => m_WorldToCamera ?? transform.worldToLocalMatrix; set => m_WorldToCamera = value; }
        public void ResetWorldToCameraMatrix() => m_WorldToCamera = null;
        /// <summary>
        /// Draws nothing; in Unity this renders the camera's view at once.
        /// </summary>
        public void Render() { }

        // Half extents of the view at camera-space depth z.
        Vector2 HalfSize(float z)
        {
            float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
            return new Vector2(h * aspect, h);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var p = worldToCameraMatrix.MultiplyPoint3x4(position);
            var half = HalfSize(p.z);
            if (half.x == 0f || half.y == 0f) return new Vector3(0.5f, 0.5f, p.z);
            return new Vector3(p.x / half.x * 0.5f + 0.5f, p.y / half.y * 0.5f + 0.5f, p.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var half = HalfSize(position.z);
            var local = new Vector3((position.x - 0.5f) * 2f * half.x, (position.y - 0.5f) * 2f * half.y, position.z);
            return worldToCameraMatrix.inverse.MultiplyPoint3x4(local);
        }
        public Vector3 ViewportToScreenPoint(Vector3 p) { var r = pixelRect; return new Vector3(r.x + p.x * r.width, r.y + p.y * r.height, p.z); }
        public Vector3 ScreenToViewportPoint(Vector3 p)
        {
            var r = pixelRect;
            return new Vector3(r.width == 0f ? 0f : (p.x - r.x) / r.width, r.height == 0f ? 0f : (p.y - r.y) / r.height, p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));
        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));
        public Ray ViewportPointToRay(Vector3 position)
        {
            var near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            var far = ViewportToWorldPoint(new Vector3(position.x, position.y, farClipPlane));
            return new Ray(near, far - near);
        }
        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));
    }

    public class Renderer : Component
    {
        Material m_Material; Material[] m_Materials;
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get => m_Material; set => m_Material = value; }
        public Material material
        {
            get { if (m_Material != null && !m_Material.name.EndsWith(" (Instance)")) { m_Material = new Material(m_Material); m_Material.name += " (Instance)"; } return m_Material; }
            set => m_Material = value;
        }
        public Material[] sharedMaterials { get => m_Materials ?? (m_Material == null ? new Material[0] : new[] { m_Material }); set => m_Materials = value; }
        /// <summary>
        /// Returns the shared materials themselves. Unity's materials getter gives instanced
        /// copies, so changing one here changes every renderer that shares it.
        /// </summary>
        public Material[] materials { get => sharedMaterials; set => m_Materials = value; }
        /// <summary>
        /// A zero-size box at the object's position; Unity's bounds enclose the rendered mesh in
        /// world space.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public int sortingOrder { get; set; }
        /// <summary>
        /// True whenever the renderer is enabled and its object active; Unity's isVisible is true
        /// only while some camera sees the renderer.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;
    }

    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class MeshFilter : Component
    {
        Mesh m_Mesh;
        public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
        /// <summary>
        /// Hands back the same mesh as sharedMesh, so edits reach every filter sharing it; Unity
        /// duplicates the shared mesh on the first read of mesh.
        /// </summary>
        public Mesh mesh { get => m_Mesh ?? (m_Mesh = new Mesh()); set => m_Mesh = value; }
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
        public Font font { get; set; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        /// <summary>
        /// A zero-size box at the object's position; Unity gives the collider's bounds in world
        /// space.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 center { get; set; }
        public new Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale));
    }

    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    // Holds its values; there is no physics step.
    public class Rigidbody : Component
    {
        public RigidbodyConstraints constraints { get; set; }
        public bool isKinematic { get; set; }
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public void AddRelativeTorque(Vector3 torque, ForceMode mode) { }
        public void MoveRotation(Quaternion rot) => transform.rotation = rot;
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2);

        // Rays hit the boxes of the enabled box colliders of the layers in the mask (each its bounds, unturned); other
        // colliders hold no shape here.
        public static bool Raycast(Ray ray, float maxDistance, int layerMask) => Raycast(ray, out _, maxDistance, layerMask);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            float nearest = maxDistance;
            bool hit = false;
            foreach (var box in Object.FindObjectsOfType<BoxCollider>())
            {
                if (!box.enabled || (layerMask & (1 << box.gameObject.layer)) == 0 || !Enters(ray, box.bounds, out var distance) || distance > nearest) continue;
                nearest = distance;
                hitInfo = new RaycastHit { point = ray.GetPoint(distance), collider = box };
                hit = true;
            }
            return hit;
        }

        // The distance along the ray at which it enters the box (0 from inside), by the box's slabs.
        static bool Enters(Ray ray, Bounds bounds, out float distance)
        {
            float near = 0f, far = float.MaxValue;
            Vector3 min = bounds.min, max = bounds.max, o = ray.origin, d = ray.direction;
            for (int axis = 0; axis < 3; axis++)
            {
                if (Mathf.Approximately(d[axis], 0f))
                {
                    if (o[axis] < min[axis] || o[axis] > max[axis]) { distance = 0f; return false; }
                    continue;
                }
                float t1 = (min[axis] - o[axis]) / d[axis], t2 = (max[axis] - o[axis]) / d[axis];
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            // A ray that starts inside a box hits it at distance 0 here, whereas Unity's raycasts
            // don't detect a collider that holds the ray's origin.
            distance = near;
            return near <= far;
        }
    }

    public class Light : Behaviour
    {
        public int cullingMask { get; set; } = -1;
        public Color color { get; set; } = Color.white;
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
    }

    public class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
        public static float volume { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        float m_StartedAt = float.NegativeInfinity, m_StartTime;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float volume { get; set; } = 1f;
        public float time
        {
            get => isPlaying ? m_StartTime + (Time.time - m_StartedAt) : 0f;
            set { m_StartTime = value; if (isPlaying) m_StartedAt = Time.time; }
        }
        public bool isPlaying => clip != null && m_StartedAt > float.NegativeInfinity && (loop || Time.time - m_StartedAt + m_StartTime < clip.length);
        public void Play() { m_StartedAt = Time.time; }
        public void Stop() { m_StartedAt = float.NegativeInfinity; m_StartTime = 0f; }
        /// <summary>
        /// Resets the play position like Stop; in Unity, Pause keeps the time where it stopped, so
        /// UnPause carries on from there.
        /// </summary>
        public void Pause() { Stop(); }
    }

    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    public sealed class AnimationState
    {
        internal Animation m_Owner;
        internal float m_StartedAt = float.NegativeInfinity;
        internal bool m_TimeSet;   // a time set before Play is kept by Play
        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public bool enabled { get; set; }
        public float speed { get; set; } = 1f;
        public float weight { get; set; }
        public WrapMode wrapMode { get; set; }
        public int layer { get; set; }
        public float length => clip?.length ?? 0f;
        public float time
        {
            get => enabled && m_StartedAt > float.NegativeInfinity ? (Time.time - m_StartedAt) * speed : 0f;
            set { m_StartedAt = Time.time - (speed == 0f ? 0f : value / speed); m_TimeSet = true; }
        }
        public float normalizedTime { get => length > 0f ? time / length : 0f; set => time = value * length; }
        internal bool Playing => enabled && (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever
            || (speed >= 0f ? time < length : time > 0f));

        // The clip's events not yet reached in this play (each goes once a play, a looping clip's too).
        internal Queue<AnimationEvent> m_PendingEvents;

        internal void Started()
        {
            if (clip == null || clip.m_Events.Length == 0 && clip.m_ActiveCurves.Count == 0) return;
            var from = time;
            m_PendingEvents = new Queue<AnimationEvent>(clip.m_Events.Where(e => e.time >= from));
            if (!StandIn.Engine.s_Animating.Contains(this)) StandIn.Engine.s_Animating.Add(this);
        }

        // Once a frame while the clip plays: sets the active state each curve holds at the time reached (the last key
        // reached, before the first key the first; a key's value 0 is off, else on) on the object at its path under
        // the animation's object, then sends the events its time has reached to the animation's object.
        internal void Animate()
        {
            if (!enabled || m_Owner.m_Destroyed || m_PendingEvents.Count == 0 && clip.m_ActiveCurves.Count == 0) { StandIn.Engine.s_Animating.Remove(this); return; }
            if (!m_Owner.isActiveAndEnabled) return;
            var reached = Mathf.Min(time, length);
            if (reached >= 0f)
                foreach (var curve in clip.m_ActiveCurves.Where(c => c.Value.Length > 0))
                    m_Owner.transform.Find(curve.Key)?.gameObject.SetActive(curve.Value.Where(k => k.time <= reached).DefaultIfEmpty(curve.Value[0]).Last().value != 0f);
            while (m_PendingEvents.Count > 0 && m_PendingEvents.Peek().time <= reached && enabled)
                m_Owner.gameObject.SendMessage(m_PendingEvents.Dequeue().functionName, null, SendMessageOptions.RequireReceiver);
            if (!Playing) StandIn.Engine.s_Animating.Remove(this);
        }
    }

    // Legacy animation: clips play for their length, set the active states their curves hold and send their events as they
    // reach them; nothing moves.
    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> m_States = new List<AnimationState>();
        AnimationClip m_Clip;

        public AnimationClip clip { get => m_Clip; set { m_Clip = value; if (value != null && this[value.name] == null) AddClip(value, value.name); } }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public AnimationState this[string name] => m_States.FirstOrDefault(s => s.name == name);
        public bool isPlaying => m_States.Any(s => s.Playing);
        public bool IsPlaying(string name) => this[name]?.Playing ?? false;
        public int GetClipCount() => m_States.Count;
        public AnimationClip GetClip(string name) => this[name]?.clip;
        public void AddClip(AnimationClip clip, string newName)
        {
            RemoveClip(newName);
            m_States.Add(new AnimationState { m_Owner = this, name = newName, clip = clip, wrapMode = clip.wrapMode == WrapMode.Default ? wrapMode : clip.wrapMode });
        }
        public void RemoveClip(string clipName) => m_States.RemoveAll(s => s.name == clipName);

        public bool Play() => m_Clip != null && Play(m_Clip.name, PlayMode.StopSameLayer);
        public bool Play(PlayMode mode) => m_Clip != null && Play(m_Clip.name, mode);
        public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
        public bool Play(string animation, PlayMode mode)
        {
            var state = this[animation];
            if (state == null) { Debug.LogWarning($"The animation state {animation} could not be played because it couldn't be found!"); return false; }
            foreach (var s in m_States) if (s != state && (mode == PlayMode.StopAll || s.layer == state.layer)) s.enabled = false;
            if (!state.m_TimeSet) state.time = 0f;
            state.enabled = true; state.weight = 1f; state.m_TimeSet = false;
            state.Started();
            return true;
        }
        public AnimationState PlayQueued(string animation) => PlayQueued(animation, QueueMode.CompleteOthers);
        public AnimationState PlayQueued(string animation, QueueMode queue)
        {
            var state = this[animation];
            if (state == null) return null;
            float wait = queue == QueueMode.PlayNow ? 0f : m_States.Where(s => s.Playing).Select(s => s.length - s.time).DefaultIfEmpty(0f).Max();
            // Reuses the named state, so queuing a clip that is already playing moves its start
            // later and drops its current play. Unity's PlayQueued plays a new copy of the state
            // and leaves the running one untouched.
            state.enabled = true; state.weight = 1f; state.m_StartedAt = Time.time + wait; state.m_TimeSet = false;
            state.Started();
            return state;
        }
        public void Stop() { foreach (var s in m_States) { s.enabled = false; s.m_StartedAt = float.NegativeInfinity; s.m_TimeSet = false; } }
        public void Stop(string name) { var s = this[name]; if (s != null) { s.enabled = false; s.m_StartedAt = float.NegativeInfinity; s.m_TimeSet = false; } }
        /// <summary>
        /// Does nothing; Unity's Sample applies the current state of each enabled clip to the
        /// object at once.
        /// </summary>
        public void Sample() { }
        public IEnumerator GetEnumerator() => m_States.ToArray().GetEnumerator();
    }

    public class ParticleSystem : Component
    {
        float m_StartedAt = float.NegativeInfinity;
        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public float emissionRate { get; set; } = 10f;
        public Color startColor { get; set; } = Color.white;
        public bool isPlaying => m_StartedAt > float.NegativeInfinity && (loop || Time.time - m_StartedAt < duration);
        /// <summary>
        /// Unity's Play and Stop without an argument act on child systems too, since withChildren
        /// defaults to true; here they act on this system alone.
        /// </summary>
        public void Play() { m_StartedAt = Time.time; }
        public void Play(bool withChildren) { Play(); if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.Play(); }
        public void Stop() { m_StartedAt = float.NegativeInfinity; }
        public void Stop(bool withChildren) { Stop(); if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.Stop(); }
        public void Clear() { }
        public void Clear(bool withChildren) { }
    }
}
