using System;
using System.Collections.Generic;
using System.Linq;
using PyTutor.Visualizer.PyObject;

namespace PyTutor.Visualizer.Traces
{
    /// <summary>
    /// Interface fo all Execution traces in pyTutor
    /// </summary>
    public interface IVisualizerTrace
    {
        // Type of the trace
        VisualizerTraceType TraceType { get; }

        // Line no of the Execution object
        int LineNo { get; }
    }

    /// <summary>
    /// Represents the type of Visualizer trace
    /// </summary>
    public enum VisualizerTraceType
    {
        /// <summary>
        /// All steps of the program execution that franes the other steps, eg. Assignment, input, print, etc.
        /// </summary>
        Step,
        
        /// <summary>
        /// Calling a function within the program execution
        /// </summary>
        Call,

        /// <summary>
        /// Returning from a function
        /// </summary>
        Return,

        /// <summary>
        /// Exception thrown by the program
        /// </summary>
        Exception,

        /// <summary>
        /// Exceptions thrown by the PyTutor compiler
        /// </summary>
        RuntimeException,

        /// <summary>
        /// Input statements however its the prompt of the results which contains the input history
        /// After every input statement there is an input trace to
        /// </summary>
        Input,

        /// <summary>
        /// Trace representing a Invalid input (string when int expected, etc.)
        /// </summary>
        InputError,

        /// <summary>
        /// Overflow exception
        /// </summary>
        Overflow,

        /// <summary>
        /// Thrown when compiler throws a syntax error, usually will not appear as they show up during compliation
        /// </summary>
        SyntaxError
    };

    /// <summary>
    /// A trace that also carries the whole program state at that step, so one step can be drawn on
    /// its own.
    /// </summary>
    public interface IVisualTrace : IVisualizerTrace
    {
        VariablesCollection Globals { get; }

        Heap Heap { get; }
        
        StackFrameCollection Stack { get; }
    }

    /// <summary>
    /// Kept apart from IVisualTrace so a trace can carry printed output without carrying program
    /// state.
    /// </summary>
    public interface IOutputTrace
    {
        string StandardOutput { get; }
    }
}
