using ConcreteSharedLogic.src.Items;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Core.Stats
{
    public partial class GameStats
    {
        // The stats from the game's definitions: each value of the row with this object's id, by its name there.
        private void FetchConfigValues()
        {
            var row = Definitions.TryGet<object>(_gameID);
            // With no definition, the defaults are set and no value is copied.
            if (row == null)
            {
                Debug.LogWarning("GameStats: no definition " + _gameID + ", the default stats are used");
                SetDefault();
                return;
            }

            foreach (var value in JObject.FromObject(row))
            {
                // Plain values pass through unchanged. Objects and arrays pass as compact JSON
                // text.
                var plain = value.Value as JValue;
                _stats.SetProperty(value.Key, plain != null ? plain.Value : value.Value.ToString(Formatting.None));
            }
        }
    }
}
