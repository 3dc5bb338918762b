/*
 * Maps variable names to object values loaded from JSON. It can list the heap ids its variables
 * refer to.
 */
using System;
using System.Collections.Generic;
using PyTutor.Visualizer.PyObject;
using Windows.Data.Json;


namespace PyTutor.Visualizer
{
    public class VariablesCollection : Dictionary<string, IPythonObject>
    {
        public static VariablesCollection LoadJson( JsonArray objects )
        {
            var result = new VariablesCollection( );
            foreach ( var obj in objects )
            {
                var item = obj.GetArray( );
                // Each entry is a two-element array [name, value]. Dictionary.Add throws
                // ArgumentException if a name repeats.
                result.Add( item[ 0 ].GetString( ), PyObject.Helper.GetPythonObject( item[ 1 ] ) );
            }
            return result;
        }

        public IEnumerable<UInt32> GetReferances( )
        {
            foreach ( var variable in this )
            {
                // Only values of type HeapReferance are cast to PyReference; all others are
                // skipped.
                if ( variable.Value.ObjectType == PyObject.PythonObjectType.HeapReferance )
                {
                    yield return ( (PyReference)variable.Value ).Reference;
                }
            }
        }
    }
}
