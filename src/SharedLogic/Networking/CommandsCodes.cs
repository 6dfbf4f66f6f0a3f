namespace Networking
{
    public enum CommandsCodes : byte
    {
    }
}
