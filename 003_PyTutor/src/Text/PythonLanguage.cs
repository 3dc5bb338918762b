namespace PyTutor.Text
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Text.RegularExpressions;
    using Windows.UI;
    using Windows.UI.Xaml.Media;

    /// <summary>
    /// Python tokenizer and colour scheme shared by the editor, the viewer and HTML sharing.
    /// Everything but HighlightBrushes is plain data, so it also works where there is no UI.
    /// </summary>
    public static class PythonLanguage
    {
        public const int IndentSize = 4;

        static readonly char[] LineBreaks = { '\r', '\n' };

        /// <summary>
        /// Tried in this order at each position: strings before identifiers so prefixed strings
        /// such as r"..." stay whole, numbers before delimiters so ".5" is a number, keywords and
        /// builtins before identifiers.
        /// </summary>
        static readonly GrammerRule[] Rules =
        {
            new GrammerRule(TokenType.WhiteSpace, new Regex(@"\G\s+")),
            new GrammerRule(TokenType.Comment, new Regex(@"\G#[^\r\n]*")),
            // Triple-quoted strings may span lines; others end at the line. An unclosed string
            // runs to the end of the text or line.
            new GrammerRule(TokenType.String, new Regex(
                @"\G(?i:[rbuf]{0,2})(?:""""""(?:\\[\s\S]|[\s\S])*?(?:""""""|\z)|'''(?:\\[\s\S]|[\s\S])*?(?:'''|\z)" +
                @"|""(?:\\[\s\S]|[^""\\\r\n])*""?|'(?:\\[\s\S]|[^'\\\r\n])*'?)")),
            new GrammerRule(TokenType.Number, new Regex(
                @"\G(?:0[xX][0-9a-fA-F_]+|0[oO][0-7_]+|0[bB][01_]+|(?:\d[\d_]*(?:\.[\d_]*)?|\.\d[\d_]*)(?:[eE][+-]?\d[\d_]*)?)[jJlL]?")),
            new GrammerRule(TokenType.Keyword, new Regex(
                @"\G(?:False|None|True|and|as|assert|async|await|break|class|continue|def|del|elif|else|except|finally|for|from" +
                @"|global|if|import|in|is|lambda|nonlocal|not|or|pass|raise|return|try|while|with|yield)\b")),
            new GrammerRule(TokenType.Builtins, new Regex(
                @"\G(?:abs|all|any|bin|bool|callable|chr|dict|dir|divmod|enumerate|eval|exec|filter|float|format|frozenset" +
                @"|getattr|globals|hasattr|hash|hex|id|input|int|isinstance|issubclass|iter|len|list|locals|map|max|min|next" +
                @"|object|oct|open|ord|pow|print|range|raw_input|repr|reversed|round|set|setattr|slice|sorted|str|sum|super" +
                @"|tuple|type|vars|zip)\b")),
            new GrammerRule(TokenType.Identifier, new Regex(@"\G[\p{L}_]\w*")),
            new GrammerRule(TokenType.Operator, new Regex(@"\G(?:\*\*=?|//=?|<<=?|>>=?|->|:=|!=|[-+*/%&|^<>=@]=?|~)")),
            new GrammerRule(TokenType.Delimiter, new Regex(@"\G[()\[\]{},:.;]")),
        };

        /// <summary>
        /// Types without an entry are left in the default text colour.
        /// </summary>
        public static readonly Dictionary<TokenType, Color> HighlightColors = new Dictionary<TokenType, Color>
        {
            { TokenType.Comment, Color.FromArgb(0xFF, 0x00, 0x80, 0x00) },
            { TokenType.String, Color.FromArgb(0xFF, 0xA3, 0x15, 0x15) },
            { TokenType.Number, Color.FromArgb(0xFF, 0x09, 0x86, 0x58) },
            { TokenType.Keyword, Color.FromArgb(0xFF, 0x00, 0x00, 0xFF) },
            { TokenType.Builtins, Color.FromArgb(0xFF, 0x2B, 0x91, 0xAF) },
        };

        /// <summary>
        /// One set per thread: brushes belong to the UI thread that made them, and each app view
        /// has its own.
        /// </summary>
        [ThreadStatic]
        static Dictionary<TokenType, Brush> _HighlightBrushes;

        /// <summary>
        /// HighlightColors as brushes, made on first use on the calling (UI) thread.
        /// </summary>
        public static Dictionary<TokenType, Brush> HighlightBrushes
        {
            get
            {
                if (_HighlightBrushes == null)
                {
                    var brushes = new Dictionary<TokenType, Brush>();
                    foreach (var pair in HighlightColors)
                    {
                        brushes.Add(pair.Key, new SolidColorBrush(pair.Value));
                    }
                    _HighlightBrushes = brushes;
                }
                return _HighlightBrushes;
            }
        }

        public static TokenScanner Tokenize(string text)
        {
            return new TokenScanner(text, Rules);
        }

        /// <summary>
        /// Indent, in spaces, for the line Enter has just begun at position: the indent of the
        /// line before it, one level more when that line ends with ':' (comments aside). A tab
        /// counts as one level.
        /// </summary>
        public static int GuessIndentLevel(string text, int position)
        {
            if (string.IsNullOrEmpty(text)) return 0;

            // Steps back over the break that ends the previous line ("\r", "\n" or "\r\n").
            int end = Math.Max(0, Math.Min(position, text.Length));
            if (end > 0 && text[end - 1] == '\n') end--;
            if (end > 0 && text[end - 1] == '\r') end--;
            int start = end == 0 ? 0 : text.LastIndexOfAny(LineBreaks, end - 1) + 1;
            string line = text.Substring(start, end - start);

            int indent = 0;
            for (int i = 0; i < line.Length && (line[i] == ' ' || line[i] == '\t'); i++)
            {
                indent += line[i] == '\t' ? IndentSize : 1;
            }

            Token last = null;
            foreach (var token in Tokenize(line))
            {
                if (token.Type != TokenType.WhiteSpace && token.Type != TokenType.Comment)
                    last = token;
            }
            if (last != null && last.Type == TokenType.Delimiter && line[last.StartIndex] == ':')
                indent += IndentSize;

            return indent;
        }

        /// <summary>
        /// The text as a &lt;pre&gt; block with &amp;, &lt; and &gt; escaped and each coloured
        /// token in a span of its HighlightColors colour.
        /// </summary>
        public static string FormatAsHtml(string text)
        {
            var html = new StringBuilder("<pre style=\"font-family:Consolas,monospace\">");
            foreach (var token in Tokenize(text))
            {
                string part = text.Substring(token.StartIndex, token.Length)
                    .Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
                Color color;
                if (HighlightColors.TryGetValue(token.Type, out color))
                    html.AppendFormat("<span style=\"color:#{0:X2}{1:X2}{2:X2}\">{3}</span>", color.R, color.G, color.B, part);
                else
                    html.Append(part);
            }
            return html.Append("</pre>").ToString();
        }
    }
}
