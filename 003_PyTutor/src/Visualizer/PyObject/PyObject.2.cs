/*
 * Builds a class instance from JSON: "NAM" gives the class name, "RPR" the string representation,
 * and each member of the "ATR" object becomes an entry in Attributes. Header joins ClassName and
 * StringRepr with a newline, so "Point" and "(1, 2)" give "Point\n(1, 2)".
 */
using System.Collections.Generic;
using System.Diagnostics;
using Telvelor.Extensions;

namespace PyTutor.Visualizer.PyObject
{
    public class PyInstance : PyObject
    {
        public PyInstance( string className )
            : base( PythonObjectType.ClassInstance )
        {
            this.ClassName = className;
            this.Attributes = new Dictionary<string, IPythonObject>( );
        }
        public new string ClassName { get; private set; }
        public string StringRepr { get; private set; }
        public Dictionary<string, IPythonObject> Attributes { get; private set; }

        [DebuggerHidden]
        public string Header
        {
            get
            {
                return ClassName + "\n" + StringRepr;
            }
        }

        internal new static PyInstance LoadJson( Windows.Data.Json.JsonObject jsonObject )
        {
            var instance = new PyInstance( jsonObject[ "NAM" ].GetIfString( ) ) { StringRepr = jsonObject[ "RPR" ].GetIfString( ) };
            foreach ( var attr in jsonObject[ "ATR" ].GetObject( ) )
            {
                // Each attribute value is converted through Helper.GetPythonObject under its JSON
                // key.
                instance.Attributes.Add( attr.Key, Helper.GetPythonObject( attr.Value ) );
            }
            return instance;
        }
    }
}
