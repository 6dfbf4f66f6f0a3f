/*
 * Shows a single item with its count and sprite in a quick-use slot, and opens the item's context
 * menu when activated.
 */
using GameItems;
using UnityEngine;
using UnityEngine.UI;

public class FastUsageSlot : BaseSlot 
{
	public override void InitializeSlot(int id , int count)
	{
		base.InitializeSlot(id, count);
		image.color = Color.white;
		isEmpty = false;
		if (countText != null) 
		{
			countText.text = count.ToString ();
		}
		image.sprite = DB_Core.GetItemSprite(id);
	}



	public override void SetActive ()
	{
		// Only the first item of the slot is used for the context menu.
		GameItems.ContextMenu.Instance.SetActive(transform, BalanceManager.GetItemData(items[0].id).itemType, items[0].id);
	}
}
