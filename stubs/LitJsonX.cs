// Stand-in for LitJsonX (a LitJson build): JsonMapper and JsonData, handed on to Newtonsoft.Json.
// Like LitJson it writes public fields and properties (no private ones) and reads them back.
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LitJsonX
{
    public static class JsonMapper
    {
        public static T ToObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }
    }

    /// <summary>A parsed JSON value of any shape, read by key and cast to int or string.</summary>
    [JsonConverter(typeof(JsonData.Converter))]
    public class JsonData
    {
        readonly JToken token;

        JsonData(JToken token)
        {
            this.token = token;
        }

        /// <summary>The member of an object; null when the object has no such key.</summary>
        public JsonData this[string key]
        {
            get
            {
                JToken member = ((JObject)token)[key];
                return member == null ? null : new JsonData(member);
            }
        }

        public static explicit operator int(JsonData data)
        {
            return (int)data.token;
        }

        public static explicit operator string(JsonData data)
        {
            return data == null ? null : (string)data.token;
        }

        class Converter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(JsonData);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                return new JsonData(JToken.Load(reader));
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                ((JsonData)value).token.WriteTo(writer);
            }
        }
    }
}
