/*
 * Loads the snapshot recorded for one executed line. It holds the line number, output, stack
 * frames, heap and globals. After loading, the stack's reference list is extended with the
 * globals' heap ids, so the list names every heap object the frames or globals point at.
 */
using Windows.Data.Json;
using PyTutor.Visualizer;
using Telvelor.Extensions;
using System;

namespace PyTutor.Visualizer.Traces
{
    public class LineStepTrace : IVisualTrace
    {
        public StackFrameCollection Stack { get; private set; }
        public Heap Heap { get; private set; }
        public VariablesCollection Globals { get; private set; }


        #region Trace-specific properties
        VisualizerTraceType IVisualizerTrace.TraceType
        {
            get { return VisualizerTraceType.Step; }
        }
        public String StandardOutput { get; private set; }
        public Int32 LineNo { get; private set; }
        #endregion

        public static LineStepTrace LoadJson( JsonObject jsonObject )
        {
            LineStepTrace result = new LineStepTrace( )
            {
                LineNo = jsonObject.TryGet( "LNO" ).TryGetInteger( ),
                Stack = StackFrameCollection.LoadJson( jsonObject.TryGet( "STK" ).TryGetArray( ) ),
                Heap = Heap.LoadJson( jsonObject.TryGet( "HEP" ).TryGetObject( ) ),
                StandardOutput = jsonObject.TryGet( "STO" ).TryGetString( ),
                Globals = VariablesCollection.LoadJson( jsonObject.TryGet( "GLB" ).TryGetArray( ) )
            };
            // This must follow the initializer, since it reads Globals. Without it, objects
            // reached only from globals would be missing from HeapReferances.
            result.Stack.HeapReferances.AddRange( result.Globals.GetReferances( ) );
            return result;
        }
    }
}
