using System.Collections.Generic;
using PyTutor.Visualizer;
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
            Assert.Throws<KeyNotFoundException>(() => VisualTracesCollection.TraceTypeFromString("X"));
        }
    }
}
