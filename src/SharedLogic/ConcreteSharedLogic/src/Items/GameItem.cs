/*
 * Base data types for items. Localizable derives name and description keys from Id, and GameItem
 * adds rarity, stack size and icon lookup. Icons come from two lazily filled static caches keyed
 * by sprite name. One cache holds the GameItems atlas folder and is shared by both LoadIcon
 * overloads; the other holds shop icons. Each cache is built from Resources on first use and then
 * served from memory. A missing name logs an error and returns null.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace ConcreteSharedLogic.src.Items
{
    public class Localizable
    {
        public string Id;

        /// <summary>
        /// Example: Id "axe" gives "axe_key" and "axe_description".
        /// </summary>
        public string GetNameKey()
        {
            return Id + "_key";
        }

        public string GetDescriptionKey()
        {
            return Id + "_description";
        }
    }


    public class GameItem : Localizable
    {
        public RarityType Rarity;
        public int StackSize;

        /// <summary>
        /// Protected and static, so one cache serves every GameItem subclass and BuildItem's icon
        /// lookup.
        /// </summary>
        protected static Dictionary<string, Sprite> _sprites;
        private static Dictionary<string, Sprite> _shopSprites;

        /// <summary>
        /// MemberwiseClone copies shallowly, so reference fields such as subclass dictionaries stay
        /// shared with the source.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        public virtual Sprite LoadIcon()
        {
            // Filled once on first call. Dictionary.Add throws if two loaded sprites share a name.
            if (_sprites == null)
            {
                _sprites = new Dictionary<string, Sprite>();

                var sprites = Resources.LoadAll("Atlasses/GameItems/", typeof(Sprite)).Cast<Sprite>();

                foreach (var sprite in sprites)
                    _sprites.Add(sprite.name, sprite);
            }

            // The instance key is Id plus "_icon". Subclasses may override this virtual method.
            var name = Id + "_icon";
            if (_sprites.ContainsKey(name))
                return _sprites[name];

            Debug.LogError($"sprite with name {name} is null");

            return null;
        }

        /// <summary>
        /// Only uncommon, rare and mythical map to frames. Any other rarity returns null without
        /// logging.
        /// </summary>
        public Sprite LoadRarityIcon()
        {
            switch (this.Rarity)
            {
                case RarityType.uncommon:
                    return LoadIcon("slot-frame-green");
                case RarityType.rare:
                    return LoadIcon("slot-frame-blue");
                case RarityType.mythical:
                    return LoadIcon("slot-frame-purple");
            }

            return null;
        }

        public static Sprite LoadShopSprite(string name)
        {
            // Separate cache loaded from Atlasses/ShopIcons. Callers pass the full sprite name,
            // with no suffix added.
            if (_shopSprites == null)
            {
                _shopSprites = new Dictionary<string, Sprite>();

                Sprite[] loadedSprites = Resources.LoadAll<Sprite>("Atlasses/ShopIcons");
                foreach (Sprite loadedSprite in loadedSprites)
                {
                    _shopSprites.Add(loadedSprite.name, loadedSprite);
                }
            }

            if (_shopSprites.ContainsKey(name))
                return _shopSprites[name];

            Debug.LogError($"sprite with name {name} is null");

            return null;
        }

        public static Sprite LoadIcon(string name)
        {
            if (_sprites == null)
            {
                _sprites = new Dictionary<string, Sprite>();

                var sprites = Resources.LoadAll("Atlasses/GameItems/", typeof(Sprite)).Cast<Sprite>();

                foreach (var sprite in sprites)
                    _sprites.Add(sprite.name, sprite);
            }

            if (_sprites.ContainsKey(name))
                return _sprites[name];

            Debug.LogError($"sprite with name {name} is null");

            return null;
        }

        /// <summary>
        /// Compares by Rarity's enum order, and equal rarities give 0. Example: if X is higher,
        /// result is 1, and sortOrder -1 turns it into -1 to reverse the sort.
        /// </summary>
        public static int RarityComparer(GameItem itemX, GameItem itemY, int sortOrder = 1)
        {
            int result = 0;

            if (itemX.Rarity > itemY.Rarity)
                result = 1;
            else if (itemX.Rarity < itemY.Rarity)
                result = -1;

            return result * sortOrder;
        }
    }
}
