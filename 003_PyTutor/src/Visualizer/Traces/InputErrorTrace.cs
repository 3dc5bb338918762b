/*
 * Holds an input error report: the message, line, offset and standard output. Unlike the snapshot
 * traces, it carries no stack, heap or globals. TraceType is reachable only through the interface.
 */
using Telvelor.Extensions;
using Windows.Data.Json;


namespace PyTutor.Visualizer.Traces
{
    public class InputErrorTrace : IVisualizerTrace
    {
        // necessary error data
        public string Message { get; private set; }

        public int LineNo { get; private set; }

        // optional error data
        public int Offset { get; private set; }

        VisualizerTraceType IVisualizerTrace.TraceType
        {
            get { return VisualizerTraceType.InputError; }
        }

        #region StandardOutput

        public string StandardOutput { get; private set; }

        #endregion
        // Resource-safe loader
        public static InputErrorTrace LoadJson( JsonObject jsonObject )
        {
            // Every field is read through TryGet, including the offset, which the field comments
            // mark as optional.
            return new InputErrorTrace( )
            {
                Message = jsonObject.TryGet( "EMG" ).TryGetString( ),
                LineNo = jsonObject.TryGet( "LNO" ).TryGetInteger( ),
                Offset = jsonObject.TryGet( "OFT" ).TryGetInteger( ),
                StandardOutput = jsonObject.TryGet( "STO" ).TryGetString( ),
            };
        }
    }
}
