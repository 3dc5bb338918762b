/*
 * Carries no data. TraceType is Overflow, and LineNo, reachable only through the interface, is
 * always -1.
 */
namespace PyTutor.Visualizer.Traces
{
    public class OverflowTrace : IVisualizerTrace
    {
        public VisualizerTraceType TraceType
        {
            get { return VisualizerTraceType.Overflow; }
        }

        int IVisualizerTrace.LineNo
        {
            get { return -1; }
        }
    }
}
