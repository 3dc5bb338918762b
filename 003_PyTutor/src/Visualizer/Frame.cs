/*
 * Turns JSON stack data into frame objects and gathers the heap ids the frames point at.
 * StackFrame.LaodJson builds one frame from the "FID", "FNC" and "LCS" keys, and its locals go
 * through VariablesCollection.LoadJson. StackFrameCollection.LoadJson builds every frame first and
 * then fills HeapReferances from them. The trace loaders later append the globals' ids to that
 * same list.
 */
using System;
using System.Collections.Generic;
using Telvelor.Extensions;
using Windows.Data.Json;
using PyTutor.Visualizer.PyObject;
using PyTutor;

namespace PyTutor.Visualizer
{
    public class StackFrame
    {
        public Int32 FunctionId { get; private set; }
        public String FunctionName { get; private set; }
        public VariablesCollection Variables { get; private set; }

        internal static StackFrame LaodJson( JsonObject obj )
        {
            return new StackFrame( )
            {
                FunctionId = obj[ "FID" ].GetIfInt( ),
                FunctionName = obj[ "FNC" ].GetIfString( ),
                Variables = VariablesCollection.LoadJson( obj[ "LCS" ].GetArray( ) )
            };
        }
    }

    public class StackFrameCollection : List<StackFrame>
    {
        public List<UInt32> HeapReferances { get; private set; }

        public static StackFrameCollection LoadJson( JsonArray jsonArray )
        {
            var result = new StackFrameCollection( );
            foreach ( var frame in jsonArray )
            {
                // Inserting at index 0 reverses the JSON order. Frames [A, B, C] are stored as [C,
                // B, A], so the last frame in the JSON comes first.
                result.Insert( 0, StackFrame.LaodJson( frame.GetObject( ) ) );
            }
            // This runs only after all frames exist. Duplicate ids are kept as they are.
            result.HeapReferances = new List<UInt32>( );
            foreach ( var frame in result )
            {
                result.HeapReferances.AddRange( frame.Variables.GetReferances( ) );
            }
            return result;
        }
    }
}
