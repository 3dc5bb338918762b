/*
 * Loads a function-call trace, which is a snapshot of line, output, stack, heap, globals and the
 * call's arguments. The initializer fills every snapshot part first. The heap ids of the globals
 * are then merged into the stack's reference list, and the "FAG" arguments are converted one by
 * one.
 */
using Windows.Data.Json;
using PyTutor.Visualizer.PyObject;
using Telvelor.Extensions;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PyTutor.Visualizer.Traces
{
    public class FunctionCallTrace : IVisualTrace
    {
        private FunctionCallTrace( string functionName )
        {
            this.FunctionName = functionName;
        }

        public VariablesCollection Globals { get; private set; }
        public Heap Heap { get; private set; }
        public StackFrameCollection Stack { get; private set; }
        public string FunctionName { get; private set; }
        public ReadOnlyCollection<IPythonObject> Arguments { get; private set; }

        #region Trace-specific properties
        public int LineNo { get; private set; }

        VisualizerTraceType IVisualizerTrace.TraceType
        {
            get { return VisualizerTraceType.Call; }
        }

        public string StandardOutput { get; private set; }
        #endregion

        internal static FunctionCallTrace LoadJson( JsonObject jsonObject )
        {
            // Only "STO" uses the plain indexer, so a missing "STO" key throws
            // KeyNotFoundException; the other keys are read through TryGet.
            var result = new FunctionCallTrace( jsonObject.TryGet( "FNC" ).TryGetString( ) )
            {
                LineNo = jsonObject.TryGet( "LNO" ).TryGetInteger( ),
                StandardOutput = jsonObject[ "STO" ].GetString( ),
                Stack = StackFrameCollection.LoadJson( jsonObject[ "STK" ].GetArray( ) ),
                Heap = Heap.LoadJson( jsonObject.TryGet( "HEP" ).TryGetObject( ) ),
                Globals = VariablesCollection.LoadJson( jsonObject.TryGet( "GLB" ).TryGetArray( ) )
            };
            // After this line, Stack.HeapReferances covers ids from both the frames and the
            // globals. Globals must already be loaded, which the initializer above ensures.
            result.Stack.HeapReferances.AddRange( result.Globals.GetReferances( ) );
            
            List<IPythonObject> args = new List<IPythonObject>( );
            // Each argument goes through Helper.GetPythonObject in JSON order.
            jsonObject.TryGet( "FAG" ).TryGetArray( ).TryForEach( e => args.Add( PyObject.Helper.GetPythonObject( e ) ) );
            result.Arguments = new ReadOnlyCollection<IPythonObject>( args );

            return result;
        }
    }
}
