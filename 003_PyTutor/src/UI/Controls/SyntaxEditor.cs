/*
 * A Python editor built on a RichEditBox from its template, with a scrolled TextBlock that shows
 * line numbers. Text assigned before the template exists is held in _Text and pushed into the box
 * in OnApplyTemplate. Each change of text length repaints token colours from PythonLanguage. Line
 * numbers are rebuilt when Text is set, on Enter, on Backspace, on paste and on keys typed over a
 * selection. On Enter, the guessed indentation is also inserted as spaces. After Loaded, the box's
 * inner ScrollViewer drives the vertical offset of the line-number scroll viewer.
 */
using PyTutor.Text;
using Telvelor.Extensions;
using System;
using System.Linq;
using System.Text;
using Windows.UI;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.System;

namespace PyTutor.UI.Controls
{
    /// <summary>
    /// Primitive Python-aware syntax highlighting text editor control
    /// </summary>
    public sealed class SyntaxEditor : Control
    {
        public static readonly DependencyProperty LineNumberVisiblilityProperty = DependencyProperty.Register(nameof(LineNumberVisiblility), typeof(Visibility), typeof(SyntaxEditor), new PropertyMetadata(Visibility.Collapsed));
        /// <summary>
        /// Recolouring runs only when the current length differs from this stored value.
        /// </summary>
        private int textLength = 0;
        /// <summary>
        /// Holds a Text value assigned before the template supplies the RichEditBox.
        /// </summary>
        string _Text;

        public SyntaxEditor()
        {
            this.DefaultStyleKey = typeof(SyntaxEditor);
            this.Loaded += OnLoaded;
            this.Unloaded += OnUnloaded;
        }

        ScrollViewer _LineNumerScroll;
        ScrollViewer _TextViewScroll;

        TextBlock _LineNumbers;
        RichEditBox _TextView;

        /// <summary>
        /// The RichEditBox's inner ScrollViewer is found by searching its descendants, so this only
        /// succeeds once the box's visual tree exists, which is why it runs on Loaded.
        /// </summary>
        void BindScrollViewer()
        {
            if (_TextView == null) { return; }
            _TextViewScroll = _TextView.GetFirstDescendant<ScrollViewer>();
            if (_TextViewScroll != null)
            {
                _TextViewScroll.ViewChanged += OnTextViewViewChanged;
            }
        }

        void UnbindScrollViewer()
        {
            if (_TextViewScroll == null) { return; }
            _TextViewScroll.ViewChanged -= OnTextViewViewChanged;
        }

        /// <summary>
        /// Only the vertical offset is copied, with animation disabled, so the numbers move in step
        /// with the text.
        /// </summary>
        void OnTextViewViewChanged(object sender, ScrollViewerViewChangedEventArgs e)
        {
            if (_LineNumerScroll != null)
            {
                _LineNumerScroll.ChangeView(null, _TextViewScroll.VerticalOffset, null, true);
            }
        }

        private void RefreshLineNumbers()
        {
            // Lines are counted as carriage returns plus one: "a\rb\rc" gives 3.
            RefreshLineNumbers(Text.Count(c => c == '\r') + 1);
        }

        /// <summary>
        /// Counts lines in text the caller has already read, so the document is not read a second
        /// time.
        /// </summary>
        private void RefreshLineNumbers(ref string text)
        {
            RefreshLineNumbers(text.Count(c => c == '\r') + 1);
        }

        /// <summary>
        /// Builds one number per line with AppendLine: a stop of 2 yields "1", a newline, "2" and a
        /// newline.
        /// </summary>
        private void RefreshLineNumbers(int stop)
        {
            var lineNumbers = new StringBuilder();
            for (int i = 1; i <= stop; i++)
            {
                lineNumbers.AppendLine(i.ToString());
            }
            _LineNumbers.Text = lineNumbers.ToString();
        }

        public Visibility LineNumberVisiblility
        {
            get { return (Visibility)GetValue(LineNumberVisiblilityProperty); }
            set { SetValue(LineNumberVisiblilityProperty, value); }
        }

        /// <summary>
        /// First resets the whole document to black, then paints each token whose type has a
        /// colour. The undo group collects all of this formatting into one unit.
        /// </summary>
        private void OnTextChanged(object sender, RoutedEventArgs e)
        {
            var text = Text;
            var textView = (RichEditBox)sender;
            if (text.Length == textLength) { return; }
            textLength = text.Length;

            textView.Document.BeginUndoGroup();            

            textView.Document.GetRange(0, Int32.MaxValue).CharacterFormat.ForegroundColor = Colors.Black;
            foreach (var token in PythonLanguage.Tokenize(text))
            {
                Color color;
                if (PythonLanguage.HighlightColors.TryGetValue(token.Type, out color))
                {
                    // The range end is StartIndex + Length: a token at 4 with length 3 covers 4 to
                    // 7.
                    textView.Document.GetRange(token.StartIndex, token.StartIndex + token.Length).CharacterFormat.ForegroundColor = color;
                }
            }

            textView.Document.EndUndoGroup();
        }

        public string Text
        {
            get 
            {
                // Returns an empty string while no RichEditBox is present.
                var text = string.Empty;
                if (_TextView != null)
                {
                    _TextView.Document.GetText(TextGetOptions.AdjustCrlf, out text);
                }                
                return text;
            }
            set
            {
                if (_TextView != null)
                {
                    _TextView.Document.SetText(TextSetOptions.None, value);
                    RefreshLineNumbers();
                }
                else
                {
                    _Text = value;
                }
            }
        }

        public void SetSelectionText(string text)
        {
            if (_TextView != null)
            {
                _TextView.Document.Selection.SetText(TextSetOptions.None, text);
            }
        }

        /// <summary>
        /// Runs on key-up, after the newline is already in the document, so the indentation lands
        /// at the start of the new line. The caret is then collapsed to a zero-length range at the
        /// computed position.
        /// </summary>
        private void OnTextViewKeyUp(object sender, KeyRoutedEventArgs e)
        {
            if (e.Key == VirtualKey.Enter)
            {
                var text = Text;
                RefreshLineNumbers(ref text);
                var indentLevel = GetIndentLevel(text);
                e.Handled = true;                
                if (indentLevel == 0) { return; }
                _TextView.Document.Selection.SetText(TextSetOptions.None, new string(' ', indentLevel));
                var newPosition = _TextView.Document.Selection.StartPosition + indentLevel;
                _TextView.Document.Selection.SetRange(newPosition, newPosition);
            }
            else
            {
                // Other keys refresh the numbers only on Backspace or when text is selected, since
                // those can remove lines.
                if (_TextView.Document.Selection.Length > 0 || e.Key == VirtualKey.Back)
                {
                    RefreshLineNumbers();
                }
            }
        }

        private int GetIndentLevel(string text)
        {            
            return PythonLanguage.GuessIndentLevel(text, _TextView.Document.Selection.EndPosition);
        }

        /// <summary>
        /// The parts are looked up with as, and only the RichEditBox is null-checked before
        /// handlers are attached.
        /// </summary>
        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _LineNumerScroll = GetTemplateChild("PART_ScrollViewer") as ScrollViewer;
            _LineNumbers = GetTemplateChild("LineNumbers") as TextBlock;
            _TextView = GetTemplateChild("TextView") as RichEditBox;
            _LineNumerScroll = GetTemplateChild("LineNumberScroll") as ScrollViewer;
            if (_TextView != null)
            {
                _TextView.TextChanged += OnTextChanged;
                _TextView.KeyUp += OnTextViewKeyUp;
                _TextView.Paste += (s, e) => RefreshLineNumbers();
            }
            
            // Pushes any buffered Text into the box now that the template has been applied.
            Text = _Text;
            _Text = null;

        }

        void OnLoaded(object s, RoutedEventArgs e)
        {
            BindScrollViewer();
        }

        void OnUnloaded(object s, RoutedEventArgs e)
        {
            UnbindScrollViewer();
        }

    }
}
