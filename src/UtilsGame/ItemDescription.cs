/*
 * Shows a popup with an item's icon, localized name and description, but only for ids that have a
 * hard-coded description line. The instance is reachable statically and is searched for if Awake
 * has not run yet. Closing raises onDesctiprionClose before hiding the panel.
 */
using UnityEngine;
using GameItems;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class ItemDescription : MonoBehaviour
{
    public static event Action onDesctiprionClose;

    public static ItemDescription instance;
    [SerializeField]
    private GameObject panel;
    [SerializeField]
    private Image item;
    [SerializeField]
    private Text name;
    [SerializeField]
    private Text description;

    Dictionary<int, string> discription = new Dictionary<int, string>() { { 76, "Часть транспортного портала! Собери портал и отсылай ресурсы домой за вознаграждение" }, { 24, "Конечно можно пить, но лучше вскипятить!" } };

    public static ItemDescription Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType<ItemDescription>();
            return instance;
        }
    }

    public static void SetDescriptionm(int id)
    {
        Instance.SetDescription(id);
    }

    public void CloseDescription()
    {
        if(onDesctiprionClose != null)
            onDesctiprionClose();
        panel.SetActive(false);
    }

    public void SetDescription(int id)
    {
        string info;
        // Ids absent from the dictionary leave the panel unchanged.
        if (discription.TryGetValue(id, out info))
        {
            panel.SetActive(true);
            item.sprite = DB_Core.GetItemSprite(id);
            name.text = Localization.GetItemName(DB_Core.IdToName(id));
            // The stored line serves as a key under Description., falling back to the line itself.
            description.text = Localization.GetDescriptionLane(info);
        }
    }

    void Awake()
    {
        instance = this;
    }

}
