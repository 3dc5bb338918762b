/*
 * Describes a span of text by start index and length, tagged with its token type; values are fixed
 * at construction.
 */
namespace PyTutor.Text
{
    using System;

    public class Token
    {
        public Token(int startIndex, int length, TokenType type)
        {
            this.StartIndex = startIndex;
            this.Length = length;
            this.Type = type;
        }

        public TokenType Type { get; private set; }

        public int StartIndex { get; private set; }

        public int Length { get; private set; }
    }
}
