/*
 * Holds string keys as constants for looking up entries in dictionary-shaped data. Code, traces
 * and inputs use single-letter keys, and every other entry uses a three-letter key. All keys are
 * distinct, so no two entries collide. Because the class is static and internal, only this
 * assembly reads them.
 */
using System;
using System.Collections.Generic;

namespace PyTutor.Visualizer.Compatibility
{
    static class DictionaryKey
    {
        public const string Code = "C";

        /// <summary>
        /// Traces shares the single-letter form with Code and Inputs, unlike the three-letter keys
        /// below.
        /// </summary>
        public const string Traces = "T";

        public const string Inputs = "I";

        public const string Event = "EVT";

        public const string InputPrompt = "PMT";

        public const string ExceptionType = "EXT";

        public const string ExceptionMessage = "EMG";

        public const string ReturnValue = "FRT";

        public const string FunctionArguments = "FAG";

        public const string LineNo = "LNO";

        public const string FunctionName = "FNC";

        public const string Stack = "STK";

        public const string Heap = "HEP";

        public const string StandardOutput = "STO";

        public const string Globals = "GLB";

        public const string FrameId = "FID";

        public const string Locals = "LCS";

        /// <summary>
        /// OrderedLocals is a separate key from Locals, so a lookup must name the one it needs.
        /// </summary>
        public const string OrderedLocals = "OLS";

        public const string UniqueHash = "UHS";

        public const string Offset = "OFT";

        public const string Type = "TYP";

        public const string Items = "ITE";

        public const string Uid = "UID";

        public const string Value = "VAL";

        public const string Name = "NAM";

        public const string Arguments = "ARG";

        public const string FunctionParent = "PFN";

        public const string Environment = "ENV";

        public const string Attributes = "ATR";

        public const string StringRepr = "RPR";

        public const string SuperClasses = "SPR";
    }
}
