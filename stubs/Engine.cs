// Stand-in for the Unity engine: the frame step that a host runs, time, 2D physics, cameras,
// the log, the application and JSON, written from what src/ calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// What a host calls to run the game: Step runs one frame, Run runs frames for game time,
    /// Reset forgets every object.
    /// </summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static void Step()
        {
            Time.frameCount++;
            Each(b => { if (!b.started) { b.started = true; b.Send("Start"); } });
            Time.time += Time.fixedDeltaTime;
            Each(b => b.Send("FixedUpdate"));
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                body.transform.position = body.transform.position + (Vector3)body.velocity * Time.fixedDeltaTime;
            }
            Triggers();
            Each(b => b.Send("Update"));
            Each(b => b.RunCoroutines());
        }

        public static void Run(float seconds)
        {
            float end = Time.time + seconds - Time.fixedDeltaTime / 2;
            while (Time.time < end && Application.isPlaying) Step();
        }

        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) go.Forget();
            touching.Clear();
            Time.time = 0;
            Time.frameCount = 0;
            Application.isPlaying = true;
            SceneManagement.SceneManager.scenes.Clear();
            SceneManagement.SceneManager.activeScene = null;
            SceneManagement.SceneManager.sceneLoaded = null;
        }

        private static void Each(Action<MonoBehaviour> message)
        {
            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (behaviour != null && behaviour.enabled && behaviour.gameObject.activeInHierarchy) message(behaviour);
            }
        }

        // Two circles that start or stop overlapping tell both of their objects.
        private static void Triggers()
        {
            Collider2D[] colliders = Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToArray();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    // Any two enabled circles report entering and leaving, even with no
                    // Rigidbody2D; Unity fires 2D triggers only with a Rigidbody2D on one side and
                    // a collider marked as trigger.
                    if (colliders[i].Overlaps(colliders[j].transform.position, colliders[j].radius)) now.Add((colliders[i], colliders[j]));
                }
            }
            foreach ((Collider2D a, Collider2D b) in now.Except(touching))
            {
                Tell(a, "OnTriggerEnter2D", b);
                Tell(b, "OnTriggerEnter2D", a);
            }
            foreach ((Collider2D a, Collider2D b) in touching.Except(now))
            {
                Tell(a, "OnTriggerExit2D", b);
                Tell(b, "OnTriggerExit2D", a);
            }
            touching = now;
        }

        private static void Tell(Collider2D to, string message, Collider2D other)
        {
            if (to == null) return;
            foreach (MonoBehaviour behaviour in to.gameObject.components.OfType<MonoBehaviour>().ToArray()) behaviour.Send(message, other);
        }
    }

    public static class Time
    {
        public static float time;
        public static int frameCount;
        public const float fixedDeltaTime = 0.02f;
        /// <summary>
        /// deltaTime is always 0.02 here, one fixed step per frame; in Unity it is the real frame
        /// time.
        /// </summary>
        public const float deltaTime = fixedDeltaTime;
    }

    /// <summary>
    /// Writes to the console; a line that repeats the one before on a later frame is collapsed,
    /// so a message logged every frame shows once.
    /// </summary>
    public static class Debug
    {
        private static string last;
        private static int lastFrame;

        public static void Log(object message)
        {
            string text = Convert.ToString(message);
            // Unlike Unity, which prints every call, a text repeated on a later frame is skipped
            // until different text is logged.
            if (text != last || Time.frameCount == lastFrame) Console.WriteLine(text);
            last = text;
            lastFrame = Time.frameCount;
        }

        public static void LogError(object message)
        {
            last = null;
            Console.Error.WriteLine(message);
        }
    }

    public static class Application
    {
        public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Library");
        public static bool isPlaying = true;

        public static void Quit()
        {
            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>()) behaviour.Send("OnApplicationQuit");
            isPlaying = false;
        }
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    /// <summary>
    /// An orthographic camera that sees orthographicSize units up and down from its position.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        private Vector3 Scale => new Vector3(orthographicSize * Screen.width / Screen.height / (Screen.width / 2f), orthographicSize / (Screen.height / 2f), 1);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 offset = position - transform.position;
            return new Vector3(offset.x / Scale.x + Screen.width / 2f, offset.y / Scale.y + Screen.height / 2f, offset.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + new Vector3((position.x - Screen.width / 2f) * Scale.x, (position.y - Screen.height / 2f) * Scale.y, position.z);
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    /// <summary>
    /// A circle trigger of radius units around its object.
    /// </summary>
    public class Collider2D : Behaviour
    {
        public float radius = 0.5f;

        internal bool Overlaps(Vector2 center, float otherRadius)
        {
            return Vector2.Distance(transform.position, center) < radius + otherRadius;
        }
    }

    public static class Physics2D
    {
        public static Collider2D OverlapCircle(Vector2 point, float radius, LayerMask layerMask)
        {
            return Object.FindObjectsOfType<Collider2D>().FirstOrDefault(c => c.enabled && (layerMask.value & 1 << c.gameObject.layer) != 0 && c.Overlaps(point, radius));
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Does nothing here; Unity sets the animator parameter.
        /// </summary>
        public void SetFloat(string name, float value)
        {
        }
    }

    public class Canvas : Behaviour
    {
    }

    public static class Gizmos
    {
        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }

    /// <summary>
    /// Public fields to JSON and back.
    /// </summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj, bool prettyPrint)
        {
            // System.Text.Json writes public fields and public properties; Unity's JsonUtility
            // also writes private [SerializeField] fields and skips properties.
            return JsonSerializer.Serialize(obj, obj.GetType(), new JsonSerializerOptions { IncludeFields = true, WriteIndented = prettyPrint });
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
        }
    }

    public enum Space
    {
        World
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class SerializeField : Attribute
    {
    }
}
