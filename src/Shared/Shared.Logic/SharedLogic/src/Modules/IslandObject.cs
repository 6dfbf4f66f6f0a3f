/*
 * MessagePack record of an island object; the Key numbers fix each field's slot in the binary
 * form, so changing them breaks already stored data.
 */
using MessagePack;

namespace SharedLogic.ConcreteSharedLogic.src.Modules
{
    [MessagePackObject]
    public class IslandObject
    {
        [Key(0)]
        public int Id;
        [Key(1)]
        public int ConfigHash;
        [Key(2)]
        public bool AlreadyInteracted;
        /// <summary>
        /// Starts at -1; CreateById does not change it.
        /// </summary>
        [Key(3)]
        public int StorageId = -1;

        public static IslandObject CreateById(int id, int configHash)
        {
            return new IslandObject { Id = id, ConfigHash = configHash };
        }
    }
}
