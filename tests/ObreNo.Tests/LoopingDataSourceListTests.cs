/*
 * Checks that LoopingDataSourceList wraps from the last item to the first and back. It also checks
 * that the list finds a selected item through its Comparer rather than by reference, using three
 * time signatures as the items.
 */
using System.Collections.Generic;
using ObreNo.Common.Data;
using ObreNo.Controller;
using Xunit;

namespace ObreNo.Tests
{
    public class LoopingDataSourceListTests
    {
        private static LoopingDataSourceList<TimeSignatureItem> Source()
        {
            return new LoopingDataSourceList<TimeSignatureItem>
            {
                Comparer = new TimeSignatureComparer(),
                Items = new List<TimeSignatureItem>
                {
                    new TimeSignatureItem(2, 4),
                    new TimeSignatureItem(3, 4),
                    new TimeSignatureItem(4, 4)
                }
            };
        }

        [Fact]
        public void NeighboursWrapAtBothEnds()
        {
            var source = Source();

            Assert.Same(source.Items[0], source.GetNext(source.Items[2]));
            Assert.Same(source.Items[2], source.GetPrevious(source.Items[0]));
            // Items[1] is 3/4, so its next is 4/4 at index 2, a plain step with no wrap.
            Assert.Same(source.Items[2], source.GetNext(source.Items[1]));
        }

        [Fact]
        public void SelectionIsMatchedByTheComparer()
        {
            var source = Source();
            // A new 4/4 instance rather than Items[2] itself, so its neighbours can only be found
            // if the comparer treats equal signatures as equal.
            source.SelectedItem = new TimeSignatureItem(4, 4);

            Assert.Same(source.Items[0], source.GetNext(source.SelectedItem));
            Assert.Same(source.Items[1], source.GetPrevious(source.SelectedItem));
        }
    }
}
