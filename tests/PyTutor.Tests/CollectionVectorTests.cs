/*
 * Checks that CollectionVector raises CollectionChanged once for each add, set, remove and clear,
 * and that each event carries both the action and the index it touched.
 */
using System.Collections.Generic;
using Telvelor.Collections;
using Xunit;

namespace PyTutor.Tests
{
    public class CollectionVectorTests
    {
        [Fact]
        public void ReportsEachChangeWithItsIndex()
        {
            var tabs = new CollectionVector<string>();
            var changes = new List<(CollectionChangeAction, int)>();
            tabs.CollectionChanged += (s, e) => changes.Add((e.Action, e.Index));

            tabs.Add("a");
            tabs.Add("b");
            tabs[1] = "c";
            tabs.RemoveAt(0);
            tabs.Clear();

            // Adds land at 0 and 1. Setting [1] is a change at 1. Removing the first item is index
            // 0. Clear gives a single Reset with index -1, not one removal per item.
            Assert.Equal(new[]
            {
                (CollectionChangeAction.ItemInserted, 0),
                (CollectionChangeAction.ItemInserted, 1),
                (CollectionChangeAction.ItemChanged, 1),
                (CollectionChangeAction.ItemRemoved, 0),
                (CollectionChangeAction.Reset, -1),
            }, changes);
        }
    }
}
