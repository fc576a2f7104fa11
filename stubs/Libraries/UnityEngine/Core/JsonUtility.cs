// Stand-in for Unity's JsonUtility (UnityEngine), on Newtonsoft.Json: fields only (public or [SerializeField]), unknown keys ignored.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        sealed class UnityFieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                // Dictionary fields are written and read through Newtonsoft here, while Unity's
                // JsonUtility skips them.
                var list = new List<MemberInfo>();
                for (var t = objectType; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(JsonIgnoreAttribute), true))
                            list.Add(f);
                return list;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                // Making every field writable lets readonly fields be filled, while Unity's
                // JsonUtility leaves readonly fields out entirely.
                p.Readable = p.Writable = true;
                return p;
            }
        }

        /// <summary>
        /// A field of an Object type: a string in the JSON is a Resources path (Resources.Load(path, fieldType)),
        /// a JSON object fills a new ScriptableObject of the field's type. Written as {"instanceID": id}, as Unity.
        /// </summary>
        sealed class ObjectRefConverter : JsonConverter
        {
            public override bool CanConvert(Type t) { return typeof(Object).IsAssignableFrom(t); }
            public override object ReadJson(JsonReader reader, Type t, object existing, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.String) return Resources.Load((string)reader.Value, t);
                if (reader.TokenType == JsonToken.StartObject && typeof(ScriptableObject).IsAssignableFrom(t) && !t.IsAbstract)
                {
                    var so = (ScriptableObject)Copier.NewInstance(t);
                    serializer.Populate(reader, so);
                    return so;
                }
                reader.Skip();
                return null;
            }
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("instanceID");
                writer.WriteValue(((Object)value).GetInstanceID());
                writer.WriteEndObject();
            }
        }

        /// <summary>Unity-like settings: fields only, lists and arrays replaced rather than appended to.</summary>
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldsResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            Converters = { new ObjectRefConverter() },
        };

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            // Newtonsoft also accepts a top-level array or primitive here, while Unity's FromJson
            // throws an ArgumentException when the JSON does not represent an object type.
            try { return JsonConvert.DeserializeObject(json, type, Settings); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            try { JsonConvert.PopulateObject(json, objectToOverwrite, Settings); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }
        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Settings);
        }
    }
}
