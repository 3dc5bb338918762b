/*
 * Represents a Python module by its name only. LoadJson reads the "NAM" key, and the constructor
 * tags the object with the Module type.
 */
using System.Diagnostics;
using Telvelor.Extensions;
using Windows.Data.Json;

namespace PyTutor.Visualizer.PyObject
{
    public class PyModule : PyObject
    {
        public PyModule( string moduleName )
            : base( PythonObjectType.Module )
        {
            this.Name = moduleName;
        }
        public string Name { get; private set; }

        /// <summary>
        /// A read-only alias of Name; the debugger does not step into it.
        /// </summary>
        [DebuggerHidden]
        public string Value
        {
            get
            {
                return Name;
            }
        }

        #region Loading from Json
        internal static PyModule LoadJson( JsonObject jsonObject )
        {
            return new PyModule( jsonObject[ "NAM" ].GetIfString( ) );
        }
        #endregion
    }
}
