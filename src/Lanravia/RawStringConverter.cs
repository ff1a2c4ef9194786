/*
 * Newtonsoft.Json converter for string members. Reading gives null for a JSON null and otherwise
 * the token's value passed through Convert.ToString; writing emits the string as given.
 */
using Newtonsoft.Json;
using System;

namespace Lanravia
{
    /// <summary>
    /// 字符串原样读写（不做编码转换）
    /// </summary>
    public class RawStringConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(string);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            => reader.TokenType == JsonToken.Null ? null : Convert.ToString(reader.Value);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => writer.WriteValue((string)value);
    }
}
