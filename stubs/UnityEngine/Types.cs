// Stands in for the Unity engine: values, time, input, logging, resources, the camera, JSON and the
// few engine components (SpriteRenderer, AudioSource, Animator) that the game's scripts use.
using System;
using System.Collections.Generic;
using System.Reflection;
using LitJson;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public static Quaternion identity { get { return new Quaternion { w = 1 }; } }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public static Color black { get { return new Color(0, 0, 0, 1); } }
        public static bool operator ==(Color x, Color y) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }
        public static bool operator !=(Color x, Color y) { return !(x == y); }
        public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode { Space, Escape, L, Mouse0, Mouse1 }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.keys.Contains(key); }
        public static bool anyKeyDown { get { return Engine.keys.Count > 0; } }
        public static Vector3 mousePosition { get { return Engine.mouse; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Application
    {
        /// <summary>The game's data folder; the start sets it.</summary>
        public static string dataPath { get; set; }
        /// <summary>Ends the game at the end of this frame, after OnApplicationQuit.</summary>
        public static void Quit() { Engine.quitting = true; }
    }

    public class Sprite : Object { }

    public static class Resources
    {
        static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

        /// <summary>A sprite is a blank placeholder named after its path (the art is missing); a
        /// GameObject is a prefab that the start registered under that path.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(Sprite))
            {
                Sprite s;
                if (!sprites.TryGetValue(path, out s)) sprites[path] = s = new Sprite { name = path };
                return s as T;
            }
            GameObject go;
            return Engine.prefabs.TryGetValue(path, out go) ? go as T : null;
        }
    }

    /// <summary>A plain camera: one screen unit is one world unit.</summary>
    public class Camera
    {
        public static Camera main { get; } = new Camera();
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }

    public static class JsonUtility
    {
        /// <summary>The public fields of the object's own classes (not the engine's), written by LitJson.</summary>
        public static string ToJson(object obj)
        {
            var data = new Dictionary<string, object>();
            for (var t = obj.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                    data[f.Name] = f.GetValue(obj);
            return JsonMapper.ToJson(data);
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
    }

    /// <summary>No sound device: Play plays nothing.</summary>
    public class AudioSource : Component
    {
        public float time;
        public void Play() { }
    }

    /// <summary>Plays the clips that the start gives it: the first on going live, another on its
    /// trigger; each sends its animation event to its GameObject when it ends.</summary>
    public class Animator : Component
    {
        class Clip { public string name, animationEvent; public float length; }

        readonly List<Clip> clips = new List<Clip>();
        Clip playing;
        float played;

        public void AddClip(string name, float length, string animationEvent)
        {
            clips.Add(new Clip { name = name, length = length, animationEvent = animationEvent });
        }

        public void SetTrigger(string name) { Play(clips.Find(c => c.name == name)); }

        void Play(Clip clip) { playing = clip; played = 0; }

        internal override void Call(string message)
        {
            if (message == "Awake" && clips.Count > 0) Play(clips[0]);
            if (message != "Update" || playing == null) return;
            played += Time.deltaTime;
            if (played < playing.length) return;
            var clip = playing;
            playing = null;
            gameObject.SendMessage(clip.animationEvent, null, SendMessageOptions.DontRequireReceiver);
        }
    }

    public class AsyncOperation
    {
        internal int scene;
        public float progress { get; private set; }
        public bool isDone { get; private set; }
        public bool allowSceneActivation { get; set; } = true;

        /// <summary>Progress rises to 0.9 over frames and waits there until activation is allowed.</summary>
        internal void Advance()
        {
            if (progress < 0.9f) { progress = Math.Min(0.9f, progress + 0.1f); return; }
            if (!allowSceneActivation) return;
            Engine.loading = null;
            Engine.LoadScene(scene);
            progress = 1;
            isDone = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { buildIndex = Engine.activeScene }; }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            return Engine.loading = new AsyncOperation { scene = sceneBuildIndex };
        }
    }
}
