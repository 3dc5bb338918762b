/*
 * Marks a point where the user must be asked for input. It carries the prompt ("PMT"), the line
 * ("LNO") and the output so far ("STO").
 */
using System;
using Windows.Data.Json;
using Telvelor.Extensions;

namespace PyTutor.Visualizer.Traces
{
    /// <summary>
    /// A trace type indicating that the user must be asked for input.
    /// </summary>
    public class UserInputTrace : IVisualizerTrace
    {
        public String Prompt { get; private set; }

        VisualizerTraceType IVisualizerTrace.TraceType
        {
            get { return VisualizerTraceType.Input; }
        }

        public int LineNo { get; private set; }

        public String StandardOutput { get; private set; }

        internal static UserInputTrace LoadJson( JsonObject jsonObject )
        {
            // All three keys are read through TryGet.
            return new UserInputTrace( )
            {
                StandardOutput = jsonObject.TryGet( "STO" ).TryGetString( ),
                LineNo = jsonObject.TryGet( "LNO" ).TryGetInteger( ),
                Prompt = jsonObject.TryGet( "PMT" ).TryGetString( ),
            };
        }
    }
}
