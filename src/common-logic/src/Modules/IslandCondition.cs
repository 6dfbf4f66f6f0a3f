/*
 * Collects the conditions of an island from config records. Each AddToList call parses the
 * record's type names into enums and appends one Condition. RefreshTimer keeps the largest
 * cooldown among all records added so far.
 */
using System;
using System.Collections.Generic;
using ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Modules;

namespace ConcreteSharedLogic.Modules
{
    public class IslandCondition
    {
        public string[] IslandPool;
        public int RefreshTimer;
        public List<Condition> Conditions = new List<Condition>();

        public void AddToList(ConditionConfig config)
        {
            TemporaryStats temporary;
            // A temporary type that does not parse leaves the default TemporaryStats value. An
            // unknown condition or compare type name throws from Enum.Parse instead.
            Enum.TryParse(config.TemporaryType, out temporary);
            Conditions.Add(new Condition
            {
                ConditionType = (ActionType)Enum.Parse(typeof(ActionType), config.ConditionType),
                CompareType = (ConfigUtils.CompareType)Enum.Parse(typeof(ConfigUtils.CompareType), config.CompareType),
                TemporaryTypes = temporary,
                Counter = config.Counter,
                CompareId = config.ItemId
            });
            // With cooldowns of 30 and then 10, RefreshTimer stays 30.
            RefreshTimer = Math.Max(RefreshTimer, config.ConditionCooldown);
        }
    }
}
