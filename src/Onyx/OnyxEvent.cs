/*
 * Events with zero, one or two arguments, each wrapping a multicast delegate. Subscribe and
 * Unsubscribe add and remove handlers, and Trigger calls them all in subscription order, doing
 * nothing when none are left.
 */
using System;

namespace Onyx
{
    public class OnyxEvent
    {
        private Action m_handlers;

        /// <summary>
        /// Subscribing the same handler twice makes it run twice per Trigger; one Unsubscribe
        /// removes one copy.
        /// </summary>
        public void Subscribe(Action handler) { m_handlers += handler; }

        public void Unsubscribe(Action handler) { m_handlers -= handler; }

        public void Trigger()
        {
            if (m_handlers != null) m_handlers();
        }
    }

    public class OnyxEvent<T>
    {
        private Action<T> m_handlers;

        public void Subscribe(Action<T> handler) { m_handlers += handler; }

        public void Unsubscribe(Action<T> handler) { m_handlers -= handler; }

        public void Trigger(T arg)
        {
            if (m_handlers != null) m_handlers(arg);
        }
    }

    public class OnyxEvent<T1, T2>
    {
        private Action<T1, T2> m_handlers;

        public void Subscribe(Action<T1, T2> handler) { m_handlers += handler; }

        public void Unsubscribe(Action<T1, T2> handler) { m_handlers -= handler; }

        public void Trigger(T1 arg1, T2 arg2)
        {
            if (m_handlers != null) m_handlers(arg1, arg2);
        }
    }
}
