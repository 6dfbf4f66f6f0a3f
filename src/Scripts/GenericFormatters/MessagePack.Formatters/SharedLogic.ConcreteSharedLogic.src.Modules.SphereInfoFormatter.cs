/*
 * Writes a SphereInfo as a two-element MessagePack array and reads it back. The Seed sits at index
 * 0 and IslandObjects at index 1, and the IslandObjects array is handed to whatever formatter the
 * resolver supplies for IslandObject[]. Serialize and Deserialize must agree on this index order,
 * because the array is keyed by position and not by name. A null SphereInfo becomes a single nil
 * value.
 */
using MessagePack;
using MessagePack.Formatters;
using MessagePack.Resolvers;
using SharedLogic.ConcreteSharedLogic.src.Modules;

namespace MessagePack.Formatters.SharedLogic.ConcreteSharedLogic.src.Modules
{
    #pragma warning disable 618
    #pragma warning disable 612
    #pragma warning disable 414
    #pragma warning disable 168

    public sealed class SphereInfoFormatter : IMessagePackFormatter<global::SharedLogic.ConcreteSharedLogic.src.Modules.SphereInfo>
    {
        public SphereInfoFormatter()
        {
        }

        /// <summary>
        /// Returns the number of bytes written from offset onward, not the new offset; bytes may be
        /// replaced with a larger buffer through the ref parameter.
        /// </summary>
        public int Serialize(ref byte[] bytes, int offset, global::SharedLogic.ConcreteSharedLogic.src.Modules.SphereInfo value, global::MessagePack.IFormatterResolver formatterResolver)
        {
            if (value == null)
            {
                return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
            }
            
            var startOffset = offset;
            // The header promises exactly two elements, so exactly two values must follow.
            offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, 2);
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.Seed);
            offset += formatterResolver.GetFormatterWithVerify<global::SharedLogic.ConcreteSharedLogic.src.Modules.IslandObject[]>().Serialize(ref bytes, offset, value.IslandObjects, formatterResolver);
            return offset - startOffset;
        }

        public global::SharedLogic.ConcreteSharedLogic.src.Modules.SphereInfo Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
        {
            // A nil marker takes one byte, so readSize is 1 and no array header is read.
            if (MessagePackBinary.IsNil(bytes, offset))
            {
                readSize = 1;
                return null;
            }

            var startOffset = offset;
            // The element count comes from the data and may differ from 2.
            var length = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
            offset += readSize;
            
            var __Seed__ = default(int);
            var __IslandObjects__ = default(global::SharedLogic.ConcreteSharedLogic.src.Modules.IslandObject[]);
            
            // Elements are matched by position. With three elements, index 2 is skipped through
            // ReadNextBlock. With one element, IslandObjects keeps its default of null.
            for (int i = 0; i < length; i++)
            {
                var key = i;
                
                switch (key)
                {
                    case 0:
                        __Seed__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 1:
                        __IslandObjects__ = formatterResolver.GetFormatterWithVerify<global::SharedLogic.ConcreteSharedLogic.src.Modules.IslandObject[]>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    default:
                        readSize = global::MessagePack.MessagePackBinary.ReadNextBlock(bytes, offset);
                        break;
                }
                // Each branch leaves the bytes it consumed in readSize, which moves offset to the
                // next element.
                offset += readSize;
            }
            
            // readSize now reports the whole array, header included, to the caller.
            readSize = offset - startOffset;
            
            // The object is built only after every element is read, through its parameterless
            // constructor and settable properties.
            var ____result = new global::SharedLogic.ConcreteSharedLogic.src.Modules.SphereInfo();
            ____result.Seed = __Seed__;
            ____result.IslandObjects = __IslandObjects__;
            return ____result;
        }
    }

}
