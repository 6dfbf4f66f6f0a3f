/*
 * Byte-valued outcomes a response can report, with Success as zero.
 */
namespace Networking
{
    public enum ResponseStatus : byte
    {
        Success,
        BadCommand,
        BadVersion,
        BadToken,
        OtherGameStarted,
        ReceiptInProcess,
        Flush
    }
}
