// Stand-in for the Unity engine (not part of the game): Resources, read from the JSON assets under
// Resources/ beside the program. Each file is one asset: {"class": "<class name>", <its fields>}.
// A reference to another asset is that asset's Resources path; art and sound that have no file
// are blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnlyResolver(),
            Converters = { new AssetReferenceConverter() },
        });

        public static T Load<T>(string path) where T : Object => LoadPath(path, typeof(T)) as T;
        public static Object Load(string path) => LoadPath(path, typeof(Object));

        public static T[] LoadAll<T>(string folder) where T : Object
        {
            var dir = Path.Combine(root, folder);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => LoadPath(Path.GetRelativePath(root, f)[..^5], typeof(T))).OfType<T>().ToArray();
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object =>
            cache.Values.OfType<T>().Concat(Object.FindObjectsOfType<T>(true)).ToArray();

        static Object LoadPath(string path, Type wanted)
        {
            path = path.Replace('\\', '/');
            if (cache.TryGetValue(path, out var cached)) return cached;
            var file = Path.Combine(root, path + ".json");
            if (!File.Exists(file))
            {
                // Unity's Resources.Load gives null for any missing path; here only other types
                // do, and the placeholder is cached under the path.
                if (!typeof(Texture).IsAssignableFrom(wanted) && wanted != typeof(Sprite) && wanted != typeof(AudioClip)) return null;
                var blank = wanted == typeof(Sprite) ? new Sprite { texture = new Texture2D(1, 1) } : wanted == typeof(Texture2D) ? new Texture2D(1, 1) : (Object)Activator.CreateInstance(wanted, true);
                blank.name = Path.GetFileName(path);
                return cache[path] = blank;
            }
            var json = JObject.Parse(File.ReadAllText(file));
            var typeName = (string)json["class"];
            var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null)
                ?? throw new InvalidOperationException($"Asset {path}: unknown type {typeName}");
            if (type == typeof(GameObject)) return cache[path] = Prefab(json, Path.GetFileName(path));
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = Path.GetFileName(path);
            cache[path] = asset;
            json.Remove("class");
            using (var reader = json.CreateReader()) serializer.Populate(reader, asset);
            if (asset is ScriptableObject) { Engine.Call(asset, "Awake"); Engine.Call(asset, "OnEnable"); }
            return asset;
        }

        /// <summary>A prefab: {"class": "UnityEngine.GameObject", "components": [{"class": ..., fields}], "children": {"name": {...}}},
        /// kept out of every scene until it is instantiated.</summary>
        static GameObject Prefab(JObject json, string name)
        {
            Engine.suspendAwake++;
            var go = new GameObject(name);
            Engine.suspendAwake--;
            Engine.roots.Remove(go);
            foreach (JObject c in json["components"] ?? new JArray())
            {
                var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType((string)c["class"])).First(t => t != null);
                var component = (Component)Activator.CreateInstance(type, true);
                go.Attach(component);
                c.Remove("class");
                using (var reader = c.CreateReader()) serializer.Populate(reader, component);
            }
            foreach (var child in (JObject)json["children"] ?? new JObject())
            {
                var childGo = Prefab((JObject)child.Value, child.Key);
                childGo.transform.parentT = go.transform;
                go.transform.children.Add(childGo.transform);
            }
            return go;
        }

        class AssetReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type t) => typeof(Object).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t);
            public override bool CanWrite => false;
            public override void WriteJson(JsonWriter w, object v, JsonSerializer s) => throw new NotSupportedException();
            public override object ReadJson(JsonReader reader, Type t, object existing, JsonSerializer s)
            {
                if (reader.TokenType == JsonToken.Null) return null;
                if (reader.TokenType == JsonToken.String) return LoadPath((string)reader.Value, t);
                var inline = (Object)Activator.CreateInstance(t, true);
                s.Populate(reader, inline);
                return inline;
            }
        }
    }
}
