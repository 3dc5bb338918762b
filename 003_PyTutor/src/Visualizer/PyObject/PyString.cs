using System;
using PyTutor;

namespace PyTutor.Visualizer.PyObject
{
    /// <summary>
    /// Python string value; isUnicode picks Unicode over String.
    /// </summary>
    public class PyString : PyObject
    {
        public PyString( string value, bool isUnicode )
            : base( isUnicode ? PythonObjectType.Unicode : PythonObjectType.String )
        {
            this.Value = value;
        }
        public string Value { get; private set; }
    }
}
