/*
 * Recipe row tying a RecipeId to a product and count made at FactoryID. It also holds ingredient
 * amounts by id and a craft time in seconds.
 */
using ExportLib;
using System.Collections.Generic;
using UnityEngine;

namespace SharedLogic.ConcreteSharedLogic.src.Items
{
    [GooglePageRef("RECIPES")]
    public class FabriqueReciepes
    {
        public string RecipeId;

        public string ProductId;

        public string FactoryID;

        public int Count;

        public Dictionary<string, int> Requirements;

        public int CraftTimeInSeconds;
    }
}
