// Stand-in for the older version's game server: its own tables, read from content.json: the recipes (craftRecords: res_count
// of res_id for one item_id, timer the craft time of one item in seconds), item sources, shop, item and animal parameters.
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace OldGameServer
{
    public sealed class GameContent
    {
        public JArray craftRecords = new JArray();
        public JArray sources = new JArray();
        public JArray shopItems = new JArray();
        public JArray itemParams = new JArray();
        public JArray animals = new JArray();

        public static GameContent Load(string path)
        {
            return JsonConvert.DeserializeObject<GameContent>(File.ReadAllText(path));
        }
    }
}
