/*
 * Wraps MessagePackSerializer in static helpers. The static constructor installs a composite
 * resolver as the global default before any helper runs. Resolvers are asked in the listed order,
 * so generated formatters take precedence over built-in, attribute-based and primitive-object
 * ones.
 */
using MessagePack;
using MessagePack.Resolvers;
using SharedLogic.Extensions;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace SharedLogic
{
    public class Serializer
    {
        static Serializer()
        {
            CompositeResolver.RegisterAndSetAsDefault
                    (
                        GeneratedResolver.Instance,
                        BuiltinResolver.Instance,
                        AttributeFormatterResolver.Instance,
                        PrimitiveObjectResolver.Instance
                    );
        }

        public static Task SerializeAsync<T>(Stream stream, T obj)
        {
            return MessagePackSerializer.SerializeAsync(stream, obj);
        }

        public static byte[] Serialize<T>(T obj)
        {
            return MessagePackSerializer.Serialize(obj);
        }

        /// <summary>
        /// SerializeUnsafe returns a segment of a buffer the serializer reuses, so the bytes are
        /// copied into an array of exactly Count length before a later call can overwrite them.
        /// </summary>
        public static byte[] SerializeUnsafe<T>(T obj)
        {
            var arraySegment = MessagePackSerializer.SerializeUnsafe(obj);
            var resultArray = new byte[arraySegment.Count];
            for (int i = 0; i < arraySegment.Count; i++)
            {
                resultArray[i] = arraySegment.Array[arraySegment.Offset + i];
            }
            return resultArray;
        }

        /// <summary>
        /// Writes straight from the reused buffer without copying; nothing is written when no array
        /// comes back.
        /// </summary>
        public static void SerializeUnsafeToStream<T>(T obj, Stream stream)
        {
            var arraySegment = MessagePackSerializer.SerializeUnsafe(obj);
            if (arraySegment.Array == null)
            {
                return;
            }
            stream.Write(arraySegment.Array, arraySegment.Offset, arraySegment.Count);
        }

        /// <summary>
        /// The hash covers exactly the bytes written to the stream; when no array comes back,
        /// nothing is written and hash is 0.
        /// </summary>
        public static void SerializeUnsafeToStream<T>(T obj, Stream stream, out int hash)
        {
            var arraySegment = MessagePackSerializer.SerializeUnsafe(obj);
            if (arraySegment.Array == null)
            {
                hash = 0;
                return;
            }

            stream.Write(arraySegment.Array, arraySegment.Offset, arraySegment.Count);
            hash = HashHelper.ComputeHash(arraySegment.Array, arraySegment.Offset, arraySegment.Count);
        }

        public static T Deserialize<T>(byte[] data)
        {
            return MessagePackSerializer.Deserialize<T>(data);
        }
    }
}
