using System;
using System.Collections.Generic;

namespace Utility.Events
{
    /// <summary>
    /// An event whose handlers are registered per target; invoking it for a target calls only that
    /// target's handlers, in the order they were added, through the invoker given at construction.
    /// </summary>
    public class UtilityEvent<TTarget, TDelegate>
    {
        private Dictionary<TTarget, List<TDelegate>> listeners = new Dictionary<TTarget, List<TDelegate>>();
        private Action<TDelegate> invoker;

        public UtilityEvent(Action<TDelegate> invoker)
        {
            this.invoker = invoker;
        }

        public void AddListener(TTarget target, TDelegate listener)
        {
            if (!listeners.ContainsKey(target))
            {
                listeners.Add(target, new List<TDelegate>());
            }
            listeners[target].Add(listener);
        }

        /// <summary>
        /// Removes every handler of the target.
        /// </summary>
        public void RemoveListener(TTarget target)
        {
            listeners.Remove(target);
        }

        public void InvokeForTarget(TTarget target)
        {
            if (!listeners.ContainsKey(target))
            {
                return;
            }

            foreach (TDelegate listener in listeners[target])
            {
                invoker(listener);
            }
        }
    }
}
