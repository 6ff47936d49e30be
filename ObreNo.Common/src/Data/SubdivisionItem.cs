using System.Collections.Generic;

namespace ObreNo.Common.Data
{
    /// <summary>
    /// A class to remember the details of a single subdivision
    /// </summary>
    public class SubdivisionItem
    {
        /// <summary>
        /// The number of subdivisions (2 is an 8th note, 4 is a 16th note, etc)
        /// </summary>
        public int Subdivisions { get; set; }

        public SubdivisionItem()
        {
        }

        /// <summary>
        /// Copy constructor; item must not be null.
        /// </summary>
        public SubdivisionItem(SubdivisionItem item)
            : this()
        {
            this.Subdivisions = item.Subdivisions;
        }

        public SubdivisionItem(int subdivisions)
            : this()
        {
            this.Subdivisions = subdivisions;
        }
    }

    /// <summary>
    /// Used to sort the subdivisions
    /// </summary>
    public class SubdivisionComparer : IComparer<SubdivisionItem>
    {
        #region IComparer<SubdivisionItem> Members

        /// <summary>
        /// Orders by ascending Subdivisions, so 2 sorts before 4. Null items throw.
        /// </summary>
        public int Compare(SubdivisionItem x, SubdivisionItem y)
        {
            int subx = x.Subdivisions;
            int suby = y.Subdivisions;

            if (subx == suby)
                return 0;
            else
            {
                if (suby > subx)
                    return -1;
                else
                    return 1;
            }
        }

        #endregion
    }
}
