/*
 * Tests PythonLanguage's tokenizer, its HTML rendering and its guess of the indent for a new line.
 */
using System.Linq;
using PyTutor.Text;
using Xunit;

namespace PyTutor.Tests
{
    public class PythonLanguageTests
    {
        [Fact]
        public void TokenizeCoversEveryCharacterInOrderWithTypes()
        {
            const string text = "if name == 'x': n = 42 # done";
            var tokens = PythonLanguage.Tokenize(text).ToList();

            // The tokens must tile the text with no gaps or overlaps. Each token starts where the
            // previous one ended, and together they cover the whole length, so spaces and
            // operators must get tokens too.
            var position = 0;
            foreach (var token in tokens)
            {
                Assert.Equal(position, token.StartIndex);
                position += token.Length;
            }
            Assert.Equal(text.Length, position);

            // Single needs the exact substring to be exactly one token. So 'x' must be one String
            // token including its quotes, and "# done" must be one Comment token.
            TokenType TypeOf(string part) => tokens.Single(t => text.Substring(t.StartIndex, t.Length) == part).Type;
            Assert.Equal(TokenType.Keyword, TypeOf("if"));
            Assert.Equal(TokenType.Identifier, TypeOf("name"));
            Assert.Equal(TokenType.String, TypeOf("'x'"));
            Assert.Equal(TokenType.Number, TypeOf("42"));
            Assert.Equal(TokenType.Comment, TypeOf("# done"));
        }

        [Fact]
        public void FormatAsHtmlEscapesAndMarksKeywords()
        {
            // "<" and "&" must come out as HTML entities, and the keyword must be closed inside a
            // span.
            var html = PythonLanguage.FormatAsHtml("if a<b&c");

            Assert.Contains(">if</span>", html);
            Assert.Contains("a&lt;b&amp;c", html);
        }

        [Fact]
        public void GuessIndentLevelIndentsAfterColonAndKeepsOtherwise()
        {
            const string afterColon = "    if x:\r";
            const string afterPlain = "    y = 1\r";

            // The index given is at the end of the line, just after the carriage return. A line
            // ending in a colon adds four to its indent (4 becomes 8); any other line keeps its
            // indent (4).
            Assert.Equal(8, PythonLanguage.GuessIndentLevel(afterColon, afterColon.Length));
            Assert.Equal(4, PythonLanguage.GuessIndentLevel(afterPlain, afterPlain.Length));
        }
    }
}
