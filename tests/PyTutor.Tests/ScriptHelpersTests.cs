/*
 * Tests ScriptHelpers.FormatScript, which normalizes the indentation and trailing empty lines of a
 * script whose lines are split by carriage returns.
 */
using System;
using System.Reflection;
using Xunit;

namespace PyTutor.Tests
{
    public class ScriptHelpersTests
    {
        // ScriptHelpers is internal to the app, so it is reached by reflection.
        static readonly Func<string, string> FormatScript = Assembly.Load("PyTutor")
            .GetType("PyTutor.Shell.ScriptHelpers", true)
            .GetMethod("FormatScript")
            .CreateDelegate<Func<string, string>>();

        [Fact]
        public void RoundsIndentationUpToMultiplesOfFour()
        {
            // Two spaces become four and five spaces become eight, so each indent is rounded up to
            // the next multiple of four.
            Assert.Equal("    a\r        b", FormatScript("  a\r     b"));
        }

        [Fact]
        public void CountsATabAsFourSpaces()
        {
            Assert.Equal("        a", FormatScript("\t\ta"));
        }

        [Fact]
        public void DropsTrailingEmptyLines()
        {
            // Trailing empty lines are removed, but the empty line between "a" and "b" stays.
            Assert.Equal("a\r\rb", FormatScript("a\r\rb\r\r\r"));
        }
    }
}
