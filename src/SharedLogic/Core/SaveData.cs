using System.Collections.Concurrent;
using MessagePack;

namespace SharedLogic.Core
{
    [MessagePackObject]
    public class SaveData
    {
        [Key(0)]
        public ConcurrentDictionary<int, byte[]> _savedSates;
    }
}
