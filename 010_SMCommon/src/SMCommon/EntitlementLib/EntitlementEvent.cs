/*
 * A generic event-args type that carries one read-only item of type T, set once by the
 * constructor.
 */
using System;

namespace talnenia.Controller.EntitlementLib
{
    public class EventArgs<T> : EventArgs
    {
        T _item;

        public EventArgs(T item)
        {
            this._item = item;
        }

        public T Item
        {
            get { return _item; }
        }
    }
}
