/*
 * Loads the snapshot taken when a function returns. It holds the function name, the return value
 * from "FRT", the line, output, stack, heap and globals. The object initializer reads every key
 * through TryGet. The globals' heap ids are then appended to the stack's reference list, so one
 * list holds every root reference.
 */
using System;
using Windows.Data.Json;
using PyTutor.Visualizer.PyObject;
using Telvelor.Extensions;

namespace PyTutor.Visualizer.Traces
{
    /// <summary>
    /// Return statement finished executing.
    /// </summary>
    public class FunctionReturnTrace : IVisualTrace
    {
        public string FunctionName { get; private set; }
        public IPythonObject ReturnValue { get; private set; }

        public VariablesCollection Globals { get; private set; }
        public Heap Heap { get; private set; }
        public StackFrameCollection Stack { get; private set; }

        #region Trace-specific properties
        VisualizerTraceType IVisualizerTrace.TraceType
        {
            get { return VisualizerTraceType.Return; }
        }

        public string StandardOutput { get; private set; }
        public Int32 LineNo { get; private set; }
        #endregion

        /// <summary>
        /// Loads a new instance of a FunctionReturnTrace from a Json Object
        /// </summary>
        public static FunctionReturnTrace LoadJson( JsonObject jsonObject )
        {
            // The return value is converted by Helper.GetPythonObject, the same path used for
            // variable values.
            FunctionReturnTrace result = new FunctionReturnTrace( )
            {
                LineNo = jsonObject.TryGet( "LNO" ).TryGetInteger( ),
                ReturnValue = PyObject.Helper.GetPythonObject( jsonObject.TryGet( "FRT" ) ),
                FunctionName = jsonObject.TryGet( "FNC" ).TryGetString( ),
                StandardOutput = jsonObject.TryGet( "STO" ).TryGetString( ),
                Stack = StackFrameCollection.LoadJson( jsonObject.TryGet( "STK" ).TryGetArray( ) ),
                Heap = Heap.LoadJson( jsonObject.TryGet( "HEP" ).TryGetObject( ) ),
                Globals = VariablesCollection.LoadJson( jsonObject.TryGet( "GLB" ).TryGetArray( ) )
            };
            // This runs after the initializer, because Globals must exist first. Frame ids come
            // first in the list, then globals ids, and duplicates are kept.
            result.Stack.HeapReferances.AddRange( result.Globals.GetReferances( ) );
            return result;
        }
    }
}
