using System.Collections.Concurrent;
using System.Collections.Generic;
using MessagePack;
using SharedLogic.Extensions;

namespace SharedLogic.Core
{
    [MessagePackObject]
    public class SaveData
    {
        [Key(0)]
        public ConcurrentDictionary<int, byte[]> _savedSates;

        // The hash of the saved states in key order, whatever order the dictionary keeps them in:
        // the client and the server name a save by it.
        public int ComputeHash()
        {
            return Serializer.Serialize(new SortedDictionary<int, byte[]>(_savedSates)).ComputeHash();
        }
    }
}
