/*
 * Read-only code view that renders Text as Python with colored tokens next to a column of line
 * numbers, and slides a highlight marker to SelectedLine. Text changes and the applied template
 * both feed UpdateText, which rebuilds the line numbers and the token runs. SelectedLine changes
 * feed OnSelectedLineChanged, which animates HighlightTop and scrolls the line into view. A
 * SelectedLine change that arrives before the template exists is recorded in pendingMove and
 * replayed in OnApplyTemplate. Unloading stops the animation and drops the template parts.
 */
using PyTutor.Text;
using System;
using System.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media.Animation;

namespace PyTutor.UI.Controls
{
    public class SyntaxViewer : Control
    {
        public SyntaxViewer()
        {
            this.DefaultStyleKey = typeof(SyntaxViewer);
            Unloaded += OnUnloaded;

            // Slides HighlightTop from key frame 0 (where the marker is) to key frame 1 (the
            // selected line); OnSelectedLineChanged fills in both values.
            var slide = new DoubleAnimationUsingKeyFrames { EnableDependentAnimation = true };
            slide.KeyFrames.Add(new DiscreteDoubleKeyFrame { KeyTime = TimeSpan.Zero });
            slide.KeyFrames.Add(new EasingDoubleKeyFrame { KeyTime = TimeSpan.FromMilliseconds(250), EasingFunction = new QuadraticEase() });
            // Targets this control's own HighlightTop; because that animates a plain double
            // property, the EnableDependentAnimation flag set above is what lets it run.
            Storyboard.SetTarget(slide, this);
            Storyboard.SetTargetProperty(slide, "HighlightTop");
            highlightLineStoryboard = new Storyboard();
            highlightLineStoryboard.Children.Add(slide);
        }

        public static DependencyProperty HighlightTopProperty =
            DependencyProperty.Register(
                "HighlightTop", typeof(double), typeof(SyntaxViewer),
                new PropertyMetadata(0.0));
        public double HighlightTop
        {
            get { return (double)GetValue(HighlightTopProperty); }
            private set { SetValue(HighlightTopProperty, value); }
        }



        public static DependencyProperty TextProperty =
          DependencyProperty.Register("Text", typeof(string), typeof(SyntaxViewer),
          new PropertyMetadata("", new PropertyChangedCallback(OnTextProperyChanged)));
        /// <summary>
        /// Runs on every Text change, including ones made before the template exists; UpdateText
        /// then returns early and OnApplyTemplate redraws.
        /// </summary>
        private static void OnTextProperyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as SyntaxViewer).UpdateText(e.NewValue as string);
        }

        public string Text
        {
            get { return GetValue(TextProperty).ToString(); }
            // Normalizes line endings so UpdateText can split on '\n' alone: "a\r\nb\rc" is stored
            // as "a\nb\nc". Only assignments through this setter are normalized.
            set { SetValue(TextProperty, value.Replace("\r\n", "\n").Replace('\r', '\n')); }
        }


        #region OnLoad/Unload
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Unhooks itself, then releases the storyboard and template parts; afterwards
            // highlightLineStoryboard is null, so SelectedLine changes no longer animate.
            Unloaded -= OnUnloaded;

            if (highlightLineStoryboard != null)
            {
                try
                {
                    highlightLineStoryboard.Stop();
                    highlightLineStoryboard.Children.Clear();
                }
                catch { } // Ignored; 
                highlightLineStoryboard = null;
            }
            _TextView = null;
            _ScrollViewer = null;
            _LineNumberBlock = null;
        }
        #endregion


        #region UI rendering
        private Windows.UI.Xaml.Media.Animation.Storyboard highlightLineStoryboard = null;
        private int lines;

        private void UpdateText(string text)
        {
            if (_TextView == null) return;

            StringBuilder sb = new StringBuilder();

            if (_LineNumberBlock != null)
            {
                // One line per '\n' plus one: "a\nb" gives 2, and "a\n" also gives 2, so a
                // trailing newline gets its own number.
                lines = text == null ? 0 : text.Split('\n').Length;
                for (int i = 1; i <= lines; i++)
                    sb.AppendLine(i.ToString());

                _LineNumberBlock.Text = sb.ToString();
                sb.Clear();
            }

            // Cleared even when text is null, so a null Text leaves an empty view.
            _TextView.Blocks.Clear();
            if (text == null) return;

            Windows.UI.Xaml.Documents.Paragraph para = new Windows.UI.Xaml.Documents.Paragraph();
            _TextView.Blocks.Add(para);
            var scanner = PythonLanguage.Tokenize(text);
            while (scanner.MoveNext())
            {
                Windows.UI.Xaml.Media.Brush brush;
                // Tokens with a brush become their own colored Run. The rest are joined in sb so
                // consecutive plain tokens share one Run, which is flushed before the next colored
                // token and after the loop.
                if (PythonLanguage.HighlightBrushes.TryGetValue(scanner.Current.Type, out brush))
                {
                    if (sb.Length > 0)
                    {
                        para.Inlines.Add(
                            new Windows.UI.Xaml.Documents.Run() { Text = sb.ToString() });
                        sb.Clear();
                    }

                    para.Inlines.Add(
                        new Windows.UI.Xaml.Documents.Run()
                        {
                            Text = text.Substring(scanner.Current.StartIndex, scanner.Current.Length),
                            Foreground = brush
                        });
                }
                else
                {
                    sb.Append(text.Substring(scanner.Current.StartIndex, scanner.Current.Length));
                }
            }

            if (sb.Length > 0)
            {
                para.Inlines.Add(
                    new Windows.UI.Xaml.Documents.Run() { Text = sb.ToString() });
                sb.Clear();
            }
        }
        #endregion


        #region Apply Template
        private ScrollViewer _ScrollViewer;
        private RichTextBlock _TextView;
        private TextBlock _LineNumberBlock;
        private Image _ArrowImage;

        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();


            _ScrollViewer = GetTemplateChild("ScrollViewer") as ScrollViewer;
            _TextView = GetTemplateChild("TextView") as RichTextBlock;
            _LineNumberBlock = GetTemplateChild("LineNumberBlock") as TextBlock;
            _ArrowImage = GetTemplateChild("ArrowImage") as Image;


            if (_TextView != null)
            {
                // Renders any Text set before the template was applied.
                UpdateText(Text);
            }


            // Replays a SelectedLine change that arrived before the template existed.
            if (pendingMove)
            {
                pendingMove = false;
                OnSelectedLineChanged(0, SelectedLine);
            }            
        }
        #endregion


        #region SelectedLine
        private bool pendingMove = false;

        public static DependencyProperty SelectedLineProperty =
            DependencyProperty.Register("SelectedLine", typeof(int), typeof(SyntaxViewer),
            new PropertyMetadata(0, new PropertyChangedCallback(OnSelectedLinePropertyChanged)));
        private static void OnSelectedLinePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as SyntaxViewer).OnSelectedLineChanged((int)e.OldValue, (int)e.NewValue);
        }
        protected void OnSelectedLineChanged(int oldValue, int newValue)
        {
            // process request if we've already applied template
            if (_TextView == null)
            {
                pendingMove = true; // Process when visual templated is applied
                return;
            }

            if (highlightLineStoryboard == null) return;


            double topValue = _TextView.LineHeight * (newValue - 1);
            double offset = _ScrollViewer != null ? _ScrollViewer.VerticalOffset : 0;


            (highlightLineStoryboard.Children[0] as Windows.UI.Xaml.Media.Animation.DoubleAnimationUsingKeyFrames)
                .KeyFrames[0].Value = HighlightTop;

            (highlightLineStoryboard.Children[0] as Windows.UI.Xaml.Media.Animation.DoubleAnimationUsingKeyFrames)
                .KeyFrames[1].Value = topValue;

            // Key frame 0 was just set to the current HighlightTop and key frame 1 to the target,
            // so restarting runs from wherever the marker is, even mid-slide.
            highlightLineStoryboard.Stop();
            highlightLineStoryboard.Begin();


            if (_ScrollViewer == null) return;
            // Scrolls only when the target is at or above the viewport top, or within two lines of
            // its bottom. For example, with offset 0, a viewport of 400 and LineHeight 20, the
            // view stays put for tops strictly between 0 and 360. The new offset is the target
            // less half of this control's ActualHeight, which puts the line near the middle.
            if (topValue <= offset ||
                topValue >= offset + _ScrollViewer.ActualHeight - _TextView.LineHeight*2)
          
            {
                _ScrollViewer.ChangeView(null, topValue - ActualHeight / 2, null);
            }
        }


        public int SelectedLine
        {
            get { return (int)GetValue(SelectedLineProperty); }
            set { SetValue(SelectedLineProperty, value); }
        }
        #endregion

    }
}
