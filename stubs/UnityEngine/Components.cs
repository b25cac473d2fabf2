// Stand-in for the Unity engine (UnityEngine): camera, physics bodies and colliders, placeholder renderers,
// particles, animation, audio, and the static services (Time, Screen, Input, Application, Debug, GUI).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;

        /// <summary>The active camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                var cam = Engine.FindObjectOfType<Camera>();
                return cam != null && cam.tag == "MainCamera" ? cam : null;
            }
        }

        public float aspect { get { return Screen.width / (float)Screen.height; } }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(((p.x - c.x) / (2f * orthographicSize * aspect) + 0.5f) * Screen.width,
                               ((p.y - c.y) / (2f * orthographicSize) + 0.5f) * Screen.height, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect,
                               c.y + (p.y / Screen.height - 0.5f) * 2f * orthographicSize, c.z + p.z);
        }

        internal bool Sees(Vector3 p)
        {
            var s = WorldToScreenPoint(p);
            return s.x >= 0 && s.x <= Screen.width && s.y >= 0 && s.y <= Screen.height;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];

        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set { sharedMaterials = new Material[] { value }; }
        }

        /// <summary>Active, enabled and inside the main camera's view.</summary>
        public bool isVisible
        {
            get { return enabled && gameObject.activeInHierarchy && Camera.main != null && Camera.main.Sees(transform.position); }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class TrailRenderer : Renderer
    {
        public Color startColor = Color.white, endColor = Color.white;
        public void Clear() { }
    }

    public class ParticleSystemRenderer : Renderer
    {
        public Mesh mesh;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        [NonSerialized] internal bool mFresh = true;
        [NonSerialized] internal Vector3 mLast, mNow;
        [NonSerialized] internal float mRadius;
    }

    public class SphereCollider : Collider { }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float mass = 1f;
        public bool isKinematic;
        public bool useGravity = true;
        public float maxAngularVelocity = 7f;

        public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier, ForceMode mode)
        {
            var here = transform.position;
            float distance = Vector3.Distance(here, position);
            if (radius > 0 && distance > radius) return;
            float power = force * (radius > 0 ? 1f - distance / radius : 1f);
            var direction = (here - (position - Vector3.up * upwardsModifier)).normalized;
            velocity += direction * (mode == ForceMode.Impulse ? power / mass : power * Time.deltaTime / mass);
        }

        public void AddTorque(Vector3 torque)
        {
            angularVelocity += torque * (Time.deltaTime / mass);
        }
    }

    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public bool loop;
        public float startDelay;
        public Color startColor = Color.white;
        public bool emissionEnabled = true;
        [NonSerialized] bool mPlaying;
        [NonSerialized] float mPlayTime;

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        public void Play()
        {
            mPlaying = true;
            mPlayTime = Time.time;
        }

        /// <summary>Stopped again after startDelay + duration, unless looping.</summary>
        public bool isPlaying { get { return mPlaying && (loop || Time.time < mPlayTime + startDelay + duration); } }
        public bool isStopped { get { return !isPlaying; } }

        public struct MainModule
        {
            readonly ParticleSystem mSystem;
            internal MainModule(ParticleSystem system) { mSystem = system; }
            public Color startColor { get { return mSystem.startColor; } set { mSystem.startColor = value; } }
            public float startDelay { get { return mSystem.startDelay; } set { mSystem.startDelay = value; } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem mSystem;
            internal EmissionModule(ParticleSystem system) { mSystem = system; }
            public bool enabled { get { return mSystem.emissionEnabled; } set { mSystem.emissionEnabled = value; } }
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Canvas : Behaviour { }

    public class AnimationClip : Object
    {
        public float length;
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip;
    }

    public class Animator : Behaviour
    {
        public AnimationClip[] clips = new AnimationClip[0];
        [NonSerialized] AnimationClip mCurrent;

        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char ch in name) hash = (hash ^ ch) * 16777619;
                return hash;
            }
        }

        /// <summary>Plays the clip whose name hashes to the given value.</summary>
        public void Play(int stateNameHash)
        {
            foreach (var clip in clips)
                if (StringToHash(clip.name) == stateNameHash) mCurrent = clip;
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            return mCurrent == null ? new AnimatorClipInfo[0] : new AnimatorClipInfo[] { new AnimatorClipInfo { clip = mCurrent } };
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0f; }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public int length { get { return keys.Length; } }

        /// <summary>Hermite between keys with their tangents, clamped at both ends.</summary>
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                Keyframe k0 = keys[i - 1], k1 = keys[i];
                if (time > k1.time) continue;
                float dt = k1.time - k0.time;
                if (dt <= 0f) return k1.value;
                float s = (time - k0.time) / dt, s2 = s * s, s3 = s2 * s;
                return (2 * s3 - 3 * s2 + 1) * k0.value + (s3 - 2 * s2 + s) * dt * k0.outTangent
                     + (-2 * s3 + 3 * s2) * k1.value + (s3 - s2) * dt * k1.inTangent;
            }
            return keys[keys.Length - 1].value;
        }
    }

    public class AudioClip : Object { }

    /// <summary>No sound device: keeps what it was asked to play.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        [NonSerialized] public bool isPlaying;
        [NonSerialized] public List<AudioClip> playedClips = new List<AudioClip>();

        public void Play()
        {
            isPlaying = true;
            playedClips.Add(clip);
        }

        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip oneShot) { playedClips.Add(oneShot); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        [NonSerialized] Dictionary<string, Color> mColors = new Dictionary<string, Color>();

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mColors = new Dictionary<string, Color>(source.mColors);
        }

        public void SetColor(string propertyName, Color value) { mColors[propertyName] = value; }

        public Color GetColor(string propertyName)
        {
            Color c;
            return mColors.TryGetValue(propertyName, out c) ? c : Color.black;
        }
    }

    public class Mesh : Object { }

    public class Sprite : Object { }

    public static class RenderSettings
    {
        public static Material skybox = new Material();
    }

    public static class Time
    {
        public static float time, deltaTime, unscaledDeltaTime;
        public static float timeScale = 1f;
        public static int frameCount;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
        public static float dpi = 400f;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class Input
    {
        internal static bool sMouseDown;
        public static bool GetMouseButtonDown(int button) { return button == 0 && sMouseDown; }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string persistentDataPath = ".";
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        /// <summary>The last text drawn by Label.</summary>
        public static string lastLabel;
        public static void Label(Rect position, string text, GUIStyle style) { lastLabel = text; }
    }
}
