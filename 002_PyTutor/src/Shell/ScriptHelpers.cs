/*
 * Normalizes the indentation of a carriage-return-separated script, rounding each line's leading
 * whitespace up to a multiple of four spaces.
 */
using System;
using System.Text;

namespace PyTutor.Shell
{
    static class ScriptHelpers
    {
        public static string FormatScript(this string script)
        {
            var result = new StringBuilder();

            int tabsAndSpaces = 0;
            foreach (var line in script.Split('\r'))
            {
                tabsAndSpaces = 0;
                foreach (var e in line)
                    if (e == '\t' || e == ' ')
                        tabsAndSpaces++;
                    else
                        break;

                var literalSpaces = line.Substring(0, tabsAndSpaces).Replace("\t", "    ");

                // Tabs count as four spaces and a partial level rounds up: a tab plus two spaces
                // gives 6, so 1 + 6/4 = 2 levels, which is 8 spaces.
                var proper4n = (literalSpaces.Length % 4 > 0) ? 1 : 0;
                proper4n += literalSpaces.Length / 4;

                result.Append(new string(' ', proper4n * 4));
                result.Append(line.Substring(tabsAndSpaces));
                result.Append("\r");
            }

            // Drops the final separator and any trailing empty lines.
            return result.ToString().TrimEnd('\r');
        }
    }
}
