/*
 * Holds one shared first-in, first-out queue of notification settings. Get dequeues and throws
 * InvalidOperationException when the queue is empty.
 */
using System.Collections.Generic;

namespace UI
{
    public static class Notifications
    {
        public static Queue<NotifSettings> Queue = new Queue<NotifSettings>();

        public static void Add(NotifSettings log)
        {
            Queue.Enqueue(log);
        }

        public static NotifSettings Get()
        {
            return Queue.Dequeue();
        }
    }
}
