using System;

namespace GameItems
{
    /// <summary>
    /// A workbench near the player, of a type and a level, which opens the crafts that need it.
    /// </summary>
    [Serializable]
    public class WorkbenchState
    {
        public int Level;
        public Workbench Type;

        public WorkbenchState(int level, Workbench type)
        {
            Level = level;
            Type = type;
        }
    }
}
