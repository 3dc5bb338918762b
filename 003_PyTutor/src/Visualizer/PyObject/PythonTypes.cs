using System;

namespace PyTutor.Visualizer.PyObject
{
    /// <summary>
    /// Maps short names to the Type objects of the visualizer's object classes. The fields are
    /// static readonly, so each Type is set once when the class is initialized and is shared by all
    /// readers.
    /// </summary>
    internal static class PythonTypes
    {
        public static readonly Type BuiltinFunction = typeof( BuiltinFunction );
        public static readonly Type LambdaExpression = typeof( LambdaExpression );
        public static readonly Type MethodOrFunction = typeof( MethodOrFunction );

        public static readonly Type Boolean = typeof( PyBoolean );
        public static readonly Type Class = typeof( PyClass );
        public static readonly Type Collection = typeof( PyCollection );
        public static readonly Type Dictionary = typeof( PyDictionary );
        /// <summary>
        /// Unlike the other entries, this one points at System.Exception, not a class from this
        /// namespace.
        /// </summary>
        public static readonly Type Exception = typeof( System.Exception );
        public static readonly Type Instance = typeof( PyInstance );
        public static readonly Type Module = typeof( PyModule );
        public static readonly Type Number = typeof( PyNumber );
        public static readonly Type Referance = typeof( PyReference );
        public static readonly Type String = typeof( PyString );
        public static readonly Type Type = typeof( PyType );
    }
}
