/*
 * Plain data for one condition: an action type, a comparison kind, a temporary stat kind, a
 * counter and a compare id.
 */
using SharedLogic.ConcreteSharedLogic.src.Modules;

namespace ConcreteSharedLogic.Modules
{
    public class Condition
    {
        public ActionType ConditionType;
        public ConfigUtils.CompareType CompareType;
        public TemporaryStats TemporaryTypes;
        public int Counter;
        public string CompareId;
    }
}
