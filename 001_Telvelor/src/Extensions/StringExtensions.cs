namespace Telvelor.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Upper-cases the first character and leaves the rest as it is: "false" gives "False".
        /// </summary>
        public static string Capitalize(this string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            return char.ToUpperInvariant(text[0]) + text.Substring(1);
        }
    }
}
