// Stand-in for the Unity engine: UnityEngine.LayerMask. In text (prefab files, JSON) it is the number of its bits.
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
    [JsonConverter(typeof(BitsConverter))]
    public struct LayerMask
    {
        private int _mask;

        public int value
        {
            get { return _mask; }
            set { _mask = value; }
        }

        public static implicit operator int(LayerMask mask) { return mask._mask; }
        public static implicit operator LayerMask(int mask) { return new LayerMask { _mask = mask }; }

        private sealed class BitsConverter : JsonConverter<LayerMask>
        {
            public override void WriteJson(JsonWriter writer, LayerMask mask, JsonSerializer serializer)
            {
                writer.WriteValue(mask._mask);
            }

            public override LayerMask ReadJson(JsonReader reader, Type objectType, LayerMask existingValue, bool hasExistingValue,
                JsonSerializer serializer)
            {
                return Convert.ToInt32(reader.Value);
            }
        }
    }
}
