// A plain stand-in for the Unity engine, which can't run here: only the members that the scripts,
// the other stand-ins, the example and the tests call. The objects of the current scene are kept
// in GameObject.scene; the host (example/) sends them Start, Update, LateUpdate and OnTriggerEnter.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject
    {
        public static List<GameObject> scene = new List<GameObject>();

        public string name;

        public string tag;

        public Transform transform;

        private bool active = true;

        private List<Component> components = new List<Component>();

        public GameObject(string name, string tag = "Untagged")
        {
            this.name = name;
            this.tag = tag;
            transform = AddComponent<Transform>();
            scene.Add(this);
        }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Unlike Unity, only switching on does anything here: OnEnable goes to this object alone,
        /// whatever its parent or children, and switching off sends no OnDisable.
        /// </summary>
        public void SetActive(bool value)
        {
            bool was = active;
            active = value;
            if (value && !was)
            {
                SendMessage("OnEnable");
            }
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        /// <summary>
        /// A message that no component handles is ignored here; Unity by default logs an error when
        /// nothing receives it.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component component in components.ToArray())
            {
                MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                method?.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
            }
        }

        public static GameObject Find(string name) => scene.Find(g => g.name == name && g.activeInHierarchy);

        /// <summary>
        /// An undefined tag just gives null here, where Unity throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => scene.Find(g => g.tag == tag && g.activeInHierarchy);
    }

    public class Component
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;

        public string tag => gameObject.tag;
    }

    public class MonoBehaviour : Component { }

    public class Transform : Component
    {
        /// <summary>
        /// Positions are kept exactly as set, and a parent doesn't move its children as it does in
        /// Unity.
        /// </summary>
        public Vector3 position;

        public Quaternion rotation;

        public Transform parent;

        public Vector3 eulerAngles => rotation.eulerAngles;
    }

    public record struct Vector3(float x, float y, float z);

    public record struct Quaternion(Vector3 eulerAngles)
    {
        public static Quaternion Euler(Vector3 euler) => new Quaternion(euler);
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    public class Collider : Component { }

    public class Material { }

    public static class RenderSettings
    {
        public static Material skybox;
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Mathf
    {
        public static float Floor(float f) => MathF.Floor(f);

        public static int FloorToInt(float f) => (int)MathF.Floor(f);
    }

    public static class Time
    {
        public static float timeScale = 1f;

        public static float deltaTime;
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int value) ? value : defaultValue;

        public static void SetInt(string key, int value) => ints[key] = value;

        public static void DeleteAll() => ints.Clear();
    }

    public static class Application
    {
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);

        public static void Quit() => Debug.Log("Quit");
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>
    /// No Java here: an object records the calls made on it, and startActivity logs the intent it is handed.
    /// </summary>
    public class AndroidJavaObject
    {
        private string className;

        private List<string> calls = new List<string>();

        public AndroidJavaObject(string className)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            calls.Add(methodName + "(" + string.Join(", ", args) + ")");
            if (methodName == "startActivity")
            {
                Debug.Log("startActivity " + args[0]);
            }
        }

        // The Java methods called for a result are the Intent's setters, which return the Intent itself.
        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return (T)(object)this;
        }

        public T GetStatic<T>(string fieldName)
        {
            string name = className + "." + fieldName;
            return (T)(typeof(T) == typeof(string) ? (object)name : new AndroidJavaObject(name));
        }

        public override string ToString() => className + " " + string.Join(" ", calls);
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
        public float fillAmount;
    }

    public class Button : Component
    {
        public bool interactable = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The scene last asked for, which the host starts.
        /// </summary>
        public static string requested;

        /// <summary>
        /// The old scene's objects are dropped at once here, while Unity loads the new scene at the
        /// end of the frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Debug.Log("LoadScene " + sceneName);
            GameObject.scene.Clear();
            requested = sceneName;
        }
    }
}

namespace UnityEngine.EventSystems
{
}
