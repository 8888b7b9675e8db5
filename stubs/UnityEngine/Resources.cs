// Stand-in for the game engine (Unity): Resources, JsonUtility and the field copying of Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    /// <summary>
    /// Reads Assets/Resources/&lt;path&gt;.* once and caches it: text is a TextAsset, a JSON file whose
    /// m_Script names a ScriptableObject class is that asset, a .wav is an AudioClip. Prefabs are
    /// registered by the host under their path. Sprites are blank placeholders named by their path.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static void Register(string path, Object asset)
        {
            asset.name = asset.name ?? Path.GetFileName(path);
            cache[path] = asset;
        }

        internal static void Clear() => cache.Clear();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type type)
        {
            if (string.IsNullOrEmpty(path)) return null;
            if (cache.TryGetValue(path, out var cached) && type.IsInstanceOfType(cached)) return cached;
            var asset = Read(path, type);
            if (asset != null) cache[path] = asset;
            return asset;
        }

        static Object Read(string path, Type type)
        {
            // A placeholder sprite comes back even when no file exists for the path; Unity's
            // Resources.Load gives null when nothing is found.
            if (type == typeof(Sprite)) return new Sprite { name = path };
            string dir = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(dir)
                ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault()
                : null;
            if (file == null) return null;
            if (file.EndsWith(".wav")) return new AudioClip { name = path, length = WavLength(File.ReadAllBytes(file)) };
            string text = File.ReadAllText(file);
            if (type != typeof(TextAsset) && file.EndsWith(".json") && JsonNode.Parse(text) is JsonObject json && json["m_Script"] != null)
            {
                var scriptType = Serializer.FindType((string)json["m_Script"]);
                var asset = (ScriptableObject)Activator.CreateInstance(scriptType, true);
                asset.name = Path.GetFileName(path);
                Serializer.Fill(asset, json);
                return asset;
            }
            return new TextAsset(text) { name = Path.GetFileName(path) };
        }

        /// <summary>Seconds of a PCM WAV: the data chunk's size over the byte rate in the fmt chunk.</summary>
        static float WavLength(byte[] wav)
        {
            int byteRate = BitConverter.ToInt32(wav, 28);
            for (int i = 12; i + 8 <= wav.Length; i += 8 + BitConverter.ToInt32(wav, i + 4))
                if (wav[i] == 'd' && wav[i + 1] == 'a' && wav[i + 2] == 't' && wav[i + 3] == 'a')
                    return BitConverter.ToInt32(wav, i + 4) / (float)byteRate;
            return 0f;
        }

        /// <summary>
        /// Does nothing and returns nothing here, and cached assets stay until Clear; Unity frees
        /// the assets that are no longer referenced and returns an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) => Serializer.ToNode(obj, obj.GetType()).ToJsonString();

        public static T FromJson<T>(string json) => (T)Serializer.FromNode(JsonNode.Parse(json), typeof(T));
    }

    /// <summary>The engine's serialization: public and [SerializeField] fields, no delegates or [NonSerialized].</summary>
    internal static class Serializer
    {
        internal static Type FindType(string name) =>
            AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        yield return f;
        }

        static bool IsValue(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal);

        internal static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (var f in Fields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), f.FieldType, map));
        }

        static object Copy(object value, Type type, Dictionary<object, object> map)
        {
            // A null field stays null in the copy; Unity's serializer does not keep null in a
            // field of a [Serializable] class type and gives the clone a new instance instead.
            if (value == null || IsValue(value.GetType())) return value;
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), null, map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Copy(item, null, map));
                return copy;
            }
            var t = value.GetType();
            if (!t.IsValueType && !t.IsDefined(typeof(SerializableAttribute))) return value;
            var result = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(value, result, map);
            return result;
        }

        internal static JsonNode ToNode(object value, Type type)
        {
            switch (value)
            {
                case null: return null;
                case string s: return JsonValue.Create(s);
                case bool b: return JsonValue.Create(b);
                case Enum e: return JsonValue.Create(Convert.ToInt32(e));
                case int i: return JsonValue.Create(i);
                case float f: return JsonValue.Create(f);
                case double d: return JsonValue.Create(d);
                // Unity's JsonUtility writes an object reference as an instance ID; here the
                // object's name is written, and FromNode reads it back through Resources.Load.
                case Object o: return JsonValue.Create(o.name);
                case IList list:
                    var array = new JsonArray();
                    foreach (var item in list) array.Add(ToNode(item, item?.GetType()));
                    return array;
            }
            var obj = new JsonObject();
            foreach (var f in Fields(value.GetType())) obj[f.Name] = ToNode(f.GetValue(value), f.FieldType);
            return obj;
        }

        internal static void Fill(object target, JsonObject json)
        {
            foreach (var f in Fields(target.GetType()))
                if (json.ContainsKey(f.Name)) f.SetValue(target, FromNode(json[f.Name], f.FieldType));
        }

        internal static object FromNode(JsonNode node, Type type)
        {
            if (node == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string)) return node.ToString();
            if (typeof(Object).IsAssignableFrom(type)) return Resources.Load((string)node, type);
            if (type.IsEnum) return Enum.ToObject(type, (int)node);
            if (type == typeof(bool)) return (bool)node;
            if (type.IsPrimitive) return Convert.ChangeType(node.GetValue<double>(), type);
            if (type.IsArray)
            {
                var items = node.AsArray();
                var array = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(FromNode(items[i], type.GetElementType()), i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in node.AsArray()) list.Add(FromNode(item, type.GetGenericArguments()[0]));
                return list;
            }
            object result = Activator.CreateInstance(type, true);
            Fill(result, node.AsObject());
            return result;
        }
    }
}
