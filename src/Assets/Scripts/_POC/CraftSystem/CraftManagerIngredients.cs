using System.Linq;
using SQLite4Unity3d;

namespace GameItems
{
    public partial class CraftManager
    {
        /// <summary>
        /// Whether the inventory holds every ingredient of the item's recipe, as many times over as it is crafted.
        /// </summary>
        private bool ChechCraftIngridients(int id, TableQuery<CraftRecord> recipes, int multiplier = 1)
        {
            var ingredients = recipes.Where(x => x.item_id == id).ToList();
            return ingredients.Count > 0
                && ingredients.All(x => InventoryDB.inventoryDB.GetRecord(x.res_id).count >= x.res_count * multiplier);
        }
    }
}
