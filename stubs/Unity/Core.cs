// Stand-in for the Unity engine (not part of the game): attributes, logging, application, player
// preferences, JSON, and the plain-value components (audio, animation, textures, cameras).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class PropertyAttribute : Attribute { }
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public sealed class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        static void Emit(string text, LogType type)
        {
            Console.Out.WriteLine(text);
            Application.Report(text, type);
        }
        public static void Log(object message) => Emit(message?.ToString() ?? "Null", LogType.Log);
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Emit(message?.ToString() ?? "Null", LogType.Warning);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Emit(message?.ToString() ?? "Null", LogType.Error);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception e) => Emit(e.ToString(), LogType.Exception);
        /// <summary>
        /// Draws nothing in this stub; Unity shows the line in the scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f) { }
    }

    public enum RuntimePlatform { WindowsPlayer, OSXPlayer, LinuxPlayer, IPhonePlayer, Android, WebGLPlayer }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        /// <summary>
        /// Listeners always get an empty stack trace in this stub, where Unity passes one.
        /// </summary>
        internal static void Report(string text, LogType type) => logMessageReceived?.Invoke(text, "", type);

        /// <summary>
        /// Always reports a Linux player in this stub, whatever machine runs it.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string persistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "PersistentData");
        /// <summary>Set by the host: what quitting does (the player ends the program).</summary>
        public static Action onQuit = () => Environment.Exit(0);
        public static bool isQuitting { get; private set; }
        public static void Quit() { isQuitting = true; onQuit(); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object>();
                return values;
            }
        }

        /// <summary>
        /// Every set writes the whole file at once in this stub, where Unity keeps changes in
        /// memory until Save or a normal quit.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Save(); }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        /// <summary>
        /// A key set with SetFloat gives the default before a reload but a rounded number after
        /// one, since JSON reads it back as a double; Unity gives the default for a key of another
        /// type.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && (v is long || v is int || v is double) ? Convert.ToInt32(v) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out var v) && (v is double || v is long || v is float) ? Convert.ToSingle(v) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
        }
    }

    /// <summary>The engine's serialization rule: public and [SerializeField] fields, no properties.</summary>
    internal class FieldsOnlyResolver : DefaultContractResolver
    {
        /// <summary>Whether a field that references an engine object is written as its instance id (JsonUtility).</summary>
        internal bool writeReferences;

        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            var list = new List<MemberInfo>();
            var names = new HashSet<string>();
            for (var t = objectType; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && names.Add(f.Name)) list.Add(f);
            return list;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var p = base.CreateProperty(member, memberSerialization);
            p.Readable = p.Writable = true;
            if (writeReferences && typeof(Object).IsAssignableFrom(p.PropertyType)) p.Converter = InstanceReference.Converter;
            return p;
        }
    }

    /// <summary>A reference to an engine object, written as the engine does: {"instanceID": n}.</summary>
    internal class InstanceReference : JsonConverter
    {
        internal static readonly InstanceReference Converter = new InstanceReference();
        public override bool CanConvert(Type t) => typeof(Object).IsAssignableFrom(t);
        public override bool CanRead => false;
        public override object ReadJson(JsonReader r, Type t, object existing, JsonSerializer s) => throw new NotSupportedException();
        public override void WriteJson(JsonWriter w, object value, JsonSerializer s)
        {
            w.WriteStartObject();
            w.WritePropertyName("instanceID");
            w.WriteValue(value is Object o && o ? o.GetInstanceID() : 0);
            w.WriteEndObject();
        }
    }

    public static class JsonUtility
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnlyResolver { writeReferences = true },
        };
        public static string ToJson(object obj, bool prettyPrint = false) =>
            JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Settings);
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, Settings);
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool mute, loop, playOnAwake;
        public float time;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Plays no sound, and isPlaying stays true and time stays 0 until Stop, where Unity ends
        /// playback of a clip that does not loop at its end.
        /// </summary>
        public void Play() { isPlaying = true; time = 0f; }
        public void Stop() => isPlaying = false;
    }

    public class AnimationClip : Object { public float length; }

    public class RuntimeAnimatorController : Object { public AnimationClip[] animationClips = new AnimationClip[0]; }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime;
        /// <summary>
        /// Matches only the exact state name in this stub, where Unity also accepts the full path
        /// with the layer name.
        /// </summary>
        public bool IsName(string name) => state == name;
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        public RuntimeAnimatorController runtimeAnimatorController = new RuntimeAnimatorController();
        /// <summary>The state that the last CrossFade or Play set.</summary>
        public string state;
        /// <summary>
        /// Switches state at once with no transition, and normalizedTime always stays 0.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1) => state = stateName;
        public void Play(string stateName) => state = stateName;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { state = state };
    }

    public class AnimationCurve
    {
        /// <summary>
        /// A new curve runs from (0,0) to (1,1) in this stub; Unity's parameterless curve has no
        /// keys.
        /// </summary>
        public Keyframe[] keys = { new Keyframe(0, 0), new Keyframe(1, 1) };
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
            return keys[keys.Length - 1].value;
        }
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width; this.height = height;
            pixels = Enumerable.Repeat(new Color(1, 1, 1, 1), width * height).ToArray();
        }
        public Color GetPixel(int x, int y) => pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
        public void SetPixels(Color[] colors) => pixels = (Color[])colors.Clone();
        /// <summary>Copies the pixels of the active render texture (blank: nothing is drawn).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var rt = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, rt != null ? rt.GetPixel((int)source.x + x, (int)source.y + y) : Color.black);
        }
        /// <summary>
        /// Uploads nothing; Unity sends the pixels to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        readonly Texture2D content;
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width; this.height = height;
            content = new Texture2D(width, height);
            content.SetPixels(Enumerable.Repeat(Color.black, width * height).ToArray());
        }
        internal Color GetPixel(int x, int y) => content.GetPixel(x, y);
        internal void Fill(Texture source)
        {
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    content.SetPixel(x, y, source is Texture2D t ? t.GetPixel(x * t.width / width, y * t.height / height) : Color.black);
        }
        public static RenderTexture GetTemporary(int width, int height, int depth = 0) => new RenderTexture(width, height, depth);
        /// <summary>
        /// Frees nothing, and GetTemporary always builds a new texture, where Unity reuses textures
        /// from a pool.
        /// </summary>
        public static void ReleaseTemporary(RenderTexture rt) { }
    }

    public static class Graphics
    {
        /// <summary>
        /// Copies a Texture2D by nearest pixel and gives black for any other source, where Unity
        /// renders the source with a shader and filtering.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) => dest.Fill(source);
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        /// <summary>
        /// The pivot is ignored in this stub.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        /// <summary>
        /// Always a unit box at the object's position in this stub; Unity fits the bounds to what
        /// the renderer draws.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.one);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
        public SpriteSortPoint spriteSortPoint;
    }

    public enum SpriteSortPoint { Center, Pivot }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
        public Camera worldCamera;
    }

    public static class Screen
    {
        /// <summary>
        /// Settable here and never following a window; in Unity these are read-only.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }
}
