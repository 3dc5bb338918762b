/*
 * PyObject is the base for most Python object kinds and holds only the object type. Helper creates
 * a bare one for JSON null as None.
 */
using System.Text;
using Windows.Data.Json;
using Telvelor.Extensions;

namespace PyTutor.Visualizer.PyObject
{
    public class PyObject : IPythonObject
    {
        public PyObject(PythonObjectType objectType)
        {
            this.ObjectType = objectType;
        }

        public PythonObjectType ObjectType { get; private set; }
    }

    public class BuiltinFunction : PyObject
    {
        public BuiltinFunction(string name) : base(PythonObjectType.BuiltinFunction)
        {
            this.Name = name;
        }

        public string Name { get; private set; }

        /// <summary>
        /// A builtin shows no argument list: name "len" gives "len(...)".
        /// </summary>
        public string Value { get { return Name + "(...)"; } }

        internal static BuiltinFunction LoadJson(JsonObject obj)
        {
            return new BuiltinFunction(obj["NAM"].GetString());
        }
    }
}
