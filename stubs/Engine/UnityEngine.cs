// Stand-in for Unity's engine (UnityEngine, UnityEngine.Audio, UnityEngine.SceneManagement): a plain
// scene of objects, components and transforms, played frame by frame by the host, with coroutines
// and asset bundles. Nothing is drawn and no sound is heard.
using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static readonly List<(Object target, float due)> Doomed = new List<(Object, float)>();
        internal bool destroyed;

        public virtual string name { get; set; }

        /// <summary>
        /// As in Unity, a destroyed object equals null.
        /// </summary>
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (Dead(a) && Dead(b));
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();
        private static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static T[] FindObjectsOfType<T>(bool includeInactive)
        {
            // includeInactive is ignored and every object in the scene list is searched; Unity
            // leaves inactive objects out when the argument is false.
            return GameObject.Scene.ToArray().SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        public static void DontDestroyOnLoad(GameObject target)
        {
            target.kept = true;
        }

        /// <summary>
        /// Copies the object with its components and children into the scene. References among
        /// the copied objects point at their copies, as in Unity.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            var copies = new Dictionary<Object, Object>();
            GameObject copy = original.Copy(copies);
            foreach (Object made in copies.Values) Remap(made, copies);
            copy.transform.parentTransform = null;
            copy.name = original.name + "(Clone)";
            foreach (MonoBehaviour behaviour in copy.GetComponentsInChildren<MonoBehaviour>(true)) behaviour.Added();
            return copy;
        }

        private static void Remap(Object made, Dictionary<Object, Object> copies)
        {
            for (Type type = made.GetType(); type != typeof(Object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(made);
                    if (value is Object single && copies.TryGetValue(single, out Object copy)) field.SetValue(made, copy);
                    if (!(value is Object[] array)) continue;
                    array = (Object[])array.Clone();
                    for (int i = 0; i < array.Length; i++)
                        if (!ReferenceEquals(array[i], null) && copies.TryGetValue(array[i], out copy)) array[i] = copy;
                    field.SetValue(made, array);
                }
            }
        }

        /// <summary>
        /// MemberwiseClone copies every field, including private and non-serialized ones, whereas
        /// Unity's Instantiate copies only serialized fields; List fields stay shared with the
        /// original.
        /// </summary>
        internal Object Clone() => (Object)MemberwiseClone();

        /// <summary>
        /// Destroys at once, or after t seconds of game time.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            // With no delay the object is destroyed at once, unlike Unity, which always defers
            // destruction until after the current frame's update loop.
            if (t > 0f) Doomed.Add((obj, Time.time + t));
            else obj.DestroyNow();
        }

        internal static void DestroyDue()
        {
            foreach (var doomed in Doomed.ToArray())
            {
                if (Time.time < doomed.due) continue;
                Doomed.Remove(doomed);
                doomed.target.DestroyNow();
            }
        }

        internal virtual void DestroyNow()
        {
            destroyed = true;
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> Scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        /// <summary>
        /// RectTransform among the types makes the transform a RectTransform.
        /// </summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Scene.Add(this);
            Add(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (Type type in components.Where(t => t != typeof(RectTransform))) Add(type);
        }

        public Transform transform => (Transform)components[0];

        public T AddComponent<T>() where T : Component => (T)Add(typeof(T));

        private Component Add(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            (component as MonoBehaviour)?.Added();
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        /// <summary>
        /// Its own components first, then its children's, depth first.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();
        }

        internal GameObject Copy(Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(name);
            copies[this] = copy;
            copy.components.Clear();
            foreach (Component component in components)
            {
                copies[component] = component.Clone();
                copy.components.Add((Component)copies[component]);
            }
            copy.transform.children = transform.children.Select(c => c.gameObject.Copy(copies).transform).ToList();
            return copy;
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            base.DestroyNow();
            Scene.Remove(this);
            if (transform.parent != null) transform.parent.children.Remove(transform);
            foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyNow();
            foreach (Component component in components.ToArray()) component.DestroyNow();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);

        internal override void DestroyNow()
        {
            if (destroyed) return;
            base.DestroyNow();
            if (!gameObject.destroyed) gameObject.components.Remove(this);
            if (this is MonoBehaviour behaviour) behaviour.Send("OnDestroy");
        }
    }

    public class MonoBehaviour : Component
    {
        internal static readonly List<MonoBehaviour> Starting = new List<MonoBehaviour>();

        /// <summary>
        /// Awake runs at once, Start before the next frame.
        /// </summary>
        internal void Added()
        {
            Send("Awake");
            Starting.Add(this);
        }

        internal void Send(string message)
        {
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
        }

        /// <summary>
        /// Runs to the first yield at once; the rest follows in later frames while this lives.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            // Returns nothing in this stub, unlike Unity's StartCoroutine, which returns a
            // Coroutine that can be stopped or yielded.
            Time.Resume(this, routine);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        private static readonly List<(MonoBehaviour owner, IEnumerator routine, int frame, float due)> Waiting =
            new List<(MonoBehaviour, IEnumerator, int, float)>();
        private static int frame;

        public static float time { get; private set; }

        /// <summary>
        /// The host's call: plays one frame of the given length. Start runs for what was added
        /// since, then due coroutines resume, then due delayed Destroys happen.
        /// </summary>
        public static void Frame(float seconds)
        {
            time += seconds;
            frame++;
            MonoBehaviour[] starting = MonoBehaviour.Starting.ToArray();
            MonoBehaviour.Starting.Clear();
            // Only Start is sent each frame; this stub never calls Update or LateUpdate, which
            // Unity calls every frame on enabled behaviours.
            foreach (MonoBehaviour behaviour in starting)
                if (behaviour != null) behaviour.Send("Start");
            var due = Waiting.Where(w => w.owner == null || (w.frame < frame && time >= w.due)).ToList();
            Waiting.RemoveAll(due.Contains);
            foreach (var w in due)
                if (w.owner != null) Resume(w.owner, w.routine);
            Object.DestroyDue();
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            // Any yielded value other than WaitForSeconds waits just one frame here, whereas Unity
            // waits for a yielded nested IEnumerator or Coroutine to finish.
            if (routine.MoveNext())
                Waiting.Add((owner, routine, frame, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0f)));
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation;
        public Vector3 localScale = Vector3.one;

        public Transform parent => parentTransform;

        /// <summary>
        /// Keeps the local values, as every caller here asks (worldPositionStays false).
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = parent;
            if (parent != null) parent.children.Add(this);
        }

        /// <summary>
        /// Matches direct children by name only, unlike Unity's Transform.Find, which also accepts
        /// a slash-separated path to deeper descendants.
        /// </summary>
        public Transform Find(string name) => children.FirstOrDefault(c => c.name == name);

        /// <summary>
        /// The parent's position plus the parent's scale times the local position. Rotations are
        /// kept but not applied.
        /// </summary>
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition);
            set => localPosition = parent == null ? value : Vector3.Divide(value - parent.position, parent.lossyScale);
        }

        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);
    }

    public class RectTransform : Transform
    {
        public Vector2 offsetMin, offsetMax;

        /// <summary>
        /// Built from the offsets alone, unlike Unity, where rect also depends on the anchors and
        /// on the parent's rect.
        /// </summary>
        public Rect rect => new Rect(offsetMin.x, offsetMin.y, offsetMax.x - offsetMin.x, offsetMax.y - offsetMin.y);
    }

    public class Material : Object
    {
    }

    /// <summary>
    /// Any renderer that is no mesh renderer. Its bounds are a unit mesh's; a disabled one's are
    /// empty, at the origin.
    /// </summary>
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];

        public Bounds bounds
        {
            get
            {
                if (!enabled) return default;
                Vector3 size = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)));
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Component
    {
        private float startedAt = float.NaN;
        public AudioClip clip;
        /// <summary>
        /// Starts at 1, fully 3D, in this stub, unlike Unity, where a new AudioSource starts at 0,
        /// fully 2D.
        /// </summary>
        public float spatialBlend = 1f;
        public Audio.AudioMixerGroup outputAudioMixerGroup;

        public void Play()
        {
            startedAt = Time.time;
        }

        public bool isPlaying => clip != null && Time.time >= startedAt && Time.time < startedAt + clip.length;
    }

    public class Texture2D : Object
    {
        private static readonly byte[] PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        public int width, height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Takes the size from a PNG's header; pixels are the renderer's part.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            // Only PNG data is accepted here, unlike Unity's LoadImage, which also reads JPG.
            if (data.Length < 24 || !data.Take(8).SequenceEqual(PngSignature)) return false;
            width = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16));
            height = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20));
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public Vector2 pivot;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot };
        }
    }

    /// <summary>
    /// The stand-in's bundle is text, one asset a line: "GameObject name" for a blank model with
    /// one MeshRenderer whose one Material has the model's name, or "AudioClip name seconds" for a
    /// silent clip of that length.
    /// </summary>
    public class AssetBundle : Object
    {
        private readonly List<Object> assets = new List<Object>();

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) return null;
            var bundle = new AssetBundle();
            foreach (string[] words in File.ReadAllLines(path).Where(l => l.Length > 0).Select(l => l.Split(' ')))
            {
                if (words[0] == "AudioClip")
                    bundle.assets.Add(new AudioClip { name = words[1], length = float.Parse(words[2], CultureInfo.InvariantCulture) });
                else
                    bundle.assets.Add(Model(words[1]));
            }
            return bundle;
        }

        private static GameObject Model(string name)
        {
            var model = new GameObject(name);
            GameObject.Scene.Remove(model);
            model.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material { name = name } };
            return model;
        }

        public T LoadAsset<T>(string name) where T : Object => assets.OfType<T>().FirstOrDefault(a => a.name == name);
    }

    public struct Bounds
    {
        private Vector3 min, max;

        public Bounds(Vector3 center, Vector3 size)
        {
            min = center - size * 0.5f;
            max = center + size * 0.5f;
        }

        public Vector3 center => (min + max) * 0.5f;

        public void Encapsulate(Bounds bounds)
        {
            min = new Vector3(Mathf.Min(min.x, bounds.min.x), Mathf.Min(min.y, bounds.min.y), Mathf.Min(min.z, bounds.min.z));
            max = new Vector3(Mathf.Max(max.x, bounds.max.x), Mathf.Max(max.y, bounds.max.y), Mathf.Max(max.z, bounds.max.z));
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        internal static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        internal static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.####}, {1:0.####}, {2:0.####})", x, y, z);
    }

    /// <summary>
    /// Keeps the Euler angles it was made from.
    /// </summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion Euler(Vector3 euler) => new Quaternion { eulerAngles = euler };
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public static class Mathf
    {
        public static float Max(float a, float b) => Math.Max(a, b);
        public static float Min(float a, float b) => Math.Min(a, b);
        public static float Abs(float f) => Math.Abs(f);
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public enum LoadSceneMode
    {
        Single,
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>
        /// Scene files are not written: build creates the level's objects once everything not kept
        /// is gone.
        /// </summary>
        public static void LoadScene(string name, Action build)
        {
            // Swaps the objects at once, inside the call, unlike Unity, where a scene requested
            // with LoadScene loads during the next frame.
            foreach (GameObject root in GameObject.Scene.Where(g => g.transform.parent == null && !g.kept).ToArray()) root.DestroyNow();
            build();
            sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single);
        }
    }
}
