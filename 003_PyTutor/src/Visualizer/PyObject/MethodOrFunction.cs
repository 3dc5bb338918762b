/*
 * Models a Python function or method by name, defining scope, argument names and an optional
 * parent frame id, loaded from one trace JSON object.
 */
using System.Collections.Generic;
using System.Linq;
using Windows.Data.Json;
using Telvelor.Extensions;

namespace PyTutor.Visualizer.PyObject
{
    public class MethodOrFunction : PyObject
    {
        /// <summary>
        /// isMethod alone picks the object type, Method or Function; nothing else differs.
        /// </summary>
        public MethodOrFunction(string name, string scope, bool isMethod) : base(isMethod ? PythonObjectType.Method : PythonObjectType.Function)
        {
            this.Name = name;
            this.Scope = scope;
            this.Arguments = new List<string>();
        }

        public string Name { get; private set; }
        public List<string> Arguments { get; private set; }
        public string Scope { get; private set; }
        public int? ParentFrameId { get; private set; }

        public string Value
        {
            get
            {
                // An empty scope omits the prefix. Scope "Dog", Name "bark" and args self, n give
                // "Dog.bark(self, n)", while Scope "" gives "bark(self, n)".
                return (Scope == "" ? "" : Scope + ".") + Name + "(" + string.Join<string>(", ", Arguments) + ")";
            }
        }
        
        internal static MethodOrFunction LoadJson(JsonObject jsonObject, bool isMethod)
        {
            string env = jsonObject.TryGet("ENV").GetIfString();

            MethodOrFunction obj = new MethodOrFunction(jsonObject["NAM"].GetIfString(), env, isMethod);
            foreach(IJsonValue sVal in jsonObject["ARG"].GetArray())
            {
                obj.Arguments.Add(sVal.GetIfString());
            }
            
            // The "PFN" value is read as a nullable int, so ParentFrameId may be null.
            obj.ParentFrameId = jsonObject["PFN"].GetNullableInt();
            return obj;
        }
    }
}
