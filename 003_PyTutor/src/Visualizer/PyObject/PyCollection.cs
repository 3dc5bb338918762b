/*
 * One class stands for Python lists, tuples and sets. The PyCollectionType given at construction
 * fixes which object type it reports, and LoadJson fills its items from the "ITE" array.
 */
using System;
using System.Collections.Generic;
using Windows.Data.Json;

namespace PyTutor.Visualizer.PyObject
{
    public class PyCollection : IPythonObject
    {
        /// <summary>
        /// Starts as List, so a PyCollectionType value with no case keeps List.
        /// </summary>
        private PythonObjectType _ObjectType = PythonObjectType.List;
        
        public PyCollection(PyCollectionType type)
        {
            switch (type)
            {
                case PyCollectionType.Immutable:
                    this._ObjectType = PythonObjectType.Tuple;
                    break;
                case PyCollectionType.Mutable:
                    this._ObjectType = PythonObjectType.List;
                    break;
                case PyCollectionType.Unique:
                    this._ObjectType = PythonObjectType.Set;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Created only in LoadJson, so a collection built with the constructor alone has null
        /// Items.
        /// </summary>
        public List<IPythonObject> Items { get; private set; }

        public PythonObjectType ObjectType { get { return _ObjectType; } }

        internal static PyCollection LoadJson(JsonObject jsonObject, PyCollectionType type)
        {
            PyCollection collection = new PyCollection(type);
            collection.Items = new List<IPythonObject>();
            // Items keep the JSON array's order. Each one goes through GetPythonObject, so nested
            // containers and references load recursively.
            foreach(var item in jsonObject["ITE"].GetArray())
            {
                collection.Items.Add(item.GetPythonObject());
            }
            return collection;
        }
    }
}
