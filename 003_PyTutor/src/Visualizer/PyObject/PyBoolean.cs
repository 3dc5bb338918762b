/*
 * Wraps a Python boolean as display text, passing bool.ToString's "True" or "False" through
 * Capitalize.
 */
using Telvelor.Extensions;
using System;

namespace PyTutor.Visualizer.PyObject
{
    public class PyBoolean : PyObject
    {
        public PyBoolean(bool value) : base(PythonObjectType.Boolean)
        {
            Value = value.ToString().Capitalize();
        }

        public string Value { get; private set; }
    }
}
