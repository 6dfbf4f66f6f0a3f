/*
 * Runs the quest cycle from taken through completed to reward taken. Quest definitions are built
 * from configs, and per-player state is kept in State.AllQuests under the hash of each quest id.
 * AfterSetState builds the definitions, adds state for quests the save lacks, subscribes to
 * statistic changes and takes any quests already open. Each statistic change rechecks active
 * quests whose conditions use that action type, then offers new quests. Taking a quest snapshots
 * the counts it is measured against, and taking a reward untracks the quest and can open quests
 * that require it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ConcreteSharedLogic.src.Items;
using ConcreteSharedLogic.src.Modules;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SharedLogic.Core;
using SharedLogic.Extensions;

namespace ConcreteSharedLogic.Modules
{
    public class QuestModule : ModuleBase<QuestContainer>
    {
        public enum QuestParameterType
        {
            IsCompleted,
            IsRewardTaken,
            IsSeen,
            IsTaken,
            IsTracked
        }

        /// <summary>
        /// One goal of a quest: the summed statistic of Type over all ItemIds must grow by Counter
        /// after the quest is taken.
        /// </summary>
        public class QuestConditionObj
        {
            public ActionType Type;
            public string[] ItemIds;
            public int Counter;
            public string IconName;
            public string ConditionInfo;
            public string ConditionHelpInfo;
        }

        public class Quest
        {
            public string QuestId;
            public string QuestIconName;
            public string QuestKeyName;
            public string QuestDescriptionKey;
            /// <summary>
            /// Keyed by the hash of each condition's ActionString, the same keys the start counters
            /// use.
            /// </summary>
            public Dictionary<int, QuestConditionObj> QuestConditions;
            public Dictionary<string, int> QuestRewardItem;
            public int QuestRewardExp;
            public int QuestRewardMoney;
            public bool AutoReward;
            public string[] QuestDialogueStart;
            public string[] QuestDialogueEnd;
        }

        private const string RewardSource = "QuestReward";

        /// <summary>
        /// Quest definitions by string id; these are the only ids Find accepts.
        /// </summary>
        private Dictionary<string, Quest> _quests;
        /// <summary>
        /// Whether a quest without requirements is taken automatically; quests with requirements
        /// ignore it.
        /// </summary>
        private Dictionary<string, bool> _fromStart;
        private Dictionary<string, List<QuestRequiresConfig>> _requires;

        public QuestModule(SharedLogicCore sharedLogic) : base(sharedLogic)
        {
        }

        public bool GetQuestState(QuestParameterType type, string id)
        {
            // Unknown ids, and ids with no state, read as false for every parameter.
            var obj = Find(id);
            if (obj == null)
                return false;

            switch (type)
            {
                case QuestParameterType.IsCompleted:
                    return obj.IsCompleted;
                case QuestParameterType.IsRewardTaken:
                    return obj.IsRewardTaken;
                case QuestParameterType.IsSeen:
                    return obj.IsSeen;
                case QuestParameterType.IsTaken:
                    return obj.IsTaken;
                case QuestParameterType.IsTracked:
                    return obj.IsTracked;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type));
            }
        }

        [SharedLogicCommand]
        public void SetQuestState(QuestParameterType type, string id, bool value)
        {
            var obj = Find(id);
            if (obj == null)
                return;

            switch (type)
            {
                case QuestParameterType.IsCompleted:
                    obj.IsCompleted = value;
                    break;
                case QuestParameterType.IsRewardTaken:
                    obj.IsRewardTaken = value;
                    // Taking the reward also ends tracking.
                    if (value)
                        obj.IsTracked = false;
                    break;
                case QuestParameterType.IsSeen:
                    obj.IsSeen = value;
                    break;
                case QuestParameterType.IsTaken:
                    // Counts are snapshotted only on the switch from not taken to taken, so
                    // setting IsTaken again keeps the old baseline.
                    if (value && !obj.IsTaken)
                        obj.StartCounters = CountConditions(_quests[id]);
                    obj.IsTaken = value;
                    break;
                case QuestParameterType.IsTracked:
                    if (value)
                    {
                        // Only one quest is tracked at a time: tracking one untracks all others.
                        foreach (var other in State.AllQuests.Where(q => q != obj && q.IsTracked))
                        {
                            other.IsTracked = false;
                        }
                    }

                    obj.IsTracked = value;
                    break;
            }

            // Pushed on every call with a known id, even when the value did not change.
            SharedLogic.EventManager.PushEvent(new ParameterQuestUpdatedEvent(type, id, value));

            if (type == QuestParameterType.IsTaken && value)
                SharedLogic.EventManager.PushEvent(new QuestTakedEvent(_quests[id]));
            // A reward taken can satisfy another quest's QuestComplete requirement, so available
            // quests are rechecked.
            if (type == QuestParameterType.IsRewardTaken && value)
                TakeAvailableQuests();
        }

        public Quest GetTrackedQuest()
        {
            // Null when the tracked quest is not in progress or no longer has a definition.
            var tracked = State.AllQuests.FirstOrDefault(q => q.IsTracked && q.IsTaken && !q.IsRewardTaken);
            return tracked == null ? null : ById(tracked.QuestId);
        }

        public List<Quest> GetActiveQuests()
        {
            // Saved states whose hash matches no current definition give null in ById and are
            // dropped.
            return State.AllQuests
                .Where(q => q.IsTaken && !q.IsRewardTaken)
                .Select(q => ById(q.QuestId))
                .Where(q => q != null)
                .ToList();
        }

        public bool CheckQuestCompleted(Quest quest)
        {
            var obj = Find(quest.QuestId);
            if (obj == null || !obj.IsTaken)
                return false;
            // Once completed, a quest stays completed here without recounting.
            if (obj.IsCompleted)
                return true;

            foreach (var condition in quest.QuestConditions)
            {
                // With Counter 5 and a start count of 12, a current count of 16 gives 4 and fails,
                // while 17 passes. A quest with no conditions passes on its first check.
                if (Count(condition.Value) - GetQuestStartCounters(quest.QuestId, condition.Key) < condition.Value.Counter)
                    return false;
            }

            SetQuestState(QuestParameterType.IsCompleted, quest.QuestId, true);
            if (quest.AutoReward)
                CollectReward(quest.QuestId);
            return true;
        }

        public int GetQuestStartCounters(string id, int key)
        {
            var obj = Find(id);
            int counter;
            // No snapshot counts as 0, so the whole statistic counts toward the goal.
            if (obj == null || obj.StartCounters == null || !obj.StartCounters.TryGetValue(key, out counter))
                return 0;
            return counter;
        }

        [SharedLogicCommand]
        public bool CollectReward(string id)
        {
            var obj = Find(id);
            // Pays only once, and only for a completed quest.
            if (obj == null || !obj.IsCompleted || obj.IsRewardTaken)
                return false;

            var quest = _quests[id];
            if (quest.QuestRewardExp > 0)
                SharedLogic.Get<ExperienceModule>().AddExp(quest.QuestRewardExp);
            // Only positive amounts are paid, so the cast to uint never sees a negative value.
            if (quest.QuestRewardMoney > 0)
                SharedLogic.Get<MoneyModule>().AddMoney((uint)quest.QuestRewardMoney);
            foreach (var item in quest.QuestRewardItem)
            {
                // Items go to mail storage tagged with RewardSource.
                SharedLogic.Get<MailStorageModule>().AddItem(item.Key, item.Value, RewardSource);
            }

            SharedLogic.Get<StatisticModule>().StoreStatitic(ActionType.QuestComplete, id, 1);
            SharedLogic.EventManager.PushEvent(new QuestRewardTakenEvent(quest));
            // Set last, after the payout, statistic and event; this also untracks the quest and
            // offers follow-ups.
            SetQuestState(QuestParameterType.IsRewardTaken, id, true);
            return true;
        }

        public Quest GetQuestByID(string id)
        {
            // Unlike the state methods, an unknown id throws KeyNotFoundException here.
            return _quests[id];
        }

        protected override void MakeDefaultStateProtected()
        {
            // Starts empty; AfterSetState adds an entry for each configured quest.
            State = new QuestContainer { AllQuests = new List<QuestContainerObj>() };
        }

        protected override void AfterSetState()
        {
            base.AfterSetState();
            _quests = new Dictionary<string, Quest>();
            _fromStart = new Dictionary<string, bool>();
            _requires = new Dictionary<string, List<QuestRequiresConfig>>();

            var conditions = Definitions.GetAll<QuestConditionsConfig>();
            foreach (var config in Definitions.GetAll<QuestConfig>())
            {
                _quests[config.Id] = new Quest
                {
                    QuestId = config.Id,
                    QuestIconName = config.QuestIconName,
                    QuestKeyName = config.GetNameKey(),
                    QuestDescriptionKey = config.GetDescriptionKey(),
                    QuestConditions = conditions.Where(c => c.QuestId == config.Id)
                        .ToDictionary(c => c.ActionString.ComputeHash(), ToConditionObj),
                    QuestRewardItem = config.QuestRewardItem ?? new Dictionary<string, int>(),
                    QuestRewardExp = config.QuestRewardExp,
                    QuestRewardMoney = config.QuestRewardMoney,
                    AutoReward = config.AutoReward,
                    QuestDialogueStart = config.QuestDialogueStart ?? new string[0],
                    QuestDialogueEnd = config.QuestDialogueEnd ?? new string[0]
                };
                _fromStart[config.Id] = config.FromStart;
                _requires[config.Id] = new List<QuestRequiresConfig>();

                var hash = config.Id.ComputeHash();
                // Existing saved entries keep their flags and counters; only missing quests get a
                // fresh entry, so every configured quest has state.
                if (State.AllQuests.All(q => q.QuestId != hash))
                    State.AllQuests.Add(new QuestContainerObj { QuestId = hash, StartCounters = new Dictionary<int, int>() });
            }

            foreach (var require in Definitions.GetAll<QuestRequiresConfig>())
            {
                // Requirements naming an unknown quest are ignored.
                if (_requires.ContainsKey(require.QuestId))
                    _requires[require.QuestId].Add(require);
            }

            SharedLogic.Get<StatisticModule>().onStatsChanged += OnStatsChanged;
            // Quests marked FromStart without requirements, and quests whose requirements the
            // loaded state already meets, are taken here.
            TakeAvailableQuests();
        }

        private void OnStatsChanged(ActionType type, string itemId, int count)
        {
            foreach (var quest in GetActiveQuests())
            {
                // Only quests with a condition of the changed action type are rechecked.
                if (quest.QuestConditions.Values.Any(c => c.Type == type))
                    CheckQuestCompleted(quest);
            }

            // Run on every change so that quests whose requirements have since been met are taken.
            TakeAvailableQuests();
        }

        private void TakeAvailableQuests()
        {
            foreach (var quest in _quests.Values)
            {
                var obj = Find(quest.QuestId);
                if (obj.IsTaken || obj.IsRewardTaken)
                    continue;

                var requires = _requires[quest.QuestId];
                // A quest with no requirements is taken only if it is marked FromStart; a quest
                // with requirements needs all of them to hold.
                if (!_fromStart[quest.QuestId] && requires.Count == 0)
                    continue;
                if (requires.All(IsRequirementMet))
                    SetQuestState(QuestParameterType.IsTaken, quest.QuestId, true);
            }
        }

        private bool IsRequirementMet(QuestRequiresConfig require)
        {
            // Enum.Parse throws on a type or compare name that is not defined.
            var type = (ActionType)Enum.Parse(typeof(ActionType), require.QuestRequiresType);
            var compare = (ConfigUtils.CompareType)Enum.Parse(typeof(ConfigUtils.CompareType), require.CompareType);
            switch (type)
            {
                case ActionType.QuestComplete:
                    // A required quest counts as done once its reward has been taken, not when it
                    // is completed.
                    return GetQuestState(QuestParameterType.IsRewardTaken, require.Requirement);
                case ActionType.PlayerLevel:
                    return ConfigUtils.CompareByType(compare, SharedLogic.Get<ExperienceModule>().GetLvl(), int.Parse(require.Requirement));
                case ActionType.PlayerEnergy:
                    return ConfigUtils.CompareByType(compare, SharedLogic.Get<EnergyModule>().GetCurrentEnergy(), int.Parse(require.Requirement));
                default:
                    // Any other requirement type is never met, so TakeAvailableQuests never takes
                    // such a quest.
                    return false;
            }
        }

        private Dictionary<int, int> CountConditions(Quest quest)
        {
            return quest.QuestConditions.ToDictionary(c => c.Key, c => Count(c.Value));
        }

        private int Count(QuestConditionObj condition)
        {
            var statistic = SharedLogic.Get<StatisticModule>();
            // A condition's count is the sum over its items: ItemIds a and b at 3 and 4 give 7,
            // and no items give 0.
            return condition.ItemIds.Sum(item => statistic.GetStatisticCount(condition.Type, item));
        }

        private static QuestConditionObj ToConditionObj(QuestConditionsConfig config)
        {
            return new QuestConditionObj
            {
                Type = (ActionType)Enum.Parse(typeof(ActionType), config.ActionType),
                ItemIds = config.ItemIds ?? new string[0],
                Counter = config.Counter,
                IconName = config.IconId,
                ConditionInfo = config.ConditionInfo,
                ConditionHelpInfo = config.ConditionHelpInfo
            };
        }

        private QuestContainerObj Find(string id)
        {
            // Checking the id against _quests first keeps saved state of quests that are no longer
            // configured out of reach.
            if (id == null || !_quests.ContainsKey(id))
                return null;
            var hash = id.ComputeHash();
            return State.AllQuests.FirstOrDefault(q => q.QuestId == hash);
        }

        private Quest ById(int hash)
        {
            // Scans all definitions, hashing each id, to map a stored hash back to its quest.
            return _quests.Values.FirstOrDefault(q => q.QuestId.ComputeHash() == hash);
        }
    }
}
