/*
 * Parses a whole execution log into an ordered list of traces. LoadJson keeps the raw text and
 * reads the optional script ("C") and inputs ("I"). It then hands each object in the required "T"
 * array to LoadTrace. LoadTrace maps the "EVT" code through TraceTypeFromString and dispatches to
 * the matching trace loader. The list order matches the order of the "T" array.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Telvelor;
using Windows.Data.Json;
using PyTutor.Visualizer.Traces;

namespace PyTutor.Visualizer
{
    public class VisualTracesCollection : List<IVisualizerTrace>
    {
        #region Data
        public string Script { get; private set; }
        public string RawJson { get; private set; }
        public string[] Inputs { get; private set; }
        #endregion

        #region Loading from Json
        public static VisualTracesCollection LoadJson( String json )
        {
            // RawJson holds the exact input string, not a re-serialized copy.
            var traces = new VisualTracesCollection( ) { RawJson = json };
            // Invalid JSON makes Parse throw, so no collection is returned.
            var jsonObject = JsonObject.Parse( json );

            // "C" is optional. If it is missing, KeyNotFoundException is swallowed and Script
            // stays null.
            try
            {
                traces.Script = jsonObject[ "C" ].GetString( );
            }
            catch ( KeyNotFoundException )
            { }

            // "I" is optional. If it is missing, Inputs stays null; if present, the array is sized
            // to the element count and filled in order.
            try
            {
                var input = jsonObject[ "I" ].GetArray( );
                traces.Inputs = new string[ input.Count ];
                int count = 0;
                foreach ( var item in input )
                {
                    traces.Inputs[ count++ ] = item.GetString( );
                }
            }
            catch ( KeyNotFoundException )
            { }

            // "T" has no catch, so a missing key throws KeyNotFoundException out of LoadJson.
            var eventArray = jsonObject[ "T" ].GetArray( );
            foreach ( var evt in eventArray )
            {
                traces.Add( LoadTrace( evt.GetObject( ) ) );
            }
            return traces;
        }

        /// <summary>
        /// Each of the nine codes in the dictionary has a case. Overflow needs no JSON fields, so
        /// it is built directly.
        /// </summary>
        private static IVisualizerTrace LoadTrace( JsonObject jsonObject )
        {
            var type = TraceTypeFromString( jsonObject[ "EVT" ].GetString( ) );
            switch ( type )
            {
                case VisualizerTraceType.Step:
                    return LineStepTrace.LoadJson( jsonObject );
                case VisualizerTraceType.Call:
                    return FunctionCallTrace.LoadJson( jsonObject );
                case VisualizerTraceType.Return:
                    return FunctionReturnTrace.LoadJson( jsonObject );
                case VisualizerTraceType.Exception:
                    return ExceptionTrace.LaodJson( jsonObject );
                case VisualizerTraceType.RuntimeException:
                    return InternalExceptionTrace.LaodJson( jsonObject );
                case VisualizerTraceType.Input:
                    return UserInputTrace.LoadJson( jsonObject );
                case VisualizerTraceType.Overflow:
                    return new OverflowTrace( );
                case VisualizerTraceType.SyntaxError:
                    return SyntaxErrorTrace.LoadJson( jsonObject );
                case VisualizerTraceType.InputError:
                    return InputErrorTrace.LoadJson( jsonObject );
                // This is reached only if a trace type is mapped without a case. An unknown code
                // already fails earlier, in TraceTypeFromString.
                default:
                    throw new NotImplementedException( );
            }
        }

        /// <summary>
        /// The map is built lazily on the first call and reused after that.
        /// </summary>
        private static Dictionary<string, VisualizerTraceType> _TraceTypeDict;
        [DebuggerStepThrough]
        public static VisualizerTraceType TraceTypeFromString( String str )
        {
            if ( _TraceTypeDict == null )
            {
                _TraceTypeDict = new Dictionary<string, VisualizerTraceType>
                {
                    { "S", VisualizerTraceType.Step }, 
                    { "C", VisualizerTraceType.Call },
                    { "R", VisualizerTraceType.Return },
                    { "I", VisualizerTraceType.Input },
                    { "E", VisualizerTraceType.Exception },
                    { "O", VisualizerTraceType.Overflow },
                    { "RE", VisualizerTraceType.RuntimeException },
                    { "SE", VisualizerTraceType.SyntaxError },
                    { "IE", VisualizerTraceType.InputError }
                };
            }
            // An unknown code throws KeyNotFoundException. For example, "RE" gives
            // RuntimeException, which LoadTrace loads as an InternalExceptionTrace.
            return _TraceTypeDict[ str ];
        }
        #endregion
    }
}
