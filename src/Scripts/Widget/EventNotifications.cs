/*
 * Stores one notification record per event type in PlayerPrefs as JSON and supplies each type's
 * cooldown, title and description. Save and Get address the record by the key prefix plus the enum
 * name, and GetCoolDown reads the delay from the PushConfig definitions.
 */
using System.Linq;
using Newtonsoft.Json;
using SharedLogic.ConcreteSharedLogic.src.Items;
using UnityEngine;

public class EventNotifications
{
    static string NOTIF_KEY = "notif_";
    
    public static void Save(EventNotification data, EventNotificationType type)
    {
        // The key is the prefix plus the enum name, so EndTravel gives "notif_EndTravel";
        // PlayerPrefs.Save is not called, so the write reaches disk when Unity next saves its
        // prefs.
        PlayerPrefs.SetString($"{NOTIF_KEY}{type}",JsonConvert.SerializeObject(data));
    }

    public static EventNotification Get(EventNotificationType type)
    {
        var data = PlayerPrefs.GetString($"{NOTIF_KEY}{type}",string.Empty);
        if (string.IsNullOrEmpty(data))
        {
           // A missing record yields a fresh default object rather than null.
           return new EventNotification();
        }

        return JsonConvert.DeserializeObject<EventNotification>(data);
    }

    public static int GetCoolDown(EventNotificationType type)
    {
        var all = ConcreteSharedLogic.src.Items.Definitions.GetAll<SharedLogic.ConcreteSharedLogic.src.Items.PushConfig>();
        
        switch (type)
        {
            case EventNotificationType.EnergyRecovery:
                // First throws when no config has this Id; the Offset is cast to int, dropping any
                // fraction.
                return (int)all.First(c=> c.Id == "push_event_EnergyRecovery").Offset;
            case EventNotificationType.EndTravel:
                return (int)all.First(c=> c.Id == "push_event_EndTravel").Offset;
            case EventNotificationType.FoodChest:
                return (int)all.First(c=> c.Id == "push_event_FoodChest").Offset;
            case EventNotificationType.ResourcesRecovered:
                return (int)all.First(c=> c.Id == "push_island_renewal").Offset;
        }

        // Types without a config mapping fall back to 60.
        return 60;
    }

    public static string GetTitle(EventNotificationType type)
    {
        switch (type)
        {
            case EventNotificationType.EndTravel:
                return GameLocalization.Localize("push_end_travel_title");
            case EventNotificationType.EnergyRecovery:
                return GameLocalization.Localize("push_energy_recovery_title");
            case EventNotificationType.FoodChest:
                return GameLocalization.Localize("push_food_chest_title");
            case EventNotificationType.ResourcesRecovered:
                return GameLocalization.Localize("push_island_renewal_title");
        }

        // Unmapped types get a single space rather than an empty title.
        return " ";
    }

    public static string GetDesc(EventNotificationType type)
    {
        switch (type)
        {
            case EventNotificationType.EndTravel:
                return GameLocalization.Localize("push_end_travel_desc");
            case EventNotificationType.EnergyRecovery:
                return GameLocalization.Localize("push_energy_recovery_desc");
            case EventNotificationType.FoodChest:
                return GameLocalization.Localize("push_food_chest_desc");
            case EventNotificationType.ResourcesRecovered:
                return GameLocalization.Localize("push_island_renewal_desc");
        }

        return " ";
    }
}
