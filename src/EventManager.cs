using System.Collections.Generic;

namespace GameWorld
{
    /// <summary>
    /// Game events by name: parts register handlers, and whoever raises an event (a battle raises "Battle")
    /// calls TriggerEvent.
    /// </summary>
    public static class EventManager
    {
        public enum ListenerQueue
        {
            Game
        }

        public delegate bool Handler<T>(string eventName, object sender, T args);

        private static readonly Dictionary<string, System.Delegate> Handlers = new Dictionary<string, System.Delegate>();

        public static void RegisterEvent<T>(string eventName, Handler<T> handler, ListenerQueue queue)
        {
            Handlers.TryGetValue(eventName, out var handlers);
            Handlers[eventName] = System.Delegate.Combine(handlers, handler);
        }

        public static void UnregisterEvent<T>(string eventName, Handler<T> handler, ListenerQueue queue)
        {
            if (Handlers.TryGetValue(eventName, out var handlers))
            {
                Handlers[eventName] = System.Delegate.Remove(handlers, handler);
            }
        }

        /// <summary>
        /// Calls the handlers registered for that name with arguments of type T.
        /// </summary>
        public static void TriggerEvent<T>(string eventName, object sender, T args)
        {
            if (Handlers.TryGetValue(eventName, out var handlers) && handlers is Handler<T> handler)
            {
                handler(eventName, sender, args);
            }
        }
    }
}
