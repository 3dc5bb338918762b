/*
 * Names ten token categories for source text, from Comment through Identifier and Unknown.
 */
using System;

namespace PyTutor.Text
{
    public enum TokenType
    {
        Comment,
        Number,
        String,
        Operator,
        Delimiter,
        Keyword,
        Builtins,
        WhiteSpace,
        Identifier,
        Unknown
    }
}
