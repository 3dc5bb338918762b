/*
 * Names each Python object kind the visualizer models, and IPythonObject reports one of them
 * through ObjectType. None is the first member, so it is the enum's default value of zero.
 */
using System;
using System.Collections.Generic;
using PyTutor.Visualizer.Compatibility;

namespace PyTutor.Visualizer.PyObject
{
    public enum PythonObjectType
    {
        None,
        Self,
        Number,        
        Float,
        Unicode,
        String,
        Boolean,
        List,
        Tuple,
        Set,
        Dictionary,
        Function,
        LambdaExpression,
        BuiltinFunction,
        Method,
        Module,
        Class,
        ClassInstance,
        Exception,
        Type,        
        HeapReferance
    }
}
