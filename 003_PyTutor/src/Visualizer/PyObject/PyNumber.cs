using System;

namespace PyTutor.Visualizer.PyObject
{
    /// <summary>
    /// Number kept as its text, which keeps the recorded digits as they are.
    /// </summary>
    public class PyNumber : PyObject
    {
        /// <summary>
        /// isFloat picks Float; otherwise the type is Number.
        /// </summary>
        public PyNumber( String numberRep, bool isFloat )
            : base( isFloat ? PythonObjectType.Float : PythonObjectType.Number )
        {
            this.Value = numberRep;
        }
        public string Value { get; private set; }
    }
}
