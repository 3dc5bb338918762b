/*
 * Heap snapshot keyed by object id in ascending numeric order. LoadJson parses each JSON key as a
 * uint and turns each value into an IPythonObject through PyObject.Helper.
 */
using Windows.Data.Json;
using System.Collections.Generic;
using PyTutor.Visualizer.PyObject;

namespace PyTutor.Visualizer
{
    public class Heap : SortedDictionary<uint, IPythonObject>
    {
        public Heap()
            : base(new KeyComparer())
        {
        }

        public static Heap LoadJson(JsonObject jsonObject)
        {
            var heap = new Heap();
            foreach (var entry in jsonObject)
            {
                // uint.Parse throws on a key that is not a non-negative integer, and Add throws if
                // two keys parse to the same id, such as "1" and "01".
                heap.Add(uint.Parse(entry.Key),
                    PyObject.Helper.GetPythonObject(entry.Value));
            }
            return heap;
        }

        public class KeyComparer : IComparer<uint>
        {
            public int Compare(uint x, uint y)
            {
                return x.CompareTo(y);
            }
        }
    }
}
