// Stand-in for the Unity engine's JsonUtility, through Newtonsoft.Json with Unity's rules: public fields and
// [SerializeField] private fields (not [NonSerialized], no properties, no dictionaries), lists replaced on read.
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
        class UnityRulesResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var list = new List<MemberInfo>();
                var seen = new HashSet<string>();
                for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                        if (Object.IsSerialized(f) && !typeof(Object).IsAssignableFrom(f.FieldType) && seen.Add(f.Name)) list.Add(f);
                return list;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                p.Ignored = false;
                p.PropertyName = member.Name;
                return p;
            }

            protected override JsonContract CreateContract(Type objectType)
            {
                if (objectType.IsPrimitive || objectType == typeof(string) || objectType.IsEnum || objectType.IsArray
                    || typeof(System.Collections.IList).IsAssignableFrom(objectType) || objectType == typeof(decimal)
                    || objectType == typeof(DateTime) || objectType == typeof(Guid) || objectType == typeof(TimeSpan) || objectType == typeof(object))
                    return base.CreateContract(objectType);
                if (objectType.IsGenericType && objectType.GetGenericTypeDefinition() == typeof(Nullable<>)) return base.CreateContract(objectType);
                var c = CreateObjectContract(objectType);
                if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
                {
                    c.OnSerializingCallbacks.Add((o, ctx) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                    c.OnDeserializedCallbacks.Add((o, ctx) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
                }
                return c;
            }
        }

        static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityRulesResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            NullValueHandling = NullValueHandling.Include,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            Error = (s, e) =>
            {
                // Malformed JSON or a value of the wrong type only logs a warning here and reading
                // carries on, unlike Unity's JsonUtility, which throws ArgumentException on a
                // parse error.
                Debug.LogWarning("JsonUtility: " + e.ErrorContext.Error.Message);
                e.ErrorContext.Handled = true;
            }
        };

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            // A text asset here stands for a serialized asset: its JSON is its text.
            if (obj is TextAsset t) return t.text;
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_Settings);
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            // Top-level arrays and primitives are read like any other type here, unlike Unity's
            // JsonUtility, which accepts only a JSON object for a plain class or struct.
            return JsonConvert.DeserializeObject(json, type, s_Settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            JsonConvert.PopulateObject(json, objectToOverwrite, s_Settings);
        }
    }
}
