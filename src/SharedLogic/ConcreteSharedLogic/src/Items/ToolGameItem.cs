/*
 * Tool row from the TOOLS page that adds combat stats to GameItem. It implements IDurabityble by
 * returning its Durability field.
 */
using ConcreteSharedLogic.src.Items;
using ExportLib;
using SharedLogic.ConcreteSharedLogic.src.Items;
using UnityEngine;

namespace ConcreteSharedLogic.src.Items
{
    [GooglePageRef("TOOLS")]
    public class ToolsGameItem : GameItem, IDurabityble, IUsable
    {
        public string PrefabName;

        public float Damage;
        public float CritMultiplier;
        public float Ats;
        public int Durability;
        public int Tier;
        public ToolTypes ToolType;
        public float Range;

        public CrosshairType CrosshairType;
        
        /// <summary>
        /// Loads the asset from the Resources path Tools/&lt;PrefabName&gt; on every call, with no
        /// caching. Unity returns null when no GameObject asset exists at that path.
        /// </summary>
        public GameObject LoadPrefab()
        {
            return Resources.Load<GameObject>($"Tools/{PrefabName}");
        }
        
        public int GetDurability()
        {
            return Durability;
        }
    }
}
