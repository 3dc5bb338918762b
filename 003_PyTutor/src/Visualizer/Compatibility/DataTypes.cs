/*
 * Holds short string codes as compile-time constants, one for each Python value kind, so matching
 * code can compare and switch on them. The class is static and internal, so only this assembly
 * sees the codes, and every code is distinct.
 */
using System;
using System.Collections.Generic;

namespace PyTutor.Visualizer.Compatibility
{
    static class DataTypes
    {
        public const string Number = "NBR";

        public const string Float = "FLT";

        public const string String = "STR";

        public const string Boolean = "BOL";

        public const string Unicode = "UNC";

        public const string List = "LST";

        public const string Tuple = "TPL";

        public const string Set = "SET";

        public const string Dictionary = "DCT";

        public const string Exception = "EXP";

        public const string Class = "CLS";

        public const string Instance = "INC";

        public const string Function = "FNT";

        public const string Method = "MTD";

        public const string BuiltinFunction = "BFN";

        public const string Module = "MDL";

        public const string LambdaExpression = "LBF";

        public const string Object = "OHR";

        /// <summary>
        /// The name keeps this spelling so it lines up with PythonObjectType.HeapReferance.
        /// </summary>
        public const string HeapReferance = "REF";

        /// <summary>
        /// Self gets its own code, kept apart from Instance, as PythonObjectType also keeps Self
        /// separate.
        /// </summary>
        public const string Self = "RSF";
    }
}
