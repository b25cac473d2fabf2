// Stand-in for the Unity engine (UnityEngine): Resources reads the game's data from Resources/<path>.json, and
// JsonUtility follows Unity's serialization rules, through Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>The folder that holds the game's data; by default Resources/ beside the program.</summary>
        public static string RootPath = Path.Combine(AppContext.BaseDirectory, "Resources");

        static Dictionary<string, Object> sAssets = new Dictionary<string, Object>();

        static string Key(string path) { return path.Replace('\\', '/').Trim('/'); }

        /// <summary>Puts an object the host built (a prefab) under a path.</summary>
        public static void Add(string path, Object asset) { sAssets[Key(path)] = asset; }

        internal static void Clear() { sAssets.Clear(); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        /// <summary>One object per path; a component type resolves to that component on the prefab at the path.</summary>
        public static Object Load(string path, Type type)
        {
            string key = Key(path);
            Object asset;
            if (!sAssets.TryGetValue(key, out asset))
            {
                string file = Path.Combine(RootPath, key + ".json");
                if (!File.Exists(file)) return null;
                asset = (Object)JsonUtility.FromJson(File.ReadAllText(file), type);
                asset.name = Path.GetFileName(key);
                sAssets[key] = asset;
            }
            if (type.IsInstanceOfType(asset)) return asset;
            var prefab = asset as GameObject;
            return prefab != null && typeof(Component).IsAssignableFrom(type) ? prefab.GetComponent(type) : null;
        }

        public static T[] LoadAll<T>(string folder) where T : Object
        {
            var dir = Path.Combine(RootPath, Key(folder));
            if (!Directory.Exists(dir)) return new T[0];
            var files = Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories);
            Array.Sort(files, StringComparer.Ordinal);
            return files.Select(f => Load<T>(Path.ChangeExtension(Path.GetRelativePath(RootPath, f), null)))
                        .Where(a => a != null).ToArray();
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerSettings sSettings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContract(),
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj, sSettings); }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        internal static object FromJson(string json, Type type)
        {
            var obj = Activator.CreateInstance(type, true);
            JsonConvert.PopulateObject(json, obj, sSettings);
            Fill(obj, 0);
            return obj;
        }

        /// <summary>Public fields and [SerializeField] private ones, of serializable types.</summary>
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))
                        yield return f;
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
        }

        static bool IsPlainClass(Type t) { return t.IsClass && t != typeof(string) && !typeof(Object).IsAssignableFrom(t); }

        /// <summary>Arrays, lists and serializable-class fields are never left null after reading.</summary>
        static void Fill(object obj, int depth)
        {
            if (depth > 7) return;
            foreach (var f in Fields(obj.GetType()))
            {
                var t = f.FieldType;
                var value = f.GetValue(obj);
                if (value == null && IsPlainClass(t))
                {
                    value = t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t, true);
                    f.SetValue(obj, value);
                }
                var items = value as System.Collections.IEnumerable;
                if (items != null && !(value is string))
                {
                    foreach (var item in items) if (item != null && IsPlainClass(item.GetType())) Fill(item, depth + 1);
                }
                else if (value != null && IsPlainClass(t)) Fill(value, depth + 1);
            }
        }

        class UnityContract : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return Fields(objectType).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                var t = ((FieldInfo)member).FieldType;
                if (typeof(Object).IsAssignableFrom(t)) p.Converter = AssetReference.Instance;
                else if (t.IsArray && typeof(Object).IsAssignableFrom(t.GetElementType())) p.ItemConverter = AssetReference.Instance;
                return p;
            }
        }

        /// <summary>A field that references an asset holds that asset's Resources path.</summary>
        class AssetReference : JsonConverter
        {
            public static readonly AssetReference Instance = new AssetReference();

            public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var path = reader.Value as string;
                return string.IsNullOrEmpty(path) ? null : Resources.Load(path, objectType);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { writer.WriteNull(); }
        }
    }
}
