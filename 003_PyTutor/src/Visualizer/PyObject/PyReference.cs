/*
 * Wraps a heap object id, which VariablesCollection.GetReferances yields for heap-reference
 * variables.
 */
using PyTutor;

namespace PyTutor.Visualizer.PyObject
{
    public class PyReference : PyObject
    {
        public PyReference( uint heapObjectId )
            : base( PythonObjectType.HeapReferance )
        {
            this.Reference = heapObjectId;
        }
        public uint Reference { get; private set; }
    }
}
