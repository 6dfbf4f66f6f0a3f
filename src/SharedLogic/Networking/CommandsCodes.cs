/*
 * Byte codes of the network commands, from registration to saving deltas.
 */
namespace Networking
{
    public enum CommandsCodes : byte
    {
        Registration,
        GetTime,
        GetSave,
        SetSave,
        SetSaveDelta
    }
}
