/*
 * Base for looping selector sources: subclasses supply next and previous items, and this class
 * holds the selection and raises SelectionChanged with the old and new item when it changes.
 */
using System;
using System.Windows.Controls;
using Microsoft.Phone.Controls.Primitives;

namespace ObreNo.Controller
{
    public abstract class LoopingDataSourceBase : ILoopingSelectorDataSource
    {
        private object selectedItem;

        public abstract object GetNext(object relativeTo);

        public abstract object GetPrevious(object relativeTo);

        public object SelectedItem
        {
            get
            {
                return this.selectedItem;
            }

            set
            {
                // object.Equals handles null on either side and suppresses the event when the same
                // item is set again.
                if (!object.Equals(selectedItem, value))
                {
                    object oldSelectedItem = this.selectedItem;
                    this.selectedItem = value;
                    this.OnSelectionChanged(oldSelectedItem, this.selectedItem);
                }
            }
        }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        protected virtual void OnSelectionChanged(object oldSelectedItem, object newSelectedItem)
        {
            // The handler is copied to a local so a subscriber removed between the null check and
            // the call cannot cause a null invocation.
            var eventHandler = this.SelectionChanged;
            if (eventHandler != null)
            {
                eventHandler(this, new SelectionChangedEventArgs(new[] { oldSelectedItem }, new[] { newSelectedItem }));
            }
        }
    }
}
