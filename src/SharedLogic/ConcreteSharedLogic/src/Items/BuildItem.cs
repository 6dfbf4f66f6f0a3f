/*
 * Build entry keyed by a BuildType and level, with its resource counts. It finds its icon through
 * GameItem's shared sprite cache.
 */
using System.Collections.Generic;
using ExportLib;
using UnityEngine;
using SimpleUI;

namespace ConcreteSharedLogic.src.Items
{
    [GooglePageRef("BUILDITEMS")]
    public class BuildItem : Localizable
    {
        public BuildType BuildType;

        public int Level;

        public Dictionary<string, int> Resources;

        public Sprite LoadIcon()
        {
            // Example: a type X at Level 2 looks up "X_2_icon" in the GameItems sprite cache.
            return GameItem.LoadIcon(this.BuildType.ToString() + "_" + IntToStringCacher.GetString(this.Level) + "_icon");
        }
    }
}
