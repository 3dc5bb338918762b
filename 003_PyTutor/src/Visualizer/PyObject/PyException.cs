/*
 * Models a raised Python exception by its type name and message, read from "EXT" and "EMG".
 */
using System;
using Windows.Data.Json;
using Telvelor.Extensions;

namespace PyTutor.Visualizer.PyObject
{
    public class PyException : PyObject
    {
        public PyException(string type, string msg) : base(PythonObjectType.Exception)
        {
            this.ExceptionType = type;
            this.Message = msg;
        }

        public string ExceptionType { get; private set; }

        public string Message { get; private set; }

        /// <summary>
        /// The type goes on the first line and the message on the second: "ValueError" and "bad
        /// input" give "ValueError\nbad input".
        /// </summary>
        public string Value { get { return ExceptionType + "\n" + Message; } }
        
        internal static PyException LoadJson(JsonObject jsonObject)
        {
            return new PyException(jsonObject["EXT"].GetIfString(), jsonObject["EMG"].GetIfString());
        }
    }
}
