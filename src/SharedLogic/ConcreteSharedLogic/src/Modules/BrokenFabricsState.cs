/*
 * MessagePack state with two int-to-int dictionaries. Keys 0 and 1 fix their serialized positions,
 * so renumbering them breaks reading data that was already written.
 */
using System.Collections.Generic;
using MessagePack;

namespace SharedLogic.ConcreteSharedLogic.src.Modules
{
    [MessagePackObject]
    public class BrokenFabriquesState
    {
        [Key(0)]
        public Dictionary<int, int> ReversedContracts;
        [Key(1)]
        public Dictionary<int, int> Contracts;
    }
}
