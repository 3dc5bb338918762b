/*
 * Bindable call stack whose item 0 is always the Globals frame and whose item i + 1 mirrors trace
 * frame i. Sync reuses existing frames by position, appends frames for deeper calls and drops
 * frames that have returned. Refresh starts from a single Globals frame and then syncs.
 */
using PyTutor.Visualizer.PyObject;
using PyTutor.Visualizer.Traces;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PyTutor.Visualizer.ObjectModel
{
    public class ObservableStack : ObservableCollection<ObservableStackFrame>
    {
        public ObservableStack()
        {
            Add(new ObservableStackFrame("Globals"));
        }

        internal void Refresh(IVisualTrace visualTrace)
        {
            Clear();
            Add(new ObservableStackFrame("Globals"));
            Sync(visualTrace);
        }

        internal void Sync(IVisualTrace stepTrace)
        {
            int i = 0;
            // Only the overlap between the shown frames past Globals and the trace's frames is
            // updated in place.
            for (; i < Count - 1 && i < stepTrace.Stack.Count; i++)
            {
                this[i + 1].Sync(stepTrace.Stack[i].FunctionName, stepTrace.Stack[i].Variables);
            }

            this[0].Sync("Globals", stepTrace.Globals);

            if (Count - 1 < stepTrace.Stack.Count)
            {
                int length = stepTrace.Stack.Count;
                for (i = Count - 1; i < length; i++)
                {
                    var frame = new ObservableStackFrame(stepTrace.Stack[i].FunctionName);
                    frame.Sync(stepTrace.Stack[i].FunctionName, stepTrace.Stack[i].Variables);
                    Add(frame);
                }
            }
            else if (Count - 1 > stepTrace.Stack.Count)
            {
                int length = stepTrace.Stack.Count;
                // Removes from the end down to index length + 1: with Count 4 and one trace frame,
                // items 3 and 2 go, leaving Globals and one frame.
                for (i = Count - 1; i > length; i--)
                {
                    RemoveAt(i);
                }
            }


            // A return value that is a heap reference is shown as a "Return Value" entry in the
            // innermost frame. The next Sync of that frame drops the entry unless the trace lists
            // that name.
            if (stepTrace is FunctionReturnTrace &&
                Count > 1 &&
                 (stepTrace as FunctionReturnTrace).ReturnValue.ObjectType == PythonObjectType.HeapReferance)
            {
                var returnValue = stepTrace as FunctionReturnTrace;
                var last = this[Count - 1];
                last.Variables.Add(new ObservableStackFrameItem("Return Value", returnValue.ReturnValue));
            }
        }
    }
}
