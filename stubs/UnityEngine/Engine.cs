// Stand-in for the Unity engine: values, assets, time, randomness, logging, saved settings and
// scene loading, as the game's scripts use them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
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

        public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    /// <summary>
    /// Has no alpha, unlike Unity's Color, whose red and blue have an alpha of 1.
    /// </summary>
    public struct Color
    {
        public float r, g, b;

        public static Color red => new Color { r = 1 };
        public static Color blue => new Color { b = 1 };
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Stands in for the speakers: one line on standard output a sound.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            // Unity plays the clip from a temporary object at that position; this makes no object
            // and ignores the position.
            Console.WriteLine("sound: " + clip.name + ", volume " + volume.ToString(CultureInfo.InvariantCulture));
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    /// <summary>
    /// Queued draws are returned without being checked against the bounds; Unity's Random has no
    /// such queue.
    /// </summary>
    public static class Random
    {
        private static readonly System.Random source = new System.Random();

        /// <summary>Draws that a test sets to come first, in order; the rest are random.</summary>
        public static readonly Queue<int> next = new Queue<int>();

        /// <summary>From minInclusive up to, and not including, maxExclusive.</summary>
        public static int Range(int minInclusive, int maxExclusive) => next.Count > 0 ? next.Dequeue() : source.Next(minInclusive, maxExclusive);
    }

    public static class Debug
    {
        /// <summary>The engine's log goes to standard error, not to the screen.</summary>
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private static string file;

        /// <summary>Reads the settings from path; with no path they live in memory only.</summary>
        internal static void Load(string path)
        {
            values.Clear();
            file = path;
            if (path == null || !File.Exists(path))
            {
                return;
            }
            foreach (var parts in File.ReadAllLines(path).Select(line => line.Split(' ')))
            {
                values[parts[0]] = parts[1] == "int" ? (object)int.Parse(parts[2]) : float.Parse(parts[2], CultureInfo.InvariantCulture);
            }
        }

        public static int GetInt(string key) => values.TryGetValue(key, out var value) && value is int i ? i : 0;

        public static float GetFloat(string key) => values.TryGetValue(key, out var value) && value is float f ? f : 0;

        public static void SetInt(string key, int value) => Set(key, value);

        public static void SetFloat(string key, float value) => Set(key, value);

        private static void Set(string key, object value)
        {
            values[key] = value;
            if (file != null)
            {
                // Every set rewrites the file, whereas Unity writes PlayerPrefs to disk on Save or
                // on quitting.
                File.WriteAllLines(file, values.Select(pair =>
                    pair.Key + (pair.Value is int ? " int " : " float ") + Convert.ToString(pair.Value, CultureInfo.InvariantCulture)));
            }
        }
    }

    public static class Application
    {
        public static void LoadLevel(string name)
        {
            SceneManagement.SceneManager.LoadScene(name);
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

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Method)]
    public class SerializeField : Attribute
    {
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
        public Color color;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Host.pendingScene = sceneName;
        }

        public static Scene GetActiveScene() => new Scene { name = Host.activeScene };
    }
}
