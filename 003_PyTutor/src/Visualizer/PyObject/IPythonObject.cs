using System;

namespace PyTutor.Visualizer.PyObject
{
    /// <summary>
    /// This interface represents a generic Python object
    /// </summary>
    public interface IPythonObject
    {
        /// <summary>
        /// Retrieve Type of the python Object
        /// </summary>
        PythonObjectType ObjectType { get; }
    }
}
