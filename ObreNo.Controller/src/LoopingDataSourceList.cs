using System.Collections.Generic;

namespace ObreNo.Controller
{
    /// <summary>
    /// A looping selector source over a list. Items are found by the Comparer, so an item that is
    /// only equal by the comparer, such as a new 4/4, still finds its neighbours.
    /// </summary>
    public class LoopingDataSourceList<T> : LoopingDataSourceBase
    {
        public IComparer<T> Comparer { get; set; }

        public IList<T> Items { get; set; }

        /// <summary>
        /// After the last item comes the first.
        /// </summary>
        public override object GetNext(object relativeTo)
        {
            int index = IndexOf(relativeTo);
            if (index < 0)
                return null;

            return Items[(index + 1) % Items.Count];
        }

        /// <summary>
        /// Before the first item comes the last.
        /// </summary>
        public override object GetPrevious(object relativeTo)
        {
            int index = IndexOf(relativeTo);
            if (index < 0)
                return null;

            return Items[(index + Items.Count - 1) % Items.Count];
        }

        private int IndexOf(object item)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if (Comparer.Compare(Items[i], (T)item) == 0)
                    return i;
            }
            return -1;
        }
    }
}
