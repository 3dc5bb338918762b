using System;
using Telvelor.Extensions;
using Windows.Data.Json;

namespace PyTutor.Visualizer.Traces
{
    /// <summary>
    /// A trace type indicating that an internal exception has halted the running of the program.
    /// </summary>
    public class InternalExceptionTrace : IVisualizerTrace
    {
        /// <summary>
        /// Instances come only from LaodJson.
        /// </summary>
        private InternalExceptionTrace( )
        { }
        public String Message { get; private set; }
        public String ExceptionType { get; private set; }

        VisualizerTraceType IVisualizerTrace.TraceType
        {
            // A RuntimeException: TracesPresenter shows it as an internal error, not an ExceptionTrace.
            get { return VisualizerTraceType.RuntimeException; }
        }

        // Always -1
        public int LineNo { get { return -1; } }

        // Resource safe loader
        public static InternalExceptionTrace LaodJson( JsonObject jsonObject )
        {
            // No line number is read; LineNo is fixed at -1.
            return new InternalExceptionTrace( )
            {
                ExceptionType = jsonObject.TryGet( "EXT" ).TryGetString( ),
                Message = jsonObject.TryGet( "EMG" ).TryGetString( )
            };
        }
    }
}
