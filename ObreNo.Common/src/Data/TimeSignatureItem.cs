using System.Collections.Generic;

namespace ObreNo.Common.Data
{
    /// <summary>
    /// A class to remember the details of a single time signature
    /// </summary>
    public class TimeSignatureItem
    {
        /// <summary>
        /// The number of beats in a measure (eg, 4 in the time signature "4/4", 3 in the time signature "3/4")
        /// </summary>
        public int BeatsPerMeasure { get; set; }

        /// <summary>
        /// The "note" that represents the beat note. For example, "4" in the time signature "4/4", "8" in the time signature "6/8"
        /// </summary>
        public int BeatNote { get; set; }

        /// <summary>
        /// Six beats of eighth notes prints "6 / 8".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} / {1}", this.BeatsPerMeasure.ToString(), this.BeatNote.ToString());
        }

        public TimeSignatureItem()
        {
        }

        /// <summary>
        /// Copy constructor; item must not be null.
        /// </summary>
        public TimeSignatureItem(TimeSignatureItem item)
            : this()
        {
            this.BeatsPerMeasure = item.BeatsPerMeasure;
            this.BeatNote = item.BeatNote;
        }

        public TimeSignatureItem(int beatsPerMeasure, int beatNote)
            : this()
        {
            this.BeatsPerMeasure = beatsPerMeasure;
            this.BeatNote = beatNote;
        }
    }

    /// <summary>
    /// Used to sort the time signatures
    /// </summary>
    public class TimeSignatureComparer : IComparer<TimeSignatureItem>
    {
        #region IComparer<TimeSignatureItem> Members

        /// <summary>
        /// Orders by BeatsPerMeasure only, ascending; 6/8 and 6/4 compare equal, so their relative
        /// order after a sort is not fixed. Null items throw.
        /// </summary>
        public int Compare(TimeSignatureItem x, TimeSignatureItem y)
        {
            int beatsx = x.BeatsPerMeasure;
            int beatsy = y.BeatsPerMeasure;

            if (beatsx == beatsy)
                return 0;
            else
            {
                if (beatsy > beatsx)
                    return -1;
                else
                    return 1;
            }
        }

        #endregion
    }
}
