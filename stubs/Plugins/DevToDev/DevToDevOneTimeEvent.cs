// Stand-in for DevToDev: DevToDev.DevToDevOneTimeEvent, an event meant to be sent once. Nothing is sent.
namespace DevToDev
{
    public class DevToDevOneTimeEvent
    {
        public DevToDevOneTimeEvent(string id, string eventName)
        {
        }

        public DevToDevOneTimeEvent(string id, string eventName, CustomEventParams eventParams)
        {
        }

        public DevToDevOneTimeEvent Send()
        {
            return this;
        }
    }
}
