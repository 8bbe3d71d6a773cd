/*
 * Routes events by type string to listeners stored as one combined delegate per type, so all
 * listeners for a type run in the order they were added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MelneMex
{
    public class EventDispatcher
    {
        private readonly Dictionary<string, CEventHandler> _eventListeners = new Dictionary<string, CEventHandler>();

        public EventDispatcher() { }

        public virtual void AddEventListener(string type, CEventHandler listener)
        {
            CEventHandler handler;
            if (_eventListeners.TryGetValue(type, out handler))
            {
                // Adding the same listener twice keeps both entries, so it is called twice per
                // dispatch.
                _eventListeners[type] = handler + listener;
                return;
            }

            _eventListeners.Add(type, listener);
        }

        public virtual bool HasEventListener(string type, CEventHandler listener)
        {
            CEventHandler handler;
            return (_eventListeners.TryGetValue(type, out handler)
                    && handler != null && handler.GetInvocationList().Contains(listener));
        }

        public virtual void RemoveEventListener(string type, CEventHandler listener)
        {
            CEventHandler handler;
            if (_eventListeners.TryGetValue(type, out handler) && handler != null)
            {
                // Delegate subtraction drops the last matching entry, and removing the only
                // listener leaves the key mapped to null, which the null checks elsewhere handle.
                _eventListeners[type] = handler - listener;
            }
        }

        public virtual void RemoveEventListeners(string type)
        {
            _eventListeners.Remove(type);
        }

        public virtual void DispatchEvent(CEvent evt)
        {
            CEventHandler handler;
            if (_eventListeners.TryGetValue(evt.type, out handler) && handler != null)
            {
                evt.target = evt.target ?? this;
                // Listeners run synchronously in order, and one that throws stops the rest from
                // being called for this event.
                handler(evt);
            }
        }

        public virtual void DispatchEvent(string type, object data = null)
        {
            DispatchEvent(new CEvent(type, data));
        }
    }
}
