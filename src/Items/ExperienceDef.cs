/*
 * Pairs a level number Lvl with an XpAbs value and holds no logic.
 */
using ConcreteSharedLogic.src.Items;
using ExportLib;
using UnityEngine;

namespace SharedLogic.ConcreteSharedLogic.src.Items
{
    [GooglePageRef("XP")]
    public class ExperienceDef
    {
        public int Lvl;

        public int XpAbs;
    }
}
