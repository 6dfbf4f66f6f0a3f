/*
 * Base for helper checks: a message type, and whether its condition currently holds.
 */
namespace HelperSystem
{
    public abstract class AbstractHelperCondition : IHelperUnit
    {
        protected HelperMessageType _messageType;

        public HelperMessageType GetHelperMessageID()
        {
            return _messageType;
        }

        public abstract bool IsAvailable();
    }
}
