using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace TALNONOR.Domain
{
    /// <summary>
    /// A bindable list of model items that tells of each item added.
    /// </summary>
    public class ListBase<T> : BindingList<T>
    {
        /// <summary>
        /// Raised for every item added, by Add, AddRange or the serializer.
        /// </summary>
        public event EventHandler<ListChangedEventArgs<T>> ItemAdded;

        public void AddRange(IEnumerable<T> items)
        {
            foreach (T item in items)
                Add(item);
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            EventHandler<ListChangedEventArgs<T>> handler = ItemAdded;
            if (handler != null)
                handler(this, new ListChangedEventArgs<T>(item));
        }

        /// <summary>
        /// Ends loading on each item that has a loading state.
        /// </summary>
        public void ResumeValidation()
        {
            foreach (T item in this)
            {
                InitializableObjectBase initializable = item as InitializableObjectBase;
                if (initializable != null)
                    initializable.ResumeValidation();
            }
        }
    }

    public class ListChangedEventArgs<T> : EventArgs
    {
        private readonly T affectedItem;

        public ListChangedEventArgs(T affectedItem)
        {
            this.affectedItem = affectedItem;
        }

        public T AffectedItem
        {
            get { return affectedItem; }
        }
    }
}
