/*
 * Converts between structs and raw bytes in network (big-endian) byte order. StructToBytes
 * marshals a struct into a pinned buffer and then flips each field's bytes on little-endian hosts.
 * BytesToStruct flips the bytes first and then marshals them into the struct.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

public static class NetworkConversions
{    
    public static readonly bool IsLittLeEndian;
    static NetworkConversions()
    {
        IsLittLeEndian = BitConverter.IsLittleEndian;
    }

    /// <summary>
    /// Reverses, in place, the bytes of each public field at its marshalled offset, one field at a
    /// time. For example, a short 0x0102 stored little-endian as 02 01 becomes 01 02.
    /// </summary>
    private static void RespectEndianness(Type type, byte[] data)
    {
        foreach (var field in type.GetFields())
        {
            Array.Reverse(data,
                          Marshal.OffsetOf(type, field.Name).ToInt32(),
                          Marshal.SizeOf(field.FieldType));
        }
    }

    public static T BytesToStruct<T>(byte[] rawData) where T : struct
    {
        if (IsLittLeEndian)
        {
            // The caller's array is reordered in place, so rawData no longer holds its original
            // byte order after this call.
            RespectEndianness(typeof(T), rawData);
        }

        T result;
        // Pinning keeps the array from moving while its raw address is used for marshalling, and
        // the finally block always releases the pin.
        GCHandle handle = GCHandle.Alloc(rawData, GCHandleType.Pinned);
        try
        {
            IntPtr rawDataPtr = handle.AddrOfPinnedObject();
            result = (T)Marshal.PtrToStructure(rawDataPtr, typeof(T));
        }
        finally
        {
            handle.Free();
        }
        return result;

    }

    public static byte[] StructToBytes<T>(T data) where T : struct
    {        
        byte[] rawData = new byte[Marshal.SizeOf(data)];
        GCHandle handle = GCHandle.Alloc(rawData, GCHandleType.Pinned);
        try
        {            
            IntPtr rawDataPtr = handle.AddrOfPinnedObject();            
            Marshal.StructureToPtr(data, rawDataPtr, false);            
        }
        finally
        {
            handle.Free();
        }

        // Byte order is swapped only after marshalling, because StructureToPtr writes the host's
        // native order.
        if (IsLittLeEndian)
        {
            RespectEndianness(typeof(T), rawData);
        }

        return rawData;
    }
}

/// <summary>
/// A single short with packing 1, so it marshals to exactly two bytes; it is used as a length
/// prefix on the wire.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct ShortStruct
{
    public short Value;
}
