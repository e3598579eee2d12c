using System;
using System.Collections.Generic;
using UnityEngine;

namespace DemoObserver
{
    /// <summary>
    /// The one dispatcher behind EventDispatcherExtension. It lives on a GameObject made on first
    /// use, so a new scene starts with no listeners.
    /// </summary>
    public class EventDispatcher : MonoBehaviour
    {
        static EventDispatcher instance;

        public static EventDispatcher Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject("EventDispatcher").AddComponent<EventDispatcher>();
                }
                return instance;
            }
        }

        Dictionary<EventID, Action<object>> listeners = new Dictionary<EventID, Action<object>>();

        public void RegisterListener(EventID eventID, Action<object> callback)
        {
            listeners.TryGetValue(eventID, out var current);
            listeners[eventID] = current + callback;
        }

        /// <summary>
        /// Calls the listeners registered when the post starts, so one added or removed meanwhile
        /// does not break it.
        /// </summary>
        public void PostEvent(EventID eventID, object param)
        {
            if (listeners.TryGetValue(eventID, out var callbacks) && callbacks != null)
            {
                callbacks(param);
            }
        }

        public void RemoveListener(EventID eventID, Action<object> callback)
        {
            if (listeners.TryGetValue(eventID, out var current))
            {
                listeners[eventID] = current - callback;
            }
        }
    }
}
