/*
 * Base for looping-selector data sources: subclasses supply GetNext and GetPrevious to walk the
 * items around a given one, while this class stores the selected item and raises SelectionChanged
 * when it changes.
 */
using System;
using System.Windows.Controls;
using Microsoft.Phone.Controls.Primitives;

namespace Safehouse
{
    public abstract class LoopingDataSourceBase : ILoopingSelectorDataSource
    {
        private object selectedItem;

        public abstract object GetNext(object relativeTo);

        public abstract object GetPrevious(object relativeTo);

        public object SelectedItem
        {
            get { return selectedItem; }
            set
            {
                // object.Equals keeps the event from firing when the same or an equal value is
                // assigned again, including null over null.
                if (!object.Equals(selectedItem, value))
                {
                    object oldValue = selectedItem;
                    selectedItem = value;
                    OnSelectionChanged(oldValue, selectedItem);
                }
            }
        }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        protected virtual void OnSelectionChanged(object oldSelectedItem, object newSelectedItem)
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot leave it null; the event carries one-element removed and added
            // arrays.
            EventHandler<SelectionChangedEventArgs> handler = this.SelectionChanged;
            if (handler != null)
            {
                handler(this, new SelectionChangedEventArgs(new object[] { oldSelectedItem }, new object[] { newSelectedItem }));
            }
        }
    }
}
