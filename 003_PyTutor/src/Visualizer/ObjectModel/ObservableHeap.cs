/*
 * Keeps two bindable lists of heap objects in step with each trace: PrimaryObjects for ids the
 * stack references directly, and SecondaryObjects for every other heap entry. Sync reuses primary
 * entries whose id is still referenced and present, updating their Object, and drops the rest.
 * Refresh empties both lists first, so everything is rebuilt. The last heap passed in is kept for
 * id lookups.
 */
using PyTutor.Visualizer.Traces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace PyTutor.Visualizer.ObjectModel
{
    public class ObservableHeap
    {
        Heap recentHeap;

        public ObservableHeap()
        {
            PrimaryObjects = new System.Collections.ObjectModel.ObservableCollection<ObservableHeapObject>();
            SecondaryObjects = new System.Collections.ObjectModel.ObservableCollection<ObservableHeapObject>();
        }

        public System.Collections.ObjectModel.ObservableCollection<ObservableHeapObject> PrimaryObjects { get; private set; }
        public System.Collections.ObjectModel.ObservableCollection<ObservableHeapObject> SecondaryObjects { get; private set; }

        public PyObject.IPythonObject GetHeapObject(uint id)
        {
            // Null before the first Sync; an id absent from that heap makes the indexer throw,
            // which is caught and also gives null.
            if (recentHeap == null)
                return null;

            try
            {
                return recentHeap[id];
            }
            catch { return null; }
        }

        internal void Sync(IVisualTrace traces)
        {
            recentHeap = traces.Heap;
            List<uint> known = new List<uint>();
            List<ObservableHeapObject> invalid = new List<ObservableHeapObject>();
            foreach (var item in PrimaryObjects)
            {
                if (traces.Stack.HeapReferances.Contains(item.RefranceId) && traces.Heap.ContainsKey(item.RefranceId))
                {
                    known.Add(item.RefranceId);
                    item.Object = traces.Heap[item.RefranceId];
                }
                else
                    invalid.Add(item);
            }

            foreach (var item in invalid)
            {
                PrimaryObjects.Remove(item);
            }

            // New ids are appended in the stack's reference order, and each is expected to be in
            // the heap because the indexer throws otherwise. The known list stops an id listed
            // twice from being added twice.
            foreach (var objectId in traces.Stack.HeapReferances)
            {
                if (!known.Contains(objectId))
                {
                    PrimaryObjects.Add(
                        new ObservableHeapObject(objectId)
                        {
                            Object = traces.Heap[objectId]
                        });
                    known.Add(objectId);
                }
            }

            // With nested objects inlined, only directly referenced objects are listed.
            if (Settings.InlineNestedObjects)
            {
                SecondaryObjects.Clear();
                return;
            }

            invalid.Clear();

            SecondaryObjects.Clear();

            foreach (var item in traces.Heap)
            {
                if (!known.Contains(item.Key))
                {
                    // The heap iterates in ascending id order and each entry goes to the front, so
                    // the list ends up descending: heap ids 1, 2, 5 with only 2 on the stack give
                    // SecondaryObjects 5, 1.
                    SecondaryObjects.Insert(0,
                        new ObservableHeapObject(item.Key)
                        {
                            Object = traces.Heap[item.Key]
                        });
                    known.Add(item.Key);
                }
            }
        }

        internal void Refresh(IVisualTrace trace)
        {
            PrimaryObjects.Clear();
            SecondaryObjects.Clear();
            Sync(trace);
        }
    }
}
