/*
 * An island entry with a scene name and an enabled flag; its sprite loads from Islands/{Id}, and
 * Copy is shallow.
 */
using ConcreteSharedLogic.src.Items;
using ExportLib;
using UnityEngine;

namespace SharedLogic.ConcreteSharedLogic.src.Items
{
    [GooglePageRef("ISLANDS")]
    public class Island : Localizable
    {
        public string SceneName;
        public bool Enabled;

        public Island Copy()
        {
            return (Island)MemberwiseClone();
        }

        public Sprite LoadIslandSprite()
        {
            return Resources.Load<Sprite>($"Islands/{Id}");
        }
    }
}
