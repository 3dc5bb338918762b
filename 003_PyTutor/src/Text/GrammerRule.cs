/*
 * Pairs a token type with the regular expression that recognises it; both are fixed at
 * construction.
 */
namespace PyTutor.Text
{
    using System.Text.RegularExpressions;

    internal class GrammerRule
    {
        public GrammerRule(TokenType tokenType, Regex pattern)
        {
            this.TokenType = tokenType;
            this.Pattern = pattern;
        }

        public Regex Pattern { get; private set; }

        public TokenType TokenType { get; private set; }
    }
}
