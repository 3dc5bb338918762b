/*
 * Models a Python lambda by the scope it was defined in, its line number and its argument names,
 * and renders these as display text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Windows.Data.Json;
using Telvelor.Extensions;

namespace PyTutor.Visualizer.PyObject
{
    public class LambdaExpression : PyObject
    {
        public LambdaExpression(string scope, int lineNo) : base(PythonObjectType.LambdaExpression)
        {
            this.Scope = scope;
            this.LineNo = lineNo;
            this.Arguments = new List<string>();
        }

        public List<string> Arguments { get; private set; }

        public string Scope { get; private set; }

        public int LineNo { get; private set; }

        public string Value
        {
            get
            {
                return (Scope == "__main__" ? "" : Scope + ".") + "<lambda>" + "(" + string.Join<string>(", ", Arguments) + ")" + "\nAt Line " + LineNo;
            }
        }

        /// <summary>
        /// Reads "ENV" for the scope, "LNO" for the line and "ARG" as an array of argument-name
        /// strings.
        /// </summary>
        internal static LambdaExpression LoadJson(JsonObject jsonObject)
        {
            string env = jsonObject.TryGet("ENV").GetIfString();
            LambdaExpression obj = new LambdaExpression(env, jsonObject["LNO"].GetIfInt());
            foreach(IJsonValue sVal in jsonObject["ARG"].GetArray())
            {
                obj.Arguments.Add(sVal.GetString());
            }
            return obj;
        }
    }
}
