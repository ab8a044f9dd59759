// Stand-in for the Unity engine: a plain replacement that lets the game's scripts run outside it.
// Only the members that src/ and the example program call: objects, components and their messages,
// PlayerPrefs, WWW, and a renderer and audio device that draw and play nothing.
using System;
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
        public virtual string name { get; set; }

        /// <summary>
        /// Unity names the copy with a "(Clone)" suffix. This stub keeps the original name, so a
        /// search by name also matches copies.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            return original.Clone(null);
        }

        /// <summary>
        /// Unity destroys at the end of the frame and also destroys components and assets. This
        /// stub hides and detaches a GameObject at once and does nothing for any other object.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go == null)
                return; // a texture holds nothing to release here
            go.SetActive(false);
            go.transform.parent = null;
            GameObject.Roots.Remove(go);
        }

        internal Object Copy()
        {
            return (Object)MemberwiseClone();
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> Roots = new List<GameObject>();
        private readonly List<Component> components = new List<Component>();
        private bool active = true;

        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Roots.Add(this);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        // Awake the first time an object becomes active, then OnEnable; OnDisable when it is hidden.
        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy)
                Notify(value);
        }

        /// <summary>
        /// Unity sends OnEnable and OnDisable only to behaviours whose enabled is true, and later
        /// calls Start. This stub reaches every MonoBehaviour and never calls Start, which the
        /// example program sends itself.
        /// </summary>
        private void Notify(bool enabled)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
                behaviour.Activate(enabled);
            foreach (Transform child in transform.children.ToArray())
                if (child.gameObject.active)
                    child.gameObject.Notify(enabled);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null && activeInHierarchy)
                behaviour.Activate(true);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>() where T : Component
        {
            return components.OfType<T>().ToArray();
        }

        // Hierarchy order, this object first.
        public T[] GetComponentsInChildren<T>() where T : Component
        {
            // Unity's parameterless form skips inactive objects. This stub includes inactive
            // children, and so does GetComponentInChildren.
            return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        /// <summary>
        /// By default Unity reports an error when no component has the method. This stub ignores
        /// that case and also tries the Transform.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach (Component component in components.ToArray())
                component.Call(methodName);
        }

        public void SendMessage(string methodName, object value)
        {
            foreach (Component component in components.ToArray())
                component.Call(methodName, value);
        }

        // Active objects only: "/Root/Child/..." from a root, or a plain name anywhere.
        public static GameObject Find(string name)
        {
            if (name.StartsWith("/"))
            {
                string[] path = name.Substring(1).Split('/');
                Transform found = Roots.Where(r => r.name == path[0]).Select(r => r.transform).FirstOrDefault();
                for (int i = 1; i < path.Length && found != null; i++)
                    found = found.Find(path[i]);
                return found != null && found.gameObject.activeInHierarchy ? found.gameObject : null;
            }
            return Roots.Select(r => r.FindShown(name)).FirstOrDefault(g => g != null);
        }

        private GameObject FindShown(string name)
        {
            if (!active)
                return null;
            if (this.name == name)
                return this;
            return transform.children.Select(c => c.gameObject.FindShown(name)).FirstOrDefault(g => g != null);
        }

        internal GameObject Clone(Transform parent)
        {
            GameObject copy = new GameObject(name);
            copy.active = active;
            foreach (Component component in components.Where(c => !(c is Transform)))
            {
                Component part = (Component)component.Copy();
                part.gameObject = copy;
                MonoBehaviour behaviour = part as MonoBehaviour;
                if (behaviour != null)
                    behaviour.awoken = false;
                copy.components.Add(part);
            }
            foreach (Transform child in transform.children)
                child.gameObject.Clone(copy.transform);
            copy.transform.parent = parent;
            if (parent == null && copy.activeInHierarchy)
                copy.Notify(true);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        // Calls the named method, private ones too, when this component has one that takes these arguments.
        internal void Call(string methodName, params object[] args)
        {
            MethodInfo method = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            if (method == null)
                return;
            try
            {
                method.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform _parent;

        public Transform parent
        {
            get { return _parent; }
            set
            {
                if (_parent != null)
                    _parent.children.Remove(this);
                else
                    GameObject.Roots.Remove(gameObject);
                _parent = value;
                if (_parent != null)
                    _parent.children.Add(this);
                else
                    GameObject.Roots.Add(gameObject);
            }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// Unity's Transform.Find also takes a path such as "a/b". This stub only matches the name
        /// of a direct child.
        /// </summary>
        public Transform Find(string name)
        {
            return children.FirstOrDefault(c => c.name == name);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;

        internal void Activate(bool enabled)
        {
            if (enabled && !awoken)
            {
                awoken = true;
                Call("Awake");
            }
            Call(enabled ? "OnEnable" : "OnDisable");
        }

        // Runs the coroutine to its end at once; a nested coroutine runs where it is yielded.
        public void StartCoroutine(IEnumerator routine)
        {
            while (routine.MoveNext())
            {
                IEnumerator inner = routine.Current as IEnumerator;
                if (inner != null)
                    StartCoroutine(inner);
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// Unity adds the required component along with the class. This stub ignores the attribute.
        /// </summary>
        public RequireComponent(Type type)
        {
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public enum SystemLanguage { English, Spanish, Korean, Italian, Portuguese, German, French, Japanese, Unknown }

    public static class Application
    {
        private static string _persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".soundquiz");

        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(_persistentDataPath); return _persistentDataPath; }
            // This property is read-only in Unity but settable in this stub.
            set { _persistentDataPath = value; }
        }

        public static string streamingAssetsPath { get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StreamingAssets"); } }

        public static SystemLanguage systemLanguage
        {
            get
            {
                SystemLanguage language;
                CultureInfo culture = CultureInfo.CurrentUICulture;
                if (!culture.IsNeutralCulture && culture.Parent.Name != "")
                    culture = culture.Parent;
                return Enum.TryParse(culture.EnglishName, out language) ? language : SystemLanguage.Unknown;
            }
        }
    }

    // Kept in a file in the persistent folder, so values outlive a run.
    public static class PlayerPrefs
    {
        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        private static Dictionary<string, string> Load()
        {
            if (!File.Exists(FilePath))
                return new Dictionary<string, string>();
            return File.ReadAllLines(FilePath).Select(l => l.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => p[1]);
        }

        /// <summary>
        /// Unity keeps values in memory until PlayerPrefs.Save or quitting. This stub rewrites the
        /// whole file on every set.
        /// </summary>
        private static void Save(string key, string value)
        {
            Dictionary<string, string> prefs = Load();
            prefs[key] = value;
            File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "=" + p.Value));
        }

        public static int GetInt(string key, int defaultValue)
        {
            string value;
            return Load().TryGetValue(key, out value) ? int.Parse(value) : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Save(key, value.ToString());
        }

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return Load().TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Save(key, value);
        }
    }

    // Loads at once: file:// URLs and plain paths from disk, http(s) over the network.
    public class WWW
    {
        public readonly byte[] bytes = new byte[0];
        public readonly string error;

        // A failed read leaves the bytes empty and says why in error.
        public WWW(string url)
        {
            // Unity's WWW loads in the background and isDone turns true later. This stub finishes
            // inside the constructor.
            try
            {
                if (url.StartsWith("http://") || url.StartsWith("https://"))
                    bytes = new System.Net.WebClient().DownloadData(url);
                else
                    bytes = File.ReadAllBytes(url.StartsWith("file://") ? url.Substring(7) : url);
            }
            catch (Exception e) when (e is System.Net.WebException || e is IOException)
            {
                error = e.Message;
                Debug.Log("WWW " + url + ": " + error);
            }
        }

        public bool isDone { get { return true; } }
        public Texture2D texture { get { return new Texture2D(bytes); } }
    }

    public class WWWForm
    {
        public readonly Dictionary<string, string> fields = new Dictionary<string, string>();
        public readonly Dictionary<string, byte[]> data = new Dictionary<string, byte[]>();

        public void AddField(string fieldName, string value)
        {
            fields[fieldName] = value;
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName)
        {
            // Unity sends fileName with the form data; this stub drops it.
            data[fieldName] = contents;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed values here, whereas Unity reports the actual screen size.
        /// </summary>
        public static int width = 480;
        public static int height = 800;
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

    public enum TextureFormat { RGB24 }

    public class Texture : Object
    {
    }

    // Renderer stand-in: nothing is drawn, so a read screen is blank pixels.
    public class Texture2D : Texture
    {
        public readonly int width, height;
        private readonly byte[] encoded;

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
        }

        internal Texture2D(byte[] encoded)
        {
            this.encoded = encoded;
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            if (encoded != null)
                return encoded;
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(width, height))
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                return stream.ToArray();
            }
        }
    }

    // Audio device stand-in: logs what it plays.
    public class AudioSource : Behaviour
    {
        public void Play()
        {
            Debug.Log("AudioSource plays " + name);
        }
    }
}
