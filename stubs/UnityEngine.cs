/*
 * Stand-in for the Unity engine (UnityEngine): not the engine, only the types and members that
 * src/ and the start (example/) call. Objects, components and the player loop run the scripts as
 * the engine would, in simulated game time (a fixed step a frame). There is no renderer and no
 * speaker: the screen reads blank, and what a phone would show or sound is printed. A transform
 * keeps its local values when its parent changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool goneA = a is null || a.destroyed;
            bool goneB = b is null || b.destroyed;
            return goneA || goneB ? goneA && goneB : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => this == other as Object;
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject can be copied here; passing a component meets a null reference.
            // Unity instead clones the component's whole object and returns the copy's matching
            // component.
            GameObject copy = (original as GameObject).Copy();
            copy.name = original.name + "(Clone)";
            return copy as T;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Instantiate(original);
            (copy as GameObject).transform.localPosition = position;
            (copy as GameObject).transform.localRotation = rotation;
            return copy;
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            // Here the object stays until the end of PlayerLoop.Frame, after LateUpdate, OnGUI and
            // end-of-frame coroutines. Unity removes it after the current Update loop, before
            // rendering.
            PlayerLoop.destroys.Add((obj, PlayerLoop.time + t));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((target as GameObject) ?? (target as Component).gameObject).kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        internal bool active = true, kept;
        public Transform transform { get; private set; }

        public GameObject(string name, params Type[] components) : this()
        {
            this.name = name;
            Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            foreach (Type type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            {
                Attach((Component)Activator.CreateInstance(type));
            }
        }

        GameObject()
        {
            all.Add(this);
        }

        Component Attach(Component component)
        {
            component.gameObject = this;
            if (component is Transform t)
            {
                transform = t;
            }
            components.Add(component);
            return component;
        }

        // A copy with its children and components; its scripts get their own Start.
        internal GameObject Copy()
        {
            GameObject copy = new GameObject { name = name, active = active };
            foreach (Component component in components)
            {
                copy.Attach(component.Copy());
            }
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.Copy().transform.parent = copy.transform;
            }
            return copy;
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Only the flag changes. Unity also calls OnEnable or OnDisable on the object's
            // scripts, which this stub does not.
            active = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)Attach((Component)Activator.CreateInstance(typeof(T)));
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        // Itself and its active children, depth first.
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
            {
                return default;
            }
            T own = GetComponent<T>();
            return own is not null ? own : transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c is not null);
        }

        public void SendMessage(string methodName)
        {
            bool received = false;
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToArray())
            {
                received |= PlayerLoop.Call(script, methodName);
            }
            if (!received)
            {
                Debug.Log("SendMessage " + methodName + " has no receiver!");
            }
        }

        public static GameObject Find(string name)
        {
            return all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component Copy()
        {
            // This is a shallow copy: fields that point at other objects still point at the
            // originals. Unity's Instantiate redirects references inside the copied hierarchy to
            // the clones.
            return (Component)MemberwiseClone();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            // If the owner is inactive, Resume drops the coroutine silently. Unity logs an error
            // that the coroutine couldn't be started.
            PlayerLoop.Resume(new PlayerLoop.Routine { owner = this, body = routine });
        }

        public void Invoke(string methodName, float time)
        {
            PlayerLoop.invokes.Add((this, methodName, PlayerLoop.time + time));
        }

        public void CancelInvoke(string methodName)
        {
            PlayerLoop.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }

        internal override Component Copy()
        {
            MonoBehaviour copy = (MonoBehaviour)base.Copy();
            copy.started = false;
            return copy;
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers);
        }

        internal override Component Copy()
        {
            Transform copy = (Transform)base.Copy();
            copy.children = new List<Transform>();
            copy.parentTransform = null;
            return copy;
        }
    }

    public class RectTransform : Transform
    {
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

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        /// <summary>
        /// Values print with up to three decimals and no trailing zeros, whereas Unity prints a
        /// fixed count of decimals, so printed positions differ in form.
        /// </summary>
        public override string ToString() => $"({x:0.###}, {y:0.###}, {z:0.###})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        // Turns about z, then x, then y, as the engine does.
        public static Quaternion Euler(Vector3 euler)
        {
            static Quaternion Turn(float degrees, float ax, float ay, float az)
            {
                float half = degrees * MathF.PI / 360f, s = MathF.Sin(half);
                return new Quaternion(ax * s, ay * s, az * s, MathF.Cos(half));
            }
            return Turn(euler.y, 0, 1, 0) * Turn(euler.x, 1, 0, 0) * Turn(euler.z, 0, 0, 1);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public override string ToString() => $"({x:0.###}, {y:0.###}, {z:0.###}, {w:0.###})";
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public Color(float r, float g, float b) : this(r, g, b, 1f)
        {
        }

        public static Color black => new Color(0, 0, 0);

        public override string ToString() => $"RGBA({r:0.###}, {g:0.###}, {b:0.###}, {a:0.###})";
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

    public static class Random
    {
        static System.Random random = new System.Random();

        public static int Range(int min, int max) => random.Next(min, max);
        /// <summary>
        /// Here max is never returned, since NextDouble stays below 1; Unity's float Range can
        /// return max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    // A phone screen; the host may set another size.
    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
    }

    public enum KeyCode
    {
        None, C, Escape
    }

    public struct Touch
    {
        public Vector2 deltaPosition;
    }

    // The host sets what is pressed and touched for a frame.
    public static class Input
    {
        public static KeyCode keyDown;
        public static Touch[] touches = new Touch[0];
        public static Vector3 mousePosition;

        public static int touchCount => touches.Length;
        /// <summary>
        /// Only one key can be down in a frame, the one the host set; Unity reports every key
        /// pressed in that frame.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => key == keyDown;
        public static Touch GetTouch(int index) => touches[index];
    }

    public static class Application
    {
        // The folder named by the setting PERSISTENT_DATA_PATH, made if missing.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-stand-in");
                }
                path = Path.GetFullPath(path);
                // PlayerPrefs ask for it every frame: the folder is made once, not each time.
                if (path != made)
                {
                    Directory.CreateDirectory(path);
                    made = path;
                }
                return path;
            }
        }

        static string made;

        public static void Quit()
        {
            PlayerLoop.quit = true;
        }

        // The stand-in browser prints the address.
        public static void OpenURL(string url)
        {
            Console.WriteLine("[browser] " + url);
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation operation = new AsyncOperation { scene = name };
            PlayerLoop.loads.Add(operation);
            return operation;
        }
    }

    // Kept in a file in persistentDataPath, so they last from one run to the next.
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static string path;
        static Store store;

        static Store Prefs
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (file != path)
                {
                    path = file;
                    store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) : new Store();
                }
                return store;
            }
        }

        static void Set<T>(Dictionary<string, T> values, string key, T value)
        {
            if (!values.TryGetValue(key, out T old) || !Equals(old, value))
            {
                values[key] = value;
                // The whole store is written to disk on every change of value. Unity keeps changes
                // in memory until PlayerPrefs.Save or until the application quits.
                File.WriteAllText(path, JsonSerializer.Serialize(store));
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Prefs.ints.TryGetValue(key, out int value) ? value : defaultValue;
        public static void SetInt(string key, int value) => Set(Prefs.ints, key, value);
        public static string GetString(string key, string defaultValue = "") => Prefs.strings.TryGetValue(key, out string value) ? value : defaultValue;
        public static void SetString(string key, string value) => Set(Prefs.strings, key, value);
        public static bool HasKey(string key) => Prefs.ints.ContainsKey(key) || Prefs.strings.ContainsKey(key);
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    // The stand-in speaker prints what plays.
    public class AudioSource : Component
    {
        public float volume = 1f;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // isPlaying stays true until Stop, because nothing ever finishes playing; in Unity it
            // turns false when the clip ends.
            isPlaying = true;
            Console.WriteLine("[sound] " + gameObject.name + " volume " + volume);
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class AudioClip : Object
    {
    }

    public class Animator : Component
    {
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public enum TextureFormat
    {
        ARGB32
    }

    public class Texture2D : Texture
    {
        internal byte[] pixels;

        /// <summary>
        /// format and mipChain are ignored: pixels always take four bytes each, in RGBA order.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 4];
        }

        // No renderer: the screen is blank, opaque black, and can be read only once the frame is drawn.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            if (!PlayerLoop.drawn)
            {
                Console.WriteLine("[error] ReadPixels outside the drawn frame reads no screen");
                return;
            }
            for (int i = 3; i < pixels.Length; i += 4)
            {
                pixels[i] = 255;
            }
        }

        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            MemoryStream png = new MemoryStream();
            new ImageWriter().WritePng(pixels, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, png);
            return png.ToArray();
        }
    }

    public class RenderTexture : Texture
    {
    }

    public class WWW : IDisposable
    {
        readonly string url;
        /// <summary>
        /// Everything after the first "://" is taken as a local file path, whatever the scheme.
        /// Unity's WWW fetches http and https addresses over the network.
        /// </summary>
        string path => url.Substring(url.IndexOf("://") + 3);

        public WWW(string url)
        {
            this.url = url;
        }

        // A file is read at once.
        public bool isDone => true;
        public string error => File.Exists(path) ? null : "Cannot open " + path;

        public void Dispose()
        {
        }

        // Reads a file:// address and decodes the PNG; null when there is no such file.
        public Texture2D texture
        {
            get
            {
                if (error != null)
                {
                    return null;
                }
                ImageResult image = ImageResult.FromMemory(File.ReadAllBytes(path), StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                return new Texture2D(image.Width, image.Height, TextureFormat.ARGB32, false) { pixels = image.Data };
            }
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    public class AsyncOperation
    {
        internal string scene;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }

    public enum FullScreenMovieControlMode
    {
        CancelOnInput, Minimal
    }

    public enum FullScreenMovieScalingMode
    {
        AspectFit
    }

    // The stand-in movie player prints what it plays.
    public static class Handheld
    {
        public static void PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            Console.WriteLine("[movie] " + path);
        }
    }

    public static class GUI
    {
        public static Color color = new Color(1, 1, 1);
        // The label of the button that the host presses this frame.
        public static string pressed;

        /// <summary>
        /// Nothing is drawn. Every call whose label equals pressed returns true for that frame,
        /// whereas Unity returns true only when the user clicks that button.
        /// </summary>
        public static bool Button(Rect position, string text) => text == pressed;
    }

    // The engine's player loop: the host boots a scene and steps frames.
    public static class PlayerLoop
    {
        public const float deltaTime = 0.02f;
        public static int frameCount { get; private set; }
        public static float time => frameCount * deltaTime;
        public static bool quit;
        internal static bool drawn;

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float at;
            public bool endOfFrame;
            public AsyncOperation operation;
        }

        static List<Routine> routines = new List<Routine>();
        internal static List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static List<(Object obj, float at)> destroys = new List<(Object, float)>();
        internal static List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static string sceneToLoad;
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // Empties the world, kept objects too, and makes the scene.
        public static void Boot(string scene)
        {
            foreach (GameObject g in GameObject.all.ToArray())
            {
                DestroyNow(g);
            }
            routines.Clear();
            invokes.Clear();
            destroys.Clear();
            loads.Clear();
            DG.Tweening.DOTween.tweens.Clear();
            frameCount = 0;
            quit = false;
            sceneToLoad = null;
            Load(scene);
        }

        public static void Frame()
        {
            frameCount++;
            MonoBehaviour[] scripts = GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
            foreach (MonoBehaviour script in scripts.Where(s => !s.started && Live(s)))
            {
                script.started = true;
                // The loop calls only Start, Update, LateUpdate and OnGUI by name. It never calls
                // Awake or OnEnable, which Unity calls when a script is created or enabled, so
                // setup written in those methods does not run by itself.
                Call(script, "Start");
            }
            Each(scripts, "Update");
            foreach (Routine routine in routines.Where(r => !r.endOfFrame && (r.operation?.isDone ?? Due(r.at))).ToArray())
            {
                Resume(routine);
            }
            foreach (var invoke in invokes.Where(i => Due(i.at)).ToArray())
            {
                if (invokes.Remove(invoke) && Live(invoke.owner))
                {
                    Call(invoke.owner, invoke.method);
                }
            }
            DG.Tweening.DOTween.Update(deltaTime);
            Each(scripts, "LateUpdate");
            Each(scripts, "OnGUI");
            drawn = true;
            foreach (Routine routine in routines.Where(r => r.endOfFrame).ToArray())
            {
                Resume(routine);
            }
            drawn = false;
            foreach (var destroy in destroys.Where(d => Due(d.at)).ToArray())
            {
                destroys.Remove(destroy);
                DestroyNow(destroy.obj);
            }
            // A level loads over ten frames, then switches by itself.
            foreach (AsyncOperation operation in loads)
            {
                operation.progress = Math.Min(1f, operation.progress + 0.1f);
                if (operation.progress > 0.999f)
                {
                    operation.isDone = true;
                    sceneToLoad = operation.scene;
                }
            }
            loads.RemoveAll(o => o.isDone);
            if (sceneToLoad != null)
            {
                string scene = sceneToLoad;
                sceneToLoad = null;
                Load(scene);
            }
        }

        static bool Due(float at) => time >= at - 0.0001f;
        static bool Live(MonoBehaviour script) => script.gameObject.activeInHierarchy;

        static void Each(MonoBehaviour[] scripts, string method)
        {
            foreach (MonoBehaviour script in scripts.Where(s => s.started))
            {
                if (Live(script))
                {
                    Call(script, method);
                }
            }
        }

        // Calls a script's method by name, as the engine does; false when it has none.
        internal static bool Call(MonoBehaviour script, string method)
        {
            Type type = script.GetType();
            if (!methods.TryGetValue((type, method), out MethodInfo info))
            {
                methods[(type, method)] = info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            }
            if (info is null)
            {
                return false;
            }
            try
            {
                info.Invoke(script, null);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
            }
            return true;
        }

        // Runs a coroutine to its next yield and notes when it goes on.
        internal static void Resume(Routine routine)
        {
            routines.Remove(routine);
            if (!Live(routine.owner))
            {
                return;
            }
            try
            {
                if (!routine.body.MoveNext())
                {
                    return;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return;
            }
            object wait = routine.body.Current;
            routine.endOfFrame = wait is WaitForEndOfFrame;
            routine.operation = wait as AsyncOperation;
            routine.at = time + (wait is WaitForSeconds seconds ? seconds.seconds : deltaTime);
            routines.Add(routine);
        }

        static void DestroyNow(Object obj)
        {
            if (obj is Component component)
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
                return;
            }
            if (!(obj is GameObject g))
            {
                obj.destroyed = true;
                return;
            }
            foreach (Transform child in g.transform.children.ToArray())
            {
                DestroyNow(child.gameObject);
            }
            g.transform.parent = null;
            g.destroyed = true;
            g.components.ForEach(c => c.destroyed = true);
            GameObject.all.Remove(g);
        }

        // Every object not kept goes, then the host's scene of that name is made.
        static void Load(string scene)
        {
            if (!SceneManagement.SceneManager.scenes.TryGetValue(scene, out Action make))
            {
                Console.WriteLine("Scene '" + scene + "' couldn't be loaded: the host has no scene of that name");
                return;
            }
            foreach (GameObject g in GameObject.all.Where(g => g.transform.parent is null && !g.kept).ToArray())
            {
                DestroyNow(g);
            }
            make();
        }
    }
}
