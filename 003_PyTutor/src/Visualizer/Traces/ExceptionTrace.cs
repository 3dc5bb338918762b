using System;
using Telvelor.Extensions;
using Windows.Data.Json;

namespace PyTutor.Visualizer.Traces
{
    /// <summary>
    /// A trace type indicating that an exception leaves the program, and the program is about to exit.
    /// </summary>
    public class ExceptionTrace : IVisualizerTrace
    {
        /// <summary>
        /// Instances come only from LaodJson.
        /// </summary>
        private ExceptionTrace( )
        { }

        public string Message { get; private set; }
        public string ExceptionType { get; private set; }

        VisualizerTraceType IVisualizerTrace.TraceType
        {
            get { return VisualizerTraceType.Exception; }
        }

        public int LineNo { get; private set; }

        // Resource safe loader
        public static ExceptionTrace LaodJson( JsonObject jsonObject )
        {
            // Every field uses TryGet, so missing keys leave defaults instead of throwing.
            return new ExceptionTrace( )
            {
                LineNo = jsonObject.TryGet( "LNO" ).TryGetInteger( ),
                ExceptionType = jsonObject.TryGet( "EXT" ).TryGetString( ),
                Message = jsonObject.TryGet( "EMG" ).TryGetString( )
            };
        }
    }
}
