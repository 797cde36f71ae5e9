// Stand-in for the JsonFx.Json library, handing on to Newtonsoft.Json: public fields and public get/set
// properties, members marked [JsonIgnore] left out, enums written as names; untyped objects and arrays read
// back as Hashtable and ArrayList.
using System;
using System.Collections;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class JsonIgnore : Attribute { }

    public static class JsonWriter
    {
        public static string Serialize(object value) { return JsonConvert.SerializeObject(value, JsonFxSettings.Settings); }
    }

    public static class JsonReader
    {
        public static T Deserialize<T>(string value) { return JsonConvert.DeserializeObject<T>(value, JsonFxSettings.Settings); }
    }

    static class JsonFxSettings
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new Resolver(),
            DateParseHandling = DateParseHandling.None,
            Converters = { new StringEnumConverter(), new UntypedConverter() },
        };

        class Resolver : DefaultContractResolver
        {
            protected override System.Collections.Generic.List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                System.Collections.Generic.List<MemberInfo> members = new System.Collections.Generic.List<MemberInfo>();
                foreach (MemberInfo m in objectType.GetMembers(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (m.IsDefined(typeof(JsonIgnore), true)) continue;
                    PropertyInfo p = m as PropertyInfo;
                    if (m is FieldInfo && !((FieldInfo)m).IsInitOnly) members.Add(m);
                    else if (p != null && p.GetIndexParameters().Length == 0 && p.GetGetMethod() != null && p.GetSetMethod() != null) members.Add(m);
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }
        }

        /// <summary>Values typed object or Hashtable: objects become Hashtable, arrays ArrayList.</summary>
        class UntypedConverter : JsonConverter
        {
            public override bool CanWrite { get { return false; } }
            public override bool CanConvert(Type t) { return t == typeof(object) || t == typeof(Hashtable) || t == typeof(ArrayList); }
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer serializer) { throw new NotSupportedException(); }
            public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type t, object existing, JsonSerializer serializer)
            {
                return Plain(JToken.Load(reader));
            }

            static object Plain(JToken token)
            {
                switch (token.Type)
                {
                    case JTokenType.Object:
                        Hashtable table = new Hashtable();
                        foreach (JProperty p in ((JObject)token).Properties()) table[p.Name] = Plain(p.Value);
                        return table;
                    case JTokenType.Array:
                        ArrayList list = new ArrayList();
                        foreach (JToken item in (JArray)token) list.Add(Plain(item));
                        return list;
                    case JTokenType.Integer:
                        long n = token.Value<long>();
                        return n >= int.MinValue && n <= int.MaxValue ? (object)(int)n : n;
                    default:
                        return ((JValue)token).Value;
                }
            }
        }
    }
}
