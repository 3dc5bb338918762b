/*
 * Turns the trace's JSON values into IPythonObject trees and answers questions about them.
 * GetPythonObject is the entry point: JSON null and booleans become objects directly, and JSON
 * objects go to GetPythonObjectInner. That method reads the three-letter "TYP" code through
 * PythonObjectTypeFromString and hands nested parts to each type's LoadJson, which calls
 * GetPythonObject again for its children. GetRefrances then walks a built tree to list the heap
 * ids it points at, and GetLabel gives the upper-case caption for a type.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Windows.Data.Json;
using Telvelor.Extensions;

namespace PyTutor.Visualizer.PyObject
{
    internal static class Helper
    {
        /// <summary>
        /// Any other JSON kind, such as a bare number, string or array, throws ArgumentException.
        /// Numbers and strings are read only from inside an object that carries a "TYP" code.
        /// </summary>
        public static IPythonObject GetPythonObject(this IJsonValue value)
        {
            switch(value.ValueType)
            {
                case JsonValueType.Null:
                    return new PyObject(PythonObjectType.None);

                case JsonValueType.Boolean:
                    return new PyBoolean(value.GetBoolean());

                case JsonValueType.Object:
                    return GetPythonObjectInner(value.GetObject());
                
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Lazily built map from the trace's type codes to PythonObjectType; it is null until the
        /// first lookup.
        /// </summary>
        static Dictionary<string, PythonObjectType> _PythonObjectTypes = null;

        public static PythonObjectType PythonObjectTypeFromString(string str)
        {
            // The map is filled on the first call and reused after that. An unknown code makes the
            // indexer throw KeyNotFoundException rather than return a default.
            if (_PythonObjectTypes == null)
            {
                _PythonObjectTypes = new Dictionary<string, PythonObjectType>()
                {
                    {"NBR", PythonObjectType.Number},
                    {"FLT", PythonObjectType.Float},
                    {"STR", PythonObjectType.String},
                    {"BOL", PythonObjectType.Boolean},
                    {"UNC", PythonObjectType.Unicode},
                    {"LST", PythonObjectType.List},
                    {"TPL", PythonObjectType.Tuple},
                    {"SET", PythonObjectType.Set},
                    {"DCT", PythonObjectType.Dictionary},
                    {"EXP", PythonObjectType.Exception},
                    {"CLS", PythonObjectType.Class},
                    {"INC", PythonObjectType.ClassInstance},
                    {"FNT", PythonObjectType.Function},
                    {"BFN", PythonObjectType.BuiltinFunction},
                    {"MDL", PythonObjectType.Module},
                    {"LBF", PythonObjectType.LambdaExpression},
                    {"OHR", PythonObjectType.Type},
                    {"REF", PythonObjectType.HeapReferance},
                    {"MTD", PythonObjectType.Method},
                    {"RSF", PythonObjectType.Self}
                };
            }
            return _PythonObjectTypes[str];
        }

        private static IPythonObject GetPythonObjectInner(JsonObject value)
        {
            // Every JSON object must carry "TYP", and its code decides which other keys are read.
            // For example, {"TYP":"FLT","VAL":"2.5"} becomes PyNumber("2.5", isFloat: true).
            PythonObjectType objType = PythonObjectTypeFromString(value["TYP"].GetString());
            switch (objType)
            {
                case PythonObjectType.Number:
                    return new PyNumber(value["VAL"].GetString(), isFloat: false);
                
                case PythonObjectType.Float:
                    return new PyNumber(value["VAL"].GetString(), isFloat: true);

                case PythonObjectType.Unicode:
                    return new PyString(value["VAL"].GetString(), isUnicode: true);

                case PythonObjectType.String:
                    return new PyString(value["VAL"].GetString(), isUnicode: false);

                // Self and Type are built from their "RPR" text, not from "VAL".
                case PythonObjectType.Self:
                    return new PyType(value["RPR"].GetString(), PythonObjectType.Self);

                case PythonObjectType.Type:
                    return new PyType(value["RPR"].GetString(), PythonObjectType.Type);

                // List, tuple and set share PyCollection and are told apart only by the
                // PyCollectionType passed in.
                case PythonObjectType.List:
                    return PyCollection.LoadJson(value, PyCollectionType.Mutable);

                case PythonObjectType.Tuple:
                    return PyCollection.LoadJson(value, PyCollectionType.Immutable);

                case PythonObjectType.Set:
                    return PyCollection.LoadJson(value, PyCollectionType.Unique);

                case PythonObjectType.Dictionary:
                    return PyDictionary.LoadJson(value);

                case PythonObjectType.Method:
                    return MethodOrFunction.LoadJson(value, isMethod: true);

                case PythonObjectType.Function:
                    return MethodOrFunction.LoadJson(value, isMethod: false);
                
                case PythonObjectType.BuiltinFunction:
                    return BuiltinFunction.LoadJson(value);

                case PythonObjectType.LambdaExpression:
                    return LambdaExpression.LoadJson(value);

                case PythonObjectType.Class:
                    return PyClass.LoadJson(value);

                case PythonObjectType.ClassInstance:
                    return PyInstance.LoadJson(value);

                case PythonObjectType.Module:
                    return PyModule.LoadJson(value);

                case PythonObjectType.Exception:
                    return PyException.LoadJson(value);

                // GetNumber returns a double, so the "UID" is cast to uint. {"TYP":"REF","UID":7}
                // becomes a reference to heap id 7.
                case PythonObjectType.HeapReferance:
                    return new PyReference((uint)value["UID"].GetNumber());

                // Codes that map to a type with no case here, such as "BOL" for Boolean, come back
                // as null.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Lazily yields the heap ids referenced anywhere inside obj, without following them into
        /// the heap. For each child it yields the child's own id if the child is a reference, then
        /// recurses into the child to find ids in inner containers. A reference that is recursed
        /// into falls to default and adds nothing. For example, a list holding REF 3 and a tuple
        /// holding REF 5 yields 3, then 5. Duplicates are not removed.
        /// </summary>
        public static IEnumerable<uint> GetRefrances(this IPythonObject obj)
        {
  	        switch (obj.ObjectType)
            {
                case PythonObjectType.List:
                case PythonObjectType.Tuple:
                case PythonObjectType.Set:
                    foreach(var item in ((PyCollection)obj).Items)
	                {
                        if(item.ObjectType == PythonObjectType.HeapReferance){
                            yield return ((PyReference)item).Reference;
                        }
		                foreach(var r in item.GetRefrances())    
		                {
			                yield return r;
		                }
	                }
		            break;
	            
                // Dictionaries are searched on both keys and values, key first.
                case PythonObjectType.Dictionary:
                    var dict = (PyDictionary)obj;
                    foreach(var kvp in dict.Items){
		                if(kvp.Key.ObjectType == PythonObjectType.HeapReferance){
                            yield return ((PyReference)kvp.Key).Reference;
		                }
			            foreach(var r in kvp.Key.GetRefrances())
			            {
				            yield return r;
			            }
		                if(kvp.Value.ObjectType == PythonObjectType.HeapReferance){
                            yield return ((PyReference)kvp.Value).Reference;
		                }
			            foreach(var r in kvp.Value.GetRefrances())
			            {
				            yield return r;
			            }
	                }
		            break;
	            
                // Instances and classes are searched on attribute values only.
                case PythonObjectType.ClassInstance:
                    var instance = (PyInstance)obj;
                    foreach(var kvp in instance.Attributes)
	                {
  		                if(kvp.Value.ObjectType==PythonObjectType.HeapReferance){
                            yield return ((PyReference)kvp.Value).Reference;
		                }
			            foreach(var r in kvp.Value.GetRefrances())
			            {
				            yield return r;
			            }
	                }
		            break;
	            
                case PythonObjectType.Class:
                    var cls = (PyClass)obj;
                    foreach(var kvp in cls.Attributes)
	                {
  		                if(kvp.Value.ObjectType==PythonObjectType.HeapReferance){
  			                yield return ((PyReference)kvp.Value).Reference;
		                }
			            foreach(var r in kvp.Value.GetRefrances())
			            {
				            yield return r;
			            }
	                }
                    break;

                // Every other type, references included, yields nothing.
                default:
                    break;
            }
        }


        /// <summary>
        /// Gives the caption shown for an object's type. Most types use the enum name upper-cased,
        /// so Dictionary gives "DICTIONARY". BuiltinFunction, ClassInstance and LambdaExpression
        /// get fixed text instead. HeapReferance and any other unlisted type give an empty string.
        /// </summary>
        public static string GetLabel(this IPythonObject obj)
        {
            switch (obj.ObjectType)
            {
                case PythonObjectType.Self:
                case PythonObjectType.Number:
                case PythonObjectType.Float:
                case PythonObjectType.Unicode:
                case PythonObjectType.String:
                case PythonObjectType.Boolean:
                case PythonObjectType.List:
                case PythonObjectType.Tuple:
                case PythonObjectType.Set:
                case PythonObjectType.Dictionary:
                case PythonObjectType.Function:
                case PythonObjectType.Method:
                case PythonObjectType.Module:
                case PythonObjectType.Class:
                case PythonObjectType.Exception:
                case PythonObjectType.Type:
                    return obj.ObjectType.ToString().ToUpper();

                case PythonObjectType.BuiltinFunction:
                    return "BUILTIN FUNCTION";

                case PythonObjectType.ClassInstance:
                    return "INSTANCE";

                case PythonObjectType.LambdaExpression:
                    return "LAMBDA EXPRESSION";

                default:
                    return string.Empty;
            }
        }
    }
}
