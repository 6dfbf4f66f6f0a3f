/*
 * One crafting requirement row: item and resource ids, the resource count, the player level, and a
 * byte-sized item group and group level.
 */
using GALMEZA.Patterns.Attributes;
using UnityEngine;

namespace GameItems
{
    [System.Serializable]
    public struct CraftRecord
    {
        public int item_id { get; set; }
        public int res_id { get; set; }

        public int res_count { get; set; }
        public int player_level { get; set; }

        public byte item_group { get; set; }
        public byte group_level { get; set; }
    }
}
