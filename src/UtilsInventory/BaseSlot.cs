using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A slot of the older game's item screens (inventory, chest, fast usage, equipment, log): the item it holds,
/// its icon and count, and which slot of its kind is the active one.
/// </summary>
public class BaseSlot : MonoBehaviour
{
    public static BaseSlot lastInventory;

    public Item[] items;
    public bool isEmpty = true;
    public Image image;
    public Image backGround;
    public Text countText;
    public Color activeColor = Color.green;
    public Color passiveColor = Color.white;

    public virtual void InitializeSlot(int id, int count)
    {
        items = new Item[] { new Item { id = id, count = count } };
    }

    public virtual void InitializeSlot(int id, int count, int handlerId)
    {
        InitializeSlot(id, count);
        items[0].handlerId = handlerId;
    }

    public virtual void SetActive()
    {
    }

    public virtual void Use()
    {
        SetActive();
    }

    public void SetEmpty(bool state)
    {
        isEmpty = state;
        if (state)
        {
            items = null;
        }
    }

    public void SetInteractive(bool state)
    {
        image.color = state ? Color.white : Color.gray;
    }

    public void SetActiveCountText(bool state)
    {
        if (countText != null)
        {
            countText.gameObject.SetActive(state);
        }
    }

    /// <summary>
    /// Makes this slot the active one of its kind: the last active one goes back to its passive colour.
    /// </summary>
    protected void ChangeActive(ref BaseSlot last)
    {
        if (last != null && last != this)
        {
            last.backGround.color = last.passiveColor;
        }
        backGround.color = activeColor;
        last = this;
    }

    public void Despawn()
    {
        SmartPool.Instance.Despawn(gameObject);
    }
}
