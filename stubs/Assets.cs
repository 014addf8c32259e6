// Stand-in for Unity's assets and their loaders: Texture2D with real pixels, Sprite, Material,
// TextAsset, Resources, JsonUtility (through Newtonsoft.Json), Animator parameters and Input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        private readonly Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public int width { get; }
        public int height { get; }

        /// <summary>
        /// Out-of-range coordinates are always clamped here; Unity clamps or repeats them by the
        /// texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) => pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && x < width && y >= 0 && y < height) pixels[y * width + x] = color;
        }

        /// <summary>
        /// Empty in this stub, where Unity's Apply uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        /// <summary>
        /// The rect and pivot are ignored here; Unity uses them to cut the sprite from the texture
        /// and to place its origin.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, name = texture.name };
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        /// <summary>
        /// Only the name and the float values carry over here, where Unity's copy takes all of the
        /// source's properties and its shader.
        /// </summary>
        public Material(Material source)
        {
            if (ReferenceEquals(source, null)) return;
            name = source.name;
            foreach (var pair in source.floats) floats[pair.Key] = pair.Value;
        }

        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0f;
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;
        public string text { get; }
    }

    public class Animator : Behaviour
    {
        private readonly SortedDictionary<string, bool> bools = new SortedDictionary<string, bool>();
        public IReadOnlyDictionary<string, bool> Bools => bools;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
    }

    public static class Resources
    {
        /// <summary>The assets that the host put in Resources.</summary>
        public static T[] LoadAll<T>(string path) where T : Object => Host.Assets.OfType<T>().ToArray();

        /// <summary>A text asset is read from the Resources folder shipped beside the program.</summary>
        public static T Load<T>(string path) where T : Object
        {
            var found = Host.Assets.OfType<T>().FirstOrDefault(a => a.name == path);
            if (found != null || typeof(T) != typeof(TextAsset)) return found;
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            foreach (var ext in new[] { ".json", ".txt" })
                if (File.Exists(Path.Combine(folder, path + ext)))
                    return (T)(Object)new TextAsset(File.ReadAllText(Path.Combine(folder, path + ext))) { name = path };
            return null;
        }
    }

    /// <summary>Public and [SerializeField] fields; Unity objects as {"instanceID":N}.</summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            Converters = { new ObjectReferenceConverter() }
        };

        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, settings);
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);

        private class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type type) =>
                Host.SerializedFields(type).Cast<MemberInfo>().ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                return p;
            }
        }

        private class ObjectReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("instanceID");
                writer.WriteValue(value is Object o && o ? o.GetInstanceID() : 0);
                writer.WriteEndObject();
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var token = JToken.Load(reader);
                var id = token.Type == JTokenType.Object ? (int?)token["instanceID"] ?? 0 : 0;
                var found = Object.FindById(id);
                return objectType.IsInstanceOfType(found) ? found : null;
            }
        }
    }

    public static class Input
    {
        /// <summary>
        /// Settable in this stub, unlike Unity's read-only property; EventSystem.Pointer moves it
        /// onto the handler's position.
        /// </summary>
        public static Vector3 mousePosition { get; set; }
        public static bool GetButtonDown(string buttonName) => Host.pressed.Contains(buttonName);
    }
}
