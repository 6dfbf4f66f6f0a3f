// Stand-in for the Unity engine: how JsonUtility reads a text field. As in Unity, an object or a list given for a text
// field is passed over (the field keeps its value) instead of failing the whole read.
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
    internal sealed class UnityStringConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(string);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                case JsonToken.StartArray:
                    reader.Skip();
                    return existingValue;
                default:
                    return serializer.Deserialize(reader, objectType);
            }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue((string)value);
        }
    }
}
