/*
 * Holds an info string set by the constructor; only subclasses can reassign it afterwards.
 */
namespace Core
{
    public class CommandEventArgs
    {
        public CommandEventArgs(string info)
        {
            Info = info;
        }

        public string Info { get; protected set; }
    }
}
