using Telvelor.Extensions;
using Windows.Data.Json;

namespace PyTutor.Visualizer.Traces
{
    /// <summary>
    /// A trace type indicating that a syntax error occurred during the compile phase, and the program will not run.
    /// </summary>
    public class SyntaxErrorTrace : IVisualizerTrace
    {
        // necessary error data
        public string Message { get; private set; }

        /// <summary>
        /// Missing keys load as default values through TryGet.
        /// </summary>
        public int LineNo { get; private set; }

        // optional error data
        public int Offset { get; private set; }


        VisualizerTraceType IVisualizerTrace.TraceType
        {
            get { return VisualizerTraceType.SyntaxError; }
        }

        // Resource-safe loader
        public static SyntaxErrorTrace LoadJson( JsonObject jsonObject )
        {
            return new SyntaxErrorTrace( )
            {
                Message = jsonObject.TryGet( "EMG" ).TryGetString( ),
                LineNo = jsonObject.TryGet( "LNO" ).TryGetInteger( ),
                Offset = jsonObject.TryGet( "OFT" ).TryGetInteger( ),
            };
        }
    }
}
