// Stand-in for the older version's game server: what it keeps of what it was sent (in memory, while it runs).
// Info holds the fields as the client's views read them.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace OldGameServer
{
    internal sealed class Account
    {
        internal long Id;
        internal JObject Info;
        internal string DeviceId;
        internal string Token;
        internal bool Banned;
        internal float Money;
    }

    internal sealed class Person
    {
        internal long Id;
        internal long AccountId;
        internal JObject Info;
        internal string Token;
        internal JObject Stats;
        internal Dictionary<long, JObject> Items = new Dictionary<long, JObject>();
        internal Craft Craft;
        internal int Workbenches;
    }

    // An object placed in the world.
    internal sealed class Placed
    {
        internal JObject Info;
        internal long PersonId;
        internal long SavedAt;
    }

    internal sealed class Craft
    {
        internal int ItemId;
        internal int Count;
        internal int CraftTime;
        internal long StartedAt;
        internal bool Finished;
        internal long ItemDataId;
        internal List<KeyValuePair<int, int>> Ingredients = new List<KeyValuePair<int, int>>();
    }

    internal sealed class RatingEntry
    {
        internal string DeviceUid;
        internal string UserUid;
        internal string UserName;
        internal string UserCountry;
        // by rating type: 1 vip, 2 survival, 3 hunting, 4 resource, 5 saviour
        internal int[] Scores = new int[6];
    }

    internal sealed class Session
    {
        internal Person Person;
    }
}
