/*
 * Holds one observable stack and one observable heap and pushes a visual trace into both. Each
 * pass is wrapped in Updating and Updated events. Refresh hands the trace to each part's Refresh,
 * and Update hands it to each part's Sync. In both, the stack is handled before the heap.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using PyTutor.Visualizer.Traces;
using PyTutor.Visualizer.PyObject;


namespace PyTutor.Visualizer.ObjectModel
{
    public class ObservableTrace
    {		
		public event EventHandler Updating;
		public event EventHandler Updated;
		
		ObservableStack _Stack = new ObservableStack();
		ObservableHeap _Heap = new ObservableHeap();

		public ObservableStack Stack { get { return _Stack; } }
        public ObservableHeap Heap { get { return _Heap; } }

		public void Refresh(IVisualTrace trace)
		{
            EventHandler update;
            // The handler is copied to a local before the null check, so a handler removed between
            // the check and the call cannot cause a null invoke. Sender and args are both null.
            if ((update = Updating) != null)
            {
                update(null, null);
            }

            _Stack.Refresh(trace);
            _Heap.Refresh(trace);

            EventHandler updated;
            if ((updated = Updated) != null)
            {
                updated(null, null);
            }
		}

        public void Update(IVisualTrace trace)
        {
            EventHandler update;
            if ((update = Updating) != null)
            {
                update(null, null);
            }

            _Stack.Sync(trace);
            _Heap.Sync(trace);

            EventHandler updated;
            if ((updated = Updated) != null)
            {
                updated(null, null);
            }
        }
    }
}
