using GameItems;
using UnityEngine;

/// <summary>
/// A slot of the older craft screen: an item that can be crafted (tapping it shows its recipe), or an
/// ingredient of the recipe shown, with how many it takes.
/// </summary>
public class CraftSlot : BaseSlot
{
    public override void InitializeSlot(int id, int count)
    {
        base.InitializeSlot(id, count);
        isEmpty = false;
        image.color = Color.white;
        image.sprite = DB_Core.GetItemSprite(id);
        if (countText != null)
        {
            countText.text = count.ToString();
        }
    }

    public override void SetActive()
    {
        CraftManager.instance.SetInfo(items[0].id);
    }
}
