// Stand-in for the Unity engine's services, which are not on this machine: time, resources, saved
// preferences, input, the camera, 2D physics and sound, with only the members that the game's
// scripts call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Imitates the Unity engine classes the game's scripts call, printing to the console where the
    /// engine would show, play or open something.
    /// </summary>
    public class HideInInspector : Attribute { }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
    }

    public class WaitForSeconds
    {
        public float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class Sprite : Object { }
    public class Material : Object { }
    public class AudioClip : Object { }

    public static class Resources
    {
        /// <summary>Text assets are read from the Resources folder beside the build, prefabs are
        /// the ones registered, and any other art is a blank placeholder named by its path.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(GameObject))
                return Engine.loadPrefab(path) as T;
            if (typeof(T) == typeof(TextAsset))
                return Load(path) as T;
            // Any other asset type gets a new blank object named by its path, so a missing asset
            // never gives null, unlike Unity's Resources.Load.
            T art = Activator.CreateInstance<T>();
            art.name = path;
            return art;
        }

        public static Object Load(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            return file != null ? new TextAsset { name = path, text = File.ReadAllText(file) } : Engine.loadPrefab(path);
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
    }

    /// <summary>Kept in a JSON file: PLAYERPREFS names it, else playerprefs.json in the working
    /// folder.</summary>
    public static class PlayerPrefs
    {
        public static string file = Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.json";

        static Dictionary<string, string> read() =>
            File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();

        public static string GetString(string key, string defaultValue) => read().TryGetValue(key, out string v) ? v : defaultValue;
        public static int GetInt(string key, int defaultValue) => int.Parse(GetString(key, defaultValue + ""));
        public static void SetInt(string key, int value) => SetString(key, value + "");

        public static void SetString(string key, string value)
        {
            Dictionary<string, string> prefs = read();
            prefs[key] = value;
            // Every set rewrites the whole file at once, whereas Unity keeps changes in memory
            // until PlayerPrefs.Save or quit.
            File.WriteAllText(file, JsonSerializer.Serialize(prefs));
        }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key);
    }

    public enum RuntimePlatform { Android, IPhonePlayer, WindowsPlayer }

    public static class Application
    {
        /// <summary>
        /// Fixed to Android here; Unity reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static string identifier = "";
        public static void OpenURL(string url) => Console.WriteLine("url: " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("log: " + message);
    }

    public class Camera : Behaviour
    {
        public const int screenWidth = 1280, screenHeight = 720;
        public float orthographicSize = 5;
        public float aspect => (float)screenWidth / screenHeight;

        public static Camera main => Engine.liveObjects.FirstOrDefault(o => o.CompareTag("MainCamera"))?.GetComponent<Camera>();

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unit = orthographicSize * 2 / screenHeight;
            return transform.position + new Vector3((p.x - screenWidth / 2f) * unit, (p.y - screenHeight / 2f) * unit, p.z);
        }
    }

    /// <summary>Mass 1, no drag and no collision detection: a force changes the velocity over one
    /// fixed step, and each fixed step moves the body by its velocity.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public void AddForce(Vector2 force) => velocity += force * Engine.frameTime;
        /// <summary>
        /// The position is ignored, so no torque arises, unlike Unity.
        /// </summary>
        public void AddForceAtPosition(Vector2 force, Vector2 position) => AddForce(force);
    }

    public class FixedJoint2D : Behaviour { }
    public class HingeJoint2D : Behaviour { }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    public class Collision2D
    {
        public GameObject gameObject;
        public ContactPoint2D[] contacts;
        public Collision2D(GameObject other, Vector2 point) { gameObject = other; contacts = new[] { new ContactPoint2D { point = point } }; }
    }

    public class SpriteRenderer : Component
    {
        public Material material;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float pitch = 1;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("music: " + clip.name + (loop ? " (looping)" : ""));
        }

        public void PlayOneShot(AudioClip sound) => Console.WriteLine("sound: " + sound.name);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame, as the engine does.</summary>
        public static void LoadScene(string name) => Engine.loadSceneLater(name);
    }
}
