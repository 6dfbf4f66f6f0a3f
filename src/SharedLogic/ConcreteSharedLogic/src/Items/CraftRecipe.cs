/*
 * Recipe row: a product id and count, and ingredient amounts keyed by item id. It also holds a
 * craft time in seconds, integer unlock cost, level and limit values, and an IsOpened flag.
 */
using System.Collections.Generic;
using ExportLib;
using ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Items;

namespace SharedLogic.ConcreteSharedLogic.src.Items
{
    [GooglePageRef("CRAFT")]
    public class CraftRecipe
    {
        public string ProductId;

        public int Count;

        public Dictionary<string, int> Requirements;

        public int CraftTimeInSeconds;

        public int OpenCost;

        public int RequiredLevel;

        public int Limit;

        public bool IsOpened;
    }
}
