/*
 * Holds one auto-reset event that wakes the queue worker thread.
 */
using System.Threading;

namespace SACService
{
    class MyLockEvent
    {
        public static AutoResetEvent m_MyLockEvent = new AutoResetEvent(false);
    }
}
