/*
 * Shows one crafting log entry: the slot displays an item's icon, count and name, or a fail label
 * when the count is zero or less, then removes itself after three seconds.
 */
using UnityEngine;
using GameItems;
using SmartLocalization;
using UnityEngine.UI;

public class LoggingSlot : BaseSlot
{
    public static BaseSlot lastCraft;
    public Text itemName;

    public override void InitializeSlot (int id, int count)
    {
            base.InitializeSlot (id, count);
        this.countText.text = count.ToString ();
        
        // The fail label is the Russian word when the loaded culture code is "ru" and "fail"
        // otherwise, upper-cased in both cases.
        this.itemName.text = count <= 0 ? (LanguageManager.Instance.CurrentlyLoadedCulture.languageCode == "ru" ? "провал" : "fail").ToUpper () : Localization.GetItemName (((AllItems)id).ToString ());
        this.image.sprite = DB_Core.GetItemSprite (id);
        Invoke ("Despawn", 3f);
    }
    /// <summary>
    /// Left empty, so calling SetActive on this slot has no effect.
    /// </summary>
    public override void SetActive ()
    {
    }
}
