/*
 * Groups Python collections by mutability, with Unique marking set-style collections.
 */
using System.Collections.Generic;

namespace PyTutor.Visualizer.PyObject
{
    public enum PyCollectionType
    {
        Mutable,                        // Lists, Dictionary
        Immutable,                      // Strings, Tuples
        Unique                          // Set
    }
}
