using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Odoo.Data
{
    public static class Helper
    {
        /// <summary>
        /// The id of a many2one field: Odoo sends [id, "name"], or false when it is empty.
        /// </summary>
        public static long? GetId(object field)
        {
            switch (field)
            {
                case JArray array when array.Count > 0:
                    return array[0].ToObject<long>();
                case JValue value when value.Type == JTokenType.Integer:
                    return value.ToObject<long>();
                case long id:
                    return id;
                case int id:
                    return id;
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Reads a text field that Odoo sends as false when it is empty: false becomes null.
    /// </summary>
    public class FalseAsNullConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(string);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            => reader.TokenType == JsonToken.Boolean ? null : reader.Value?.ToString();

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => writer.WriteValue(value);
    }
}
