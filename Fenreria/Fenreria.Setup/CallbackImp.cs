/*
 * Holds callbacks in the order they were added, duplicates kept, and hands each one to the action
 * CallAll receives.
 */
using System;
using System.Collections.Generic;

namespace Fenreria.Setup
{
    /// <summary>
    /// The registered callbacks of one kind.
    /// </summary>
    public class CallbackImp<T>
    {
        private readonly List<T> _callbacks = new List<T>();

        public void Add(T callback)
        {
            _callbacks.Add(callback);
        }

        public void CallAll(Action<T> call)
        {
            // Loops over a copy, so a callback added during the calls does not break the loop.
            foreach (var callback in _callbacks.ToArray())
            {
                call(callback);
            }
        }
    }
}
