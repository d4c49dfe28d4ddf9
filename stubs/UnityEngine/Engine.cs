// A stand-in for Unity's small engine services (Time, Application, PlayerPrefs, JsonUtility, scenes, audio, screen, gizmos), not the engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            time = deltaTime = unscaledDeltaTime = 0f;
        }
    }

    public static class Application
    {
        public static bool isPlaying => true;

        /// <summary>Set by Quit; the host ends the program when it sees it.</summary>
        public static bool quitRequested { get; private set; }

        public static void Quit() => quitRequested = true;

        internal static void Reset() => quitRequested = false;
    }

    public static class AudioListener
    {
        /// <summary>
        /// Only stored in this stub; Unity also changes the output volume.
        /// </summary>
        public static float volume { get; set; } = 1f;
    }

    public static class Screen
    {
        /// <summary>
        /// Only stored and false by default here; Unity switches the display mode and reports the
        /// current one.
        /// </summary>
        public static bool fullScreen { get; set; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        /// <summary>
        /// Draws nothing in this stub; Unity draws the sphere in the Scene view.
        /// </summary>
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    /// <summary>Kept in a JSON file: PLAYERPREFS_PATH, else PlayerPrefs.json in the current folder.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> _values;

        private static string Path => Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "PlayerPrefs.json";

        private static Dictionary<string, string> Values => _values ??= File.Exists(Path)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Path))
            : new Dictionary<string, string>();

        internal static void Reload() => _values = null;

        public static void SetString(string key, string value) => Values[key] = value;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetFloat(string key, float value) => Values[key] = value.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out string v) ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value.ToString();
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out string v) ? int.Parse(v) : defaultValue;
        /// <summary>
        /// Only Save writes the file here, while Unity also writes the preferences when the
        /// application quits.
        /// </summary>
        public static void Save() => File.WriteAllText(Path, JsonSerializer.Serialize(Values));
    }

    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json writes public fields and public properties, so unlike Unity's
        /// JsonUtility this also writes properties and skips private SerializeField fields.
        /// </summary>
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), Options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, Options);
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public int sortingOrder { get; set; }
        public bool enabled { get; set; } = true;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : Attribute { public TextAreaAttribute(int minLines, int maxLines) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        internal readonly Type type;
        public RequireComponent(Type type) => this.type = type;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame the scene that the host registered under this name.</summary>
        public static void LoadScene(string sceneName) => StandIn.LoadScene(sceneName);
    }
}
