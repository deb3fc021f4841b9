/*
 * Event payload carrying one item of any type, set once at construction.
 */
using System;

namespace GarvaNia
{
    public class HistoryEventArgs<T> : EventArgs
    {
        private readonly T _Item;

        public HistoryEventArgs(T item)
        {
            _Item = item;
        }

        public T Item
        {
            get { return _Item; }
        }
    }
}
