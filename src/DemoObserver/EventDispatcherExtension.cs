/*
 * Lets any MonoBehaviour reach the shared EventDispatcher.Instance through short extension calls.
 */
using System;
using UnityEngine;

namespace DemoObserver
{
    public static class EventDispatcherExtension
    {
        /// <summary>
        /// The MonoBehaviour itself is not passed on, so the registration is tied only to the event
        /// ID and the callback.
        /// </summary>
        public static void RegisterListener(this MonoBehaviour listener, EventID eventID, Action<object> callback)
        {
            EventDispatcher.Instance.RegisterListener(eventID, callback);
        }

        public static void PostEvent(this MonoBehaviour listener, EventID eventID, object param)
        {
            EventDispatcher.Instance.PostEvent(eventID, param);
        }

        /// <summary>
        /// Callbacks for events posted this way get null as their parameter and must not
        /// dereference it.
        /// </summary>
        public static void PostEvent(this MonoBehaviour sender, EventID eventID)
        {
            EventDispatcher.Instance.PostEvent(eventID, null);
        }

        public static void RemoveEvent(this MonoBehaviour listener, EventID id, Action<object> callback)
        {
            EventDispatcher.Instance.RemoveListener(id, callback);
        }
    }
}
