namespace PyTutor.Text
{
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Walks a text token by token, each token starting where the previous one ended, so the
    /// tokens cover every character in order. Text no rule matches becomes one-character Unknown
    /// tokens. It is its own enumerator, so it can be read once, by MoveNext or by foreach.
    /// </summary>
    public sealed class TokenScanner : IEnumerator<Token>, IEnumerable<Token>
    {
        readonly string _Text;
        readonly IList<GrammerRule> _Rules;
        int _Position;

        internal TokenScanner(string text, IList<GrammerRule> rules)
        {
            this._Text = text ?? string.Empty;
            this._Rules = rules;
        }

        public Token Current { get; private set; }

        object IEnumerator.Current
        {
            get { return this.Current; }
        }

        /// <summary>
        /// Rules are tried in order and the first one matching at the current position wins; the
        /// patterns are anchored with \G.
        /// </summary>
        public bool MoveNext()
        {
            if (_Position >= _Text.Length)
            {
                this.Current = null;
                return false;
            }

            int length = 1;
            TokenType type = TokenType.Unknown;
            foreach (var rule in _Rules)
            {
                var match = rule.Pattern.Match(_Text, _Position);
                if (match.Success && match.Length > 0)
                {
                    length = match.Length;
                    type = rule.TokenType;
                    break;
                }
            }

            this.Current = new Token(_Position, length, type);
            _Position += length;
            return true;
        }

        public void Reset()
        {
            _Position = 0;
            this.Current = null;
        }

        public void Dispose()
        {
        }

        public IEnumerator<Token> GetEnumerator()
        {
            return this;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this;
        }
    }
}
