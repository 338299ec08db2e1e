/*
 * Claims every type for Newtonsoft.Json: writing goes straight to the serializer, and reading
 * loads a JSON object and deserializes it again from a fresh reader.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Eclipse.Logbook.Types;

namespace Eclipse.Logbook.Data.Converters
{
    public class JsonEntityConverter: JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }
        public override object ReadJson(JsonReader reader, Type objectType, Object existingValue, JsonSerializer serializer)
        {
            // JObject.Load requires the reader to be on a JSON object, so arrays or plain values
            // fail here.
            var jObject = JObject.Load(reader);

            if (typeof(TimelineValueBase).IsAssignableFrom(objectType))
            {
                var typeName = jObject[typeof(TimelineValueBase).GetProperty("SettingType").Name].ToString();
            }
            return serializer.Deserialize(jObject.CreateReader());
        }
        public override bool CanConvert(Type objectType)
        {
            return true;
        }
    }
}
