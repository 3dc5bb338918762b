/*
 * Tests two parts of the visualizer's trace code. One is the mapping from the trace format's event
 * codes to VisualizerTraceType. The other is how ObservableTrace rebuilds the variables of the
 * shown stack frame when a new step replaces it, whether the new frame has the same number of
 * variables or more.
 */
using System.Collections.Generic;
using System.Linq;
using PyTutor.Visualizer;
using PyTutor.Visualizer.ObjectModel;
using PyTutor.Visualizer.PyObject;
using PyTutor.Visualizer.Traces;
using Xunit;

namespace PyTutor.Tests
{
    public class TraceTests
    {
        [Fact]
        public void TraceTypeFromStringMapsEveryCodeOfTheFormat()
        {
            var codes = new Dictionary<string, VisualizerTraceType>
            {
                { "S", VisualizerTraceType.Step },
                { "C", VisualizerTraceType.Call },
                { "R", VisualizerTraceType.Return },
                { "E", VisualizerTraceType.Exception },
                { "RE", VisualizerTraceType.RuntimeException },
                { "I", VisualizerTraceType.Input },
                { "IE", VisualizerTraceType.InputError },
                { "O", VisualizerTraceType.Overflow },
                { "SE", VisualizerTraceType.SyntaxError },
            };

            foreach (var code in codes)
                Assert.Equal(code.Value, VisualTracesCollection.TraceTypeFromString(code.Key));
        }

        [Fact]
        public void TraceTypeFromStringThrowsForAnUnknownCode()
        {
            // An unknown code is not mapped to a default value. It throws KeyNotFoundException,
            // just as a plain dictionary lookup does.
            Assert.Throws<KeyNotFoundException>(() => VisualTracesCollection.TraceTypeFromString("X"));
        }
    
        [Fact]
        public void AStepShowsExactlyTheVariablesOfItsFrame()
        {
            var trace = new ObservableTrace();
            // The first step shows move with self, dx and dy. Each later Update replaces what is
            // shown.
            trace.Update(Step("move", "self", "dx", "dy"));

            // Typing step 7 after step 12: as many variables as shown, other names.
            trace.Update(Step("__init__", "self", "x", "y"));
            // Same count of three variables but different names. The labels must become the new
            // frame's names, not keep the old ones.
            Assert.Equal(new[] { "self", "x", "y" }, trace.Stack[1].Variables.Select(v => v.Label));

            // More variables than shown, one of the shown names gone.
            trace.Update(Step("move", "self", "dx", "dy", "z"));
            // Four variables replace three, and "dx"/"dy" come back while "x"/"y" go. The labels
            // must match the new frame exactly and in order.
            Assert.Equal(new[] { "self", "dx", "dy", "z" }, trace.Stack[1].Variables.Select(v => v.Label));
            // The frame label follows the function name, going back to move after __init__.
            Assert.Equal("move", trace.Stack[1].Label);
        }

        class StepTrace : IVisualTrace
        {
            public VisualizerTraceType TraceType { get { return VisualizerTraceType.Step; } }
            public int LineNo { get { return 1; } }
            public VariablesCollection Globals { get; set; }
            public Heap Heap { get; set; }
            public StackFrameCollection Stack { get; set; }
        }

        // The loaders read JSON through Windows.Data.Json, which is absent here, so the frame's
        // private setters are set the way the loaders would set them.
        static IVisualTrace Step(string function, params string[] names)
        {
            // Each value is a number made from the length of its name. The tests compare only
            // labels, so the values only need to exist.
            var locals = new VariablesCollection();
            foreach (var name in names)
                locals.Add(name, new PyNumber(name.Length.ToString(), false));
            var frame = new StackFrame();
            typeof(StackFrame).GetProperty("FunctionName").SetValue(frame, function);
            typeof(StackFrame).GetProperty("Variables").SetValue(frame, locals);
            var stack = new StackFrameCollection { frame };
            // The heap references start as an empty list, because this step refers to no heap
            // objects.
            typeof(StackFrameCollection).GetProperty("HeapReferances").SetValue(stack, new List<uint>());
            // Globals and heap are empty, so only the single frame's locals feed the update.
            return new StepTrace { Globals = new VariablesCollection(), Heap = new Heap(), Stack = stack };
        }
    }
}
