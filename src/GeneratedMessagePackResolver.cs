/*
 * Encodes five game enums as MessagePack data, each stored as one unsigned byte holding the
 * member's numeric value. Each formatter pairs a Serialize that casts the enum to byte and hands
 * it to MessagePackBinary.WriteByte with a Deserialize that reads a byte back with
 * MessagePackBinary.ReadByte and casts it to the enum. The formatters keep no state, so one
 * instance can serve any number of calls. The resolver argument is unused by all five, since no
 * nested values need lookup.
 */
using MessagePack;

#pragma warning disable 618
#pragma warning disable 612
#pragma warning disable 414
#pragma warning disable 168

namespace MessagePack.Formatters.SharedLogic.ConcreteSharedLogic.src.Modules
{
    using MessagePack;

    #pragma warning disable 618
    #pragma warning disable 612

    #pragma warning disable 168
    #pragma warning disable 414

    /// <summary>
    /// Formatter for FabriqueState that writes the enum's underlying number as a MessagePack byte.
    /// </summary>
    public sealed class FabriqueStateFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::SharedLogic.ConcreteSharedLogic.src.Modules.FabriqueState>
    {
        /// <summary>
        /// The public parameterless constructor lets a resolver create the formatter without
        /// arguments.
        /// </summary>
        public FabriqueStateFormatter()
        {
        }

        /// <summary>
        /// The bytes array is passed by ref because the writer may swap in a larger array, so
        /// callers must keep using the array they get back.
        /// </summary>
        public int Serialize(ref byte[] bytes, int offset, global::SharedLogic.ConcreteSharedLogic.src.Modules.FabriqueState value, global::MessagePack.IFormatterResolver formatterResolver)
        {
            // Returns the number of bytes written, which the caller adds to offset before writing
            // the next value; for example, a member numbered 3 is written as the byte 3.
            return global::MessagePack.MessagePackBinary.WriteByte(ref bytes, offset, (byte)value);
        }

        /// <summary>
        /// readSize reports how many bytes the value took, so the caller can advance its offset
        /// past it to the next value.
        /// </summary>
        public global::SharedLogic.ConcreteSharedLogic.src.Modules.FabriqueState Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
        {
            // Reads the byte at offset and casts it straight to the enum, so the byte 3 comes back
            // as the member numbered 3, mirroring Serialize.
            return (global::SharedLogic.ConcreteSharedLogic.src.Modules.FabriqueState)MessagePackBinary.ReadByte(bytes, offset, out readSize);
        }
    }

}

namespace MessagePack.Formatters.SharedLogic.ConcreteSharedLogic.src.Modules
{
    using MessagePack;

    #pragma warning disable 618
    #pragma warning disable 612

    #pragma warning disable 168
    #pragma warning disable 414

    /// <summary>
    /// Formatter for EquipType that uses the same one-byte scheme as FabriqueStateFormatter.
    /// </summary>
    public sealed class EquipTypeFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::SharedLogic.ConcreteSharedLogic.src.Modules.EquipType>
    {
        public EquipTypeFormatter()
        {
        }

        /// <summary>
        /// The byte cast keeps only the low eight bits of the enum's numeric value.
        /// </summary>
        public int Serialize(ref byte[] bytes, int offset, global::SharedLogic.ConcreteSharedLogic.src.Modules.EquipType value, global::MessagePack.IFormatterResolver formatterResolver)
        {
            return global::MessagePack.MessagePackBinary.WriteByte(ref bytes, offset, (byte)value);
        }

        /// <summary>
        /// The number read is cast back to EquipType, so the byte 3 becomes the member numbered 3.
        /// </summary>
        public global::SharedLogic.ConcreteSharedLogic.src.Modules.EquipType Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
        {
            return (global::SharedLogic.ConcreteSharedLogic.src.Modules.EquipType)MessagePackBinary.ReadByte(bytes, offset, out readSize);
        }
    }

}

namespace MessagePack.Formatters.SharedLogic.ConcreteSharedLogic.src.Modules
{
    using MessagePack;

    #pragma warning disable 618
    #pragma warning disable 612

    #pragma warning disable 168
    #pragma warning disable 414

    /// <summary>
    /// Formatter for ActionType that uses the same one-byte write and read pair.
    /// </summary>
    public sealed class ActionTypeFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::SharedLogic.ConcreteSharedLogic.src.Modules.ActionType>
    {
        public ActionTypeFormatter()
        {
        }

        /// <summary>
        /// Writes the value's number as a byte and returns the byte count for the caller to advance
        /// offset.
        /// </summary>
        public int Serialize(ref byte[] bytes, int offset, global::SharedLogic.ConcreteSharedLogic.src.Modules.ActionType value, global::MessagePack.IFormatterResolver formatterResolver)
        {
            return global::MessagePack.MessagePackBinary.WriteByte(ref bytes, offset, (byte)value);
        }

        public global::SharedLogic.ConcreteSharedLogic.src.Modules.ActionType Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
        {
            return (global::SharedLogic.ConcreteSharedLogic.src.Modules.ActionType)MessagePackBinary.ReadByte(bytes, offset, out readSize);
        }
    }

}

namespace MessagePack.Formatters.SharedLogic.ConcreteSharedLogic.src.Modules
{
    using MessagePack;

    #pragma warning disable 618
    #pragma warning disable 612

    #pragma warning disable 168
    #pragma warning disable 414

    /// <summary>
    /// Formatter for TemporaryStats that stores the value as one MessagePack byte.
    /// </summary>
    public sealed class TemporaryStatsFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::SharedLogic.ConcreteSharedLogic.src.Modules.TemporaryStats>
    {
        public TemporaryStatsFormatter()
        {
        }

        public int Serialize(ref byte[] bytes, int offset, global::SharedLogic.ConcreteSharedLogic.src.Modules.TemporaryStats value, global::MessagePack.IFormatterResolver formatterResolver)
        {
            return global::MessagePack.MessagePackBinary.WriteByte(ref bytes, offset, (byte)value);
        }

        /// <summary>
        /// Reads the byte and reports its consumed length through readSize.
        /// </summary>
        public global::SharedLogic.ConcreteSharedLogic.src.Modules.TemporaryStats Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
        {
            return (global::SharedLogic.ConcreteSharedLogic.src.Modules.TemporaryStats)MessagePackBinary.ReadByte(bytes, offset, out readSize);
        }
    }

}

namespace MessagePack.Formatters.SharedLogic.ConcreteSharedLogic.src.Modules
{
    using MessagePack;

    #pragma warning disable 618
    #pragma warning disable 612

    #pragma warning disable 168
    #pragma warning disable 414

    /// <summary>
    /// Formatter for TutorialStep that uses the same byte encoding.
    /// </summary>
    public sealed class TutorialStepFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::SharedLogic.ConcreteSharedLogic.src.Modules.TutorialStep>
    {
        public TutorialStepFormatter()
        {
        }

        /// <summary>
        /// Writing and reading have to agree on the one-byte form, so changing one side means
        /// changing the other.
        /// </summary>
        public int Serialize(ref byte[] bytes, int offset, global::SharedLogic.ConcreteSharedLogic.src.Modules.TutorialStep value, global::MessagePack.IFormatterResolver formatterResolver)
        {
            return global::MessagePack.MessagePackBinary.WriteByte(ref bytes, offset, (byte)value);
        }

        /// <summary>
        /// Reads the byte at offset and casts it back to TutorialStep.
        /// </summary>
        public global::SharedLogic.ConcreteSharedLogic.src.Modules.TutorialStep Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
        {
            return (global::SharedLogic.ConcreteSharedLogic.src.Modules.TutorialStep)MessagePackBinary.ReadByte(bytes, offset, out readSize);
        }
    }

}
