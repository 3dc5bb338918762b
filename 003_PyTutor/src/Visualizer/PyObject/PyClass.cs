/*
 * Models a Python class by its name, its superclass names and its attributes, with each attribute
 * value converted through Helper.GetPythonObject.
 */
using System.Collections.Generic;
using System.Linq;
using Windows.Data.Json;
using Telvelor.Extensions;

namespace PyTutor.Visualizer.PyObject
{
    public class PyClass : PyObject
    {
        public PyClass(string name) : base(PythonObjectType.Class)
        {
            this.Name = name;
            this.Attributes = new Dictionary<string, IPythonObject>();
            SuperClasses = new List<string>();
        }

        public string Name { get; private set; }
        public List<string> SuperClasses { get; private set; }
        /// <summary>
        /// Superclasses are joined with commas. Name "Dog" with SuperClasses Animal, Pet gives
        /// "Dog(Animal, Pet)", and no superclasses gives "Dog()".
        /// </summary>
        public string Header { get { return Name + "(" + string.Join<string>(", ", SuperClasses) + ")"; } }
        public Dictionary<string, IPythonObject> Attributes { get; private set; }

        /// <summary>
        /// Reads "NAM", the "ATR" object whose entries become attributes, and the "SPR" array of
        /// superclass names.
        /// </summary>
        internal static PyClass LoadJson(JsonObject obj)
        {
            PyClass cls = new PyClass(obj["NAM"].GetIfString());
            foreach(var kvp in obj["ATR"].GetObject())
            {
                cls.Attributes.Add(kvp.Key, Helper.GetPythonObject(kvp.Value));
            }

            foreach(var sVal in obj["SPR"].GetArray())
            {
                cls.SuperClasses.Add(sVal.GetIfString());
            }

            return cls;
        }
    }
}
