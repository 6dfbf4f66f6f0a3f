using UnityEngine;

namespace GameItems
{
	public class CraftSaveData 
	{
		public int ID;
		public int Count;
		public float snapshotCraftTime;
	}

}
