/*
 * Models a Python dict as a map from key objects to value objects, filled from the trace's "ITE"
 * array.
 */
using System.Collections.Generic;
using Windows.Data.Json;

namespace PyTutor.Visualizer.PyObject
{
    public class PyDictionary : IPythonObject
    {
        public PythonObjectType ObjectType
        {
            get { return PythonObjectType.Dictionary; }
        }

        public Dictionary<IPythonObject, IPythonObject> Items { get; private set; }


        internal static PyDictionary LoadJson(JsonObject obj)
        {
            PyDictionary dict = new PyDictionary();
            dict.Items = new Dictionary<IPythonObject, IPythonObject>();

            // Each "ITE" entry is a two-element array: element 0 is the key and element 1 the
            // value, both converted through GetPythonObject.
            foreach(var item in obj["ITE"].GetArray())
            {
                JsonArray keyValuePair = item.GetArray();
                dict.Items.Add(keyValuePair[0].GetPythonObject(), keyValuePair[1].GetPythonObject());
            }
            return dict;
        }
    }
}
