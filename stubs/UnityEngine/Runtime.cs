// Stand-in of Unity's player loop and runtime services: frames of 1/60 s, fixed steps of 0.02 s of
// scaled time, coroutines, tweens, Destroy at the end of the frame; Time, Input, Screen,
// Application (an Android device), Debug, PlayerPrefs kept on disk, Resources and the small
// components the game touches (CanvasGroup, AudioSource, ParticleSystem).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using DG.Tweening;

namespace UnityEngine
{
    /// <summary>Runs the scene: what the Unity player does between frames.</summary>
    public static class PlayerLoop
    {
        internal const float FrameTime = 1f / 60;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Tween> tweens = new List<Tween>();
        internal static List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        internal static int frameCount;
        static float fixedTime;

        /// <summary>Unloads the scene and starts the clock again, as a fresh start of the player does.</summary>
        public static void Reset()
        {
            foreach (var o in objects) { o.destroyed = true; o.components.ForEach(c => c.destroyed = true); }
            objects.Clear(); coroutines.Clear(); tweens.Clear(); destroyQueue.Clear();
            Time.timeScale = 1; Time.time = fixedTime = 0;
            Input.Release(); Input.mouseHeld = false;
            Physics2D.Reset();
            PlayerPrefs.Load();
            com.batmobi.AdController.loaded.Clear();
            com.batmobi.AdController.NoFill = false;
        }

        static IEnumerable<MonoBehaviour> Live() =>
            objects.ToArray().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>().ToArray())
                .Where(m => !m.destroyed && m.enabled && m.gameObject.activeInHierarchy);

        static void Broadcast(string message, Func<MonoBehaviour, bool> when, params object[] args)
        {
            foreach (var m in Live().ToArray())
                if (!m.destroyed && m.enabled && m.gameObject.activeInHierarchy && when(m)) Messages.Call(m, message, args);
        }

        public static void Frame()
        {
            frameCount++;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            StartPending();
            for (fixedTime += Time.deltaTime; fixedTime >= Time.fixedDeltaTime - 1e-6f; fixedTime -= Time.fixedDeltaTime)
            {
                Broadcast("FixedUpdate", m => m.started);
                Physics2D.Step();
            }
            StartPending();
            Broadcast("Update", m => m.started);
            foreach (var co in coroutines.ToArray())
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) co.done = true;
                else if (co.Ready) co.Step();
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var t in tweens.ToArray()) t.Update();
            tweens.RemoveAll(t => !t.active);
            foreach (var d in destroyQueue.ToArray())
                if (d.at <= Time.time) { destroyQueue.Remove(d); Object.DestroyImmediate(d.obj); }
            Input.Release();
        }

        static void StartPending()
        {
            for (MonoBehaviour[] pending; (pending = Live().Where(m => m.awoken && !m.started).ToArray()).Length > 0;)
                foreach (var m in pending)
                {
                    if (m.destroyed) continue;
                    m.started = true;
                    if (Messages.Call(m, "Start") is System.Collections.IEnumerator e) m.StartCoroutine(e);
                }
        }

        public static void Wait(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f; t += FrameTime) Frame();
        }

        /// <summary>The app sent to the background (true) and back (false).</summary>
        public static void Pause(bool pause) => Broadcast("OnApplicationPause", m => m.awoken, pause);

        public static void Press(float x, float y) { Input.mousePosition = new Vector3(x, y); Input.mouseDown = Input.mouseHeld = true; }
        public static void Move(float x, float y) => Input.mousePosition = new Vector3(x, y);
        public static void Release() { Input.mouseUp = true; Input.mouseHeld = false; }
        public static void Key(KeyCode key) => Input.keysDown.Add(key);
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// This is fixed at 0.02 and read-only here; Unity lets fixedDeltaTime be set.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        internal static bool mouseDown, mouseUp, mouseHeld;
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// Only button 0 is ever reported; any other button reads false, unlike Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        internal static void Release() { mouseDown = mouseUp = false; keysDown.Clear(); }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }

    public static class Screen
    {
        /// <summary>
        /// The screen is always 720 by 1280 here, whatever the device.
        /// </summary>
        public static int width => 720;
        public static int height => 1280;
        public static int sleepTimeout { get; set; }
    }

    public enum RuntimePlatform { Android, IPhonePlayer }

    public static class Application
    {
        public static int targetFrameRate { get; set; }
        public static bool runInBackground { get; set; }
        /// <summary>
        /// This is always Android here, so code comparing with IPhonePlayer never takes that
        /// branch.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static event Action quitting;

        /// <summary>The folder named by PERSISTENT_DATA_PATH, or one under the user's home.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".brickgame");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// This only raises quitting and the process keeps running, whereas Unity's Quit closes the
        /// player.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>Kept in PlayerPrefs.json in the persistent data folder, written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;
        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        internal static void Load() =>
            values = System.IO.File.Exists(File)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(System.IO.File.ReadAllText(File))
                : new Dictionary<string, JsonElement>();

        static JsonElement? Get(string key)
        {
            if (values == null) Load();
            return values.TryGetValue(key, out var v) ? v : null;
        }

        static void Set(string key, object value)
        {
            if (values == null) Load();
            values[key] = JsonSerializer.SerializeToElement(value);
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(values));
        }

        public static int GetInt(string key, int defaultValue = 0) => Get(key)?.GetInt32() ?? defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Get(key)?.GetSingle() ?? defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key)?.GetString() ?? defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
    }

    /// <summary>Assets from the Resources folder copied beside the build.</summary>
    public static class Resources
    {
        internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            string dir = Path.GetDirectoryName(Path.Combine(Root, path)), file = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            string found = Directory.GetFiles(dir, file + ".*").FirstOrDefault();
            if (found == null) return null;
            if (type == typeof(GameObject)) return new GameObject(file, false) { prefab = Prefab.Parse(found) };
            // Any other asset type comes back as an empty object holding just its name; the file
            // that was found is not read.
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = file;
            return asset;
        }
    }

    public sealed class Sprite : Object { }

    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        public float volume = 1, pitch = 1;
        public bool loop;
        public AudioClip clip;
        /// <summary>
        /// Nothing is played: each call prints a line, and volume, pitch and loop are ignored.
        /// </summary>
        public void Play() => Console.WriteLine("music: " + clip?.name);
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("sound: " + clip?.name);
    }

    public sealed class ParticleSystem : Component
    {
        public Color startColor;
    }

    public sealed class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool blocksRaycasts = true;
    }
}
