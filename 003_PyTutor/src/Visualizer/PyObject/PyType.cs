/*
 * Holds a string representation under an object type the caller picks.
 */
using PyTutor;

namespace PyTutor.Visualizer.PyObject
{
    public class PyType : PyObject
    {
        public PyType( string stringRepr, PythonObjectType type )
            : base( type )
        {
            this.Value = stringRepr;
        }
        public string Value { get; private set; }
    }
}
