/*
 * Converts networking and save-data records to and from MessagePack arrays whose elements sit at
 * fixed positions. Each Serialize writes an array header with the field count, then every field in
 * index order, and returns the number of bytes it wrote. Each Deserialize reads the header and
 * assigns elements to fields by index. It skips any extra element with ReadNextBlock and leaves
 * missing ones at their default. Because fields match only by position, the write order in
 * Serialize and the case numbers in Deserialize must change together. The formatters for
 * CmdResponse, CommandData and StructSaveData reject nil input, while those for SaveDeltaStruct
 * and SaveData round-trip null as a single nil byte.
 */
using ConcreteSharedLogic.src.Items;
using MessagePack;
using MessagePack.Formatters;
using Networking;
using SharedLogic;
using SharedLogic.ConcreteSharedLogic.src;
using System;


namespace MessagePack.Formatters.Networking
{
    /// <summary>
    /// CmdResponse is encoded as six elements in this order: Time, Token, Version, Command, Status,
    /// Data.
    /// </summary>
    public sealed class CmdResponseFormatter : IMessagePackFormatter<global::Networking.CmdResponse>
    {
        public CmdResponseFormatter()
        {
        }

        /// <summary>
        /// No nil marker is written here, so every CmdResponse becomes a full array; offset
        /// advances by each write's returned size so the next field lands right after the previous
        /// one.
        /// </summary>
        public int Serialize(ref byte[] bytes, int offset, global::Networking.CmdResponse value, global::MessagePack.IFormatterResolver formatterResolver)
        {
            int startOffset = offset;
            // The count written here must equal the number of fields written below; a fixed array
            // header takes one byte and covers counts up to 15 only.
            offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, 6);
            offset += global::MessagePack.MessagePackBinary.WriteInt64(ref bytes, offset, value.Time);
            offset += formatterResolver.GetFormatterWithVerify<string>().Serialize(ref bytes, offset, value.Token, formatterResolver);
            offset += global::MessagePack.MessagePackBinary.WriteInt16(ref bytes, offset, value.Version);
            // Command and Status are written by the formatters the resolver supplies for their
            // enum types, not by a direct integer write.
            offset += formatterResolver.GetFormatterWithVerify<global::Networking.CommandsCodes>().Serialize(ref bytes, offset, value.Command, formatterResolver);
            offset += formatterResolver.GetFormatterWithVerify<global::Networking.ResponseStatus>().Serialize(ref bytes, offset, value.Status, formatterResolver);
            offset += formatterResolver.GetFormatterWithVerify<global::System.Byte[]>().Serialize(ref bytes, offset, value.Data, formatterResolver);
            // Returns only the bytes this value used, which the caller adds to its own offset.
            return offset - startOffset;
        }

        public global::Networking.CmdResponse Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
        {
            // A nil cannot become a CmdResponse value and no null can be returned, so this throws
            // instead.
            if (global::MessagePack.MessagePackBinary.IsNil(bytes, offset))
            {
                throw new InvalidOperationException("typecode is null, struct not supported");
            }
            var startOffset = offset;
            // The element count comes from the data rather than being assumed to be 6, so shorter
            // or longer arrays still parse.
            var length = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
            offset += readSize;

            // Locals start at their defaults, so a field whose index lies past length stays
            // default; for example, a 4-element array fills Time, Token, Version and Command and
            // leaves Status and Data at their defaults.
            var __Time__ = default(System.Int64);
            var __Token__ = default(string);
            var __Version__ = default(System.Int16);
            var __Command__ = default(global::Networking.CommandsCodes);
            var __Status__ = default(global::Networking.ResponseStatus);
            var __Data__ = default(System.Byte[]);

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        __Time__ = global::MessagePack.MessagePackBinary.ReadInt64(bytes, offset, out readSize);
                        break;
                    case 1:
                        __Token__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 2:
                        __Version__ = global::MessagePack.MessagePackBinary.ReadInt16(bytes, offset, out readSize);
                        break;
                    case 3:
                        __Command__ = formatterResolver.GetFormatterWithVerify<global::Networking.CommandsCodes>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 4:
                        __Status__ = formatterResolver.GetFormatterWithVerify<global::Networking.ResponseStatus>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 5:
                        __Data__ = formatterResolver.GetFormatterWithVerify<global::System.Byte[]>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    // Elements past index 5 are skipped whole, including any nested content, so
                    // their bytes are consumed without being read as fields.
                    default:
                        readSize = global::MessagePack.MessagePackBinary.ReadNextBlock(bytes, offset);
                        break;
                }
                // Every case sets readSize to the bytes it consumed, so offset always lands on the
                // start of the next element.
                offset += readSize;
            }

            // Reports the total bytes used, header included, through the out parameter.
            readSize = offset - startOffset;

            // The object is built only after the whole array has been read, so an exception
            // partway through returns nothing partly filled.
            var ____result = new global::Networking.CmdResponse();
            ____result.Time = __Time__;
            ____result.Token = __Token__;
            ____result.Version = __Version__;
            ____result.Command = __Command__;
            ____result.Status = __Status__;
            ____result.Data = __Data__;
            return ____result;
        }
    }
}

namespace MessagePack.Formatters.ConcreteSharedLogic.src
{
    /// <summary>
    /// SaveDeltaStruct is encoded as three elements: OwnHash, HashAppliedTo, Data.
    /// </summary>
    public sealed class SaveDeltaStructFormatter : IMessagePackFormatter<global::ConcreteSharedLogic.src.SaveDeltaStruct>
    {
        public SaveDeltaStructFormatter()
        {
        }

        public int Serialize(ref byte[] bytes, int offset, global::ConcreteSharedLogic.src.SaveDeltaStruct value, global::MessagePack.IFormatterResolver formatterResolver)
        {
            // A null reference is written as a single nil byte instead of an array.
            if (value == null)
            {
                return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
            }

            int startOffset = offset;
            offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, 3);
            // Both hashes are written as 32-bit integers and read back with ReadInt32, so both
            // sides must keep that width.
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.OwnHash);
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.HashAppliedTo);
            offset += formatterResolver.GetFormatterWithVerify<global::System.Byte[]>().Serialize(ref bytes, offset, value.Data, formatterResolver);
            return offset - startOffset;
        }

        public global::ConcreteSharedLogic.src.SaveDeltaStruct Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
        {
            // Nil takes exactly one byte, so readSize is 1 and null is returned, matching what
            // Serialize writes for null.
            if (global::MessagePack.MessagePackBinary.IsNil(bytes, offset))
            {
                readSize = 1;
                return null;
            }

            var startOffset = offset;
            var length = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
            offset += readSize;

            var __OwnHash__ = default(System.Int32);
            var __HashAppliedTo__ = default(System.Int32);
            var __Data__ = default(global::System.Byte[]);

            // Index 0 is OwnHash, 1 is HashAppliedTo and 2 is Data; anything further is skipped,
            // and missing elements stay default.
            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        __OwnHash__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 1:
                        __HashAppliedTo__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 2:
                        __Data__ = formatterResolver.GetFormatterWithVerify<global::System.Byte[]>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    default:
                        readSize = global::MessagePack.MessagePackBinary.ReadNextBlock(bytes, offset);
                        break;
                }
                offset += readSize;
            }

            readSize = offset - startOffset;

            var ____result = new global::ConcreteSharedLogic.src.SaveDeltaStruct();
            ____result.OwnHash = __OwnHash__;
            ____result.HashAppliedTo = __HashAppliedTo__;
            ____result.Data = __Data__;
            return ____result;
        }
    }
}

namespace MessagePack.Formatters.SharedLogic.Core
{
    /// <summary>
    /// CommandData is encoded as four elements in order PlayerId, CommandId, CommandNumber, Params.
    /// </summary>
    public sealed class CommandDataFormatter : IMessagePackFormatter<global::SharedLogic.Core.CommandData>
    {
        public CommandDataFormatter()
        {
        }

        public int Serialize(ref byte[] bytes, int offset, global::SharedLogic.Core.CommandData value, global::MessagePack.IFormatterResolver formatterResolver)
        {
            int startOffset = offset;
            offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, 4);
            offset += global::MessagePack.MessagePackBinary.WriteInt64(ref bytes, offset, value.PlayerId);
            // CommandId is written as an unsigned 16-bit value and read back with ReadUInt16, so
            // its type must match on both sides.
            offset += global::MessagePack.MessagePackBinary.WriteUInt16(ref bytes, offset, value.CommandId);
            offset += global::MessagePack.MessagePackBinary.WriteInt64(ref bytes, offset, value.CommandNumber);
            offset += formatterResolver.GetFormatterWithVerify<global::System.Byte[]>().Serialize(ref bytes, offset, value.Params, formatterResolver);
            return offset - startOffset;
        }

        public global::SharedLogic.Core.CommandData Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
        {
            // Nil is rejected with an exception, as for CmdResponse, because this Deserialize
            // never returns null.
            if (global::MessagePack.MessagePackBinary.IsNil(bytes, offset)) { throw new InvalidOperationException("typecode is null, struct not supported"); }

            var startOffset = offset;
            var length = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
            offset += readSize;

            var __PlayerId__ = default(System.Int64);
            var __CommandId__ = default(System.UInt16);
            var __CommandNumber__ = default(System.Int64);
            var __Params__ = default(global::System.Byte[]);

            // The positions here mirror the write order above: PlayerId, CommandId, CommandNumber,
            // then Params.
            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        __PlayerId__ = global::MessagePack.MessagePackBinary.ReadInt64(bytes, offset, out readSize);
                        break;
                    case 1:
                        __CommandId__ = global::MessagePack.MessagePackBinary.ReadUInt16(bytes, offset, out readSize);
                        break;
                    case 2:
                        __CommandNumber__ = global::MessagePack.MessagePackBinary.ReadInt64(bytes, offset, out readSize);
                        break;
                    case 3:
                        __Params__ = formatterResolver.GetFormatterWithVerify<global::System.Byte[]>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    default:
                        readSize = global::MessagePack.MessagePackBinary.ReadNextBlock(bytes, offset);
                        break;
                }
                offset += readSize;
            }

            readSize = offset - startOffset;

            var ____result = new global::SharedLogic.Core.CommandData();
            ____result.PlayerId = __PlayerId__;
            ____result.CommandId = __CommandId__;
            ____result.CommandNumber = __CommandNumber__;
            ____result.Params = __Params__;
            return ____result;
        }
    }
}

namespace MessagePack.Formatters.SharedLogic.Core
{
    /// <summary>
    /// SaveData is encoded as a one-element array wrapping its _savedSates dictionary of int keys
    /// to byte arrays.
    /// </summary>
    public sealed class SaveDataFormatter : IMessagePackFormatter<global::SharedLogic.Core.SaveData>
    {
        public SaveDataFormatter()
        {
        }

        public int Serialize(ref byte[] bytes, int offset, global::SharedLogic.Core.SaveData value, global::MessagePack.IFormatterResolver formatterResolver)
        {
            if (value == null)
            {
                return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
            }

            int startOffset = offset;
            offset += global::MessagePack.MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, 1);
            // The whole dictionary is one element; its entries are written by the formatter the
            // resolver returns for ConcurrentDictionary<int, byte[]>.
            offset += formatterResolver.GetFormatterWithVerify<System.Collections.Concurrent.ConcurrentDictionary<int, byte[]>>().Serialize(ref bytes, offset, value._savedSates, formatterResolver);
            return offset - startOffset;
        }

        public global::SharedLogic.Core.SaveData Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
        {
            if (global::MessagePack.MessagePackBinary.IsNil(bytes, offset))
            {
                // Nil is a single byte, so a null SaveData consumes one byte and comes back as
                // null.
                readSize = 1;
                return null;
            }

            var startOffset = offset;
            var length = global::MessagePack.MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
            offset += readSize;

            var __savedSates__ = default(System.Collections.Concurrent.ConcurrentDictionary<int, byte[]>);

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        __savedSates__ = formatterResolver.GetFormatterWithVerify<System.Collections.Concurrent.ConcurrentDictionary<int, byte[]>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    default:
                        readSize = global::MessagePack.MessagePackBinary.ReadNextBlock(bytes, offset);
                        break;
                }
                offset += readSize;
            }

            readSize = offset - startOffset;

            var ____result = new global::SharedLogic.Core.SaveData();
            // The decoded dictionary is assigned directly; if the array had no elements,
            // _savedSates stays null.
            ____result._savedSates = __savedSates__;
            return ____result;
        }
    }
}

namespace MessagePack.Formatters.Networking
{
    /// <summary>
    /// StructSaveData is encoded as two elements with DataByteArray first and DataHash second, the
    /// reverse of SaveDeltaStruct, which puts its hashes before its data.
    /// </summary>
    public sealed class StructSaveDataFormatter : IMessagePackFormatter<global::Networking.StructSaveData>
    {
        public StructSaveDataFormatter()
        {
        }

        public int Serialize(ref byte[] bytes, int offset, global::Networking.StructSaveData value, IFormatterResolver formatterResolver)
        {
            var startOffset = offset;
            offset += MessagePackBinary.WriteFixedArrayHeaderUnsafe(ref bytes, offset, 2);
            offset += formatterResolver.GetFormatterWithVerify<System.Byte[]>().Serialize(ref bytes, offset, value.DataByteArray, formatterResolver);
            offset += MessagePackBinary.WriteInt32(ref bytes, offset, value.DataHash);
            return offset - startOffset;
        }

        public global::Networking.StructSaveData Deserialize(byte[] bytes, int offset, IFormatterResolver formatterResolver, out int readSize)
        {
            // Nil throws, so a stored StructSaveData must always be a full array.
            if (MessagePackBinary.IsNil(bytes, offset)) { throw new InvalidOperationException("typecode is null, struct not supported"); }

            var startOffset = offset;
            var length = MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
            offset += readSize;

            var __DataByteArray__ = default(System.Byte[]);
            var __DataHash__ = default(System.Int32);

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        __DataByteArray__ = formatterResolver.GetFormatterWithVerify<System.Byte[]>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 1:
                        // DataHash is read as a 32-bit integer to match the WriteInt32 in
                        // Serialize.
                        __DataHash__ = MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    default:
                        readSize = MessagePackBinary.ReadNextBlock(bytes, offset);
                        break;
                }
                offset += readSize;
            }

            readSize = offset - startOffset;

            // Built after the loop, so the constructor receives the decoded values, or defaults
            // for any element the array lacked.
            var ____result = new global::Networking.StructSaveData(__DataByteArray__, __DataHash__);
            ____result.DataByteArray = __DataByteArray__;
            ____result.DataHash = __DataHash__;
            return ____result;
        }
    }
}
