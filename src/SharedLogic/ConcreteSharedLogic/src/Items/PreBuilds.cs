/*
 * Localizable row from the PREBUILDS page.
 */
using ConcreteSharedLogic.src.Items;
using ExportLib;
using UnityEngine;

namespace SharedLogic.ConcreteSharedLogic.src.Items
{
    [GooglePageRef("PREBUILDS")]
    public class PreBuilds : Localizable
    {
        public string DropID;
        public string ProductID;
        public string Icon;

        /// <summary>
        /// Resolves the sprite through GameItem.LoadIcon on every call, passing the Icon string
        /// unchanged.
        /// </summary>
        public Sprite GetSprite()
        {
            return GameItem.LoadIcon(Icon);
        }
    }
}
