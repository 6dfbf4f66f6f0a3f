/*
 * Declares an empty exception type and the MessagePack state that stores a save-format version
 * number.
 */
using MessagePack;

namespace SharedLogic.ConcreteSharedLogic.src.Modules
{
    public class DeprecatedClientExcepton : System.Exception
    { }

    [MessagePackObject]
    public class SavesMigrationModuleState
    {
        [Key(0)]
        public ushort Version;
    }
}
