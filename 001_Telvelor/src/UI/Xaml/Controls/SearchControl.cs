/*
 * Hosts a templated search box whose query text, history list and app bar are wired to named
 * template parts looked up in OnApplyTemplate and BindEvents. A submit comes from Enter, the
 * search button, or a history click that changes the text, and runs OnQuerySubmitted. That method
 * skips blank text, records the query in History, moves focus to DummyButton and raises
 * QuerySubmitted. Opening the attached AppBar on a control wider than 800 scales the content with
 * a storyboard, and focus leaving DummyButton closes the bar 200 ms later. Every size change
 * rebuilds a grid of 175-pixel texture tiles behind the content.
 */
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Activation;
using Windows.System;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Navigation;
using Windows.UI.Xaml.Shapes;
using Telvelor.ApplicationModel.Search;
using Telvelor.Extensions;

// The Templated Control 项模板在 http://go.microsoft.com/fwlink/?LinkId=234235 上提供

namespace Telvelor.UI.Xaml.Controls
{
    public class SearchControl : ContentControl
    {
        /// <summary>
        /// Storyboards taken from RootGrid's resources in OnApplyTemplate; either stays null when
        /// the template lacks it, and the app bar handlers then do nothing.
        /// </summary>
        private Storyboard showAppbar, closeAppbar;

        public SearchControl()
        {
            this.DefaultStyleKey = typeof(SearchControl);
            // Each resize retiles the background so the tiles cover the new ActualWidth and
            // ActualHeight.
            this.SizeChanged += OnSizeChanged;
        }

        public AppBar AppBar
        {
            get { return (AppBar)GetValue(AppBarProperty); }
            set { SetValue(AppBarProperty, value); }
        }

        public static readonly DependencyProperty AppBarProperty =
           DependencyProperty.Register("AppBar", typeof(AppBar), typeof(SearchControl), new PropertyMetadata(null, OnAppBarPropertyChanged));

        private static void OnAppBarPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as SearchControl).OnAppBarChanged(e.OldValue as AppBar, e.NewValue as AppBar);
        }

        /// <summary>
        /// Moves the Opened and Closed handlers from the old bar to the new one, so a replaced bar
        /// no longer starts this control's storyboards.
        /// </summary>
        private void OnAppBarChanged(AppBar oldValue, AppBar newValue)
        {
            if (oldValue != null)
            {
                oldValue.Opened -= OnAppbarOpened;
                oldValue.Closed -= OnAppbarClosed;
            }

            if (newValue != null)
            {
                newValue.Opened += OnAppbarOpened;
                newValue.Closed += OnAppbarClosed;
            }
        }

        private void OnAppbarOpened(object sender, object e)
        {
            // Only controls wider than 800 animate; on narrower ones the bar opens with no change
            // here.
            if (showAppbar != null && this.ActualWidth > 800)
            {
                var xscale = GetTemplateChild("XScale") as EasingDoubleKeyFrame;
                var yscale = GetTemplateChild("YScale") as EasingDoubleKeyFrame;
                if (xscale == null || yscale == null)
                    return;

                // The scale factors shrink the content by fixed amounts: at 1000 by 700 the X key
                // frame becomes (1000 - 520) / 1000 = 0.48 and the Y key frame (700 - 225) / 700 ≈
                // 0.68.
                xscale.Value = (this.ActualWidth - 520) / this.ActualWidth;
                yscale.Value = (this.ActualHeight - 225) / this.ActualHeight;
                showAppbar.Begin();

                // Putting focus on DummyButton lets its LostFocus handler from BindEvents close
                // the bar once focus moves elsewhere.
                if (dummyButton != null)
                    dummyButton.Focus(FocusState.Programmatic);
            }
        }

        private void OnAppbarClosed(object sender, object e)
        {
            // Uses the same width test as opening, so the close storyboard runs only where the
            // open one could have run.
            if (closeAppbar != null && this.ActualWidth > 800)
            {
                closeAppbar.Begin();
            }
        }

        public object Header
        {
            get { return (object)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(object), typeof(SearchControl), new PropertyMetadata(null));

        /// <summary>
        /// Reads and writes SearchTextBox directly rather than a dependency property: before the
        /// template is applied it reads as empty and ignores writes, and a null value is ignored as
        /// well.
        /// </summary>
        public string QueryText
        {
            get
            {
                if (searchTextBox == null)
                {
                    return string.Empty;
                }
                else
                {
                    return searchTextBox.Text;
                }
            }
            set
            {
                if (searchTextBox != null)
                {
                    if (value != null)
                    {
                        searchTextBox.Text = value;
                    }
                }
            }
        }

        public SearchHistory History
        {
            get { return (SearchHistory)GetValue(HistoryProperty); }
            set { SetValue(HistoryProperty, value); }
        }

        /// <summary>
        /// The default SearchHistory is fetched once, when the type's static fields initialize, and
        /// is shared by every instance that does not set History itself.
        /// </summary>
        public static readonly DependencyProperty HistoryProperty =
            DependencyProperty.Register("History", typeof(SearchHistory), typeof(SearchControl), new PropertyMetadata(SearchHistory.GetForCurrentView()));

        public event EventHandler<string> QuerySubmitted;
        private void OnQuerySubmitted()
        {
            string queryText = QueryText;
            // Empty or whitespace text ends the submit here, so nothing is added to History and no
            // event fires.
            if (string.IsNullOrWhiteSpace(queryText))
                return;

            History.Add(queryText);

            // Moving focus off the text box plays its lost-focus storyboard and leaves DummyButton
            // focused for the app bar close logic.
            if (dummyButton != null)
                dummyButton.Focus(FocusState.Programmatic);

            if (QuerySubmitted != null)
                QuerySubmitted(this, queryText);
        }


        public event EventHandler<string> HistoryItemClicked;
        /// <summary>
        /// HistoryItemClicked fires for every click, but a submit happens only when the item
        /// differs from the current text; clicking the entry already shown adds nothing to History
        /// and raises no QuerySubmitted.
        /// </summary>
        private void OnHistoryItemClicked(string item)
        {
            if (HistoryItemClicked != null)
            {
                HistoryItemClicked(this, item);
            }

            if (QueryText != item)
            {
                QueryText = item;
                OnQuerySubmitted();
            }
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
        }

        private Button dummyButton;
        private TextBox searchTextBox;
        private Storyboard GotFocusTextBoxStoryboard;
        private Storyboard LostFocusTextBoxStoryboard;

        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var rootGrid = GetTemplateChild("RootGrid") as FrameworkElement;
            if (rootGrid != null)
            {
                // Each storyboard is looked up with GetOrDefault, and a result that isn't a
                // Storyboard leaves its field null; BindEvents still runs when RootGrid is absent.
                showAppbar = rootGrid.Resources.GetOrDefault("ShowAppBarStoryBoard") as Storyboard;
                closeAppbar = rootGrid.Resources.GetOrDefault("CloseAppbarStoryboard") as Storyboard;
                GotFocusTextBoxStoryboard = rootGrid.Resources.GetOrDefault("GotFocusTextBoxStoryboard") as Storyboard;
                LostFocusTextBoxStoryboard = rootGrid.Resources.GetOrDefault("LostFocusTextBoxStoryboard") as Storyboard;
            }
            BindEvents();
        }

        private void BindEvents()
        {
            dummyButton = GetTemplateChild("DummyButton") as Button;
            if (dummyButton != null)
            {
                // Waits 200 ms after focus leaves the dummy button, then closes the bar whatever
                // control took focus.
                dummyButton.LostFocus += async (s, e) =>
                {
                    await Task.Delay(200);
                    if (this.AppBar != null)
                        this.AppBar.IsOpen = false;
                };
            }

            searchTextBox = GetTemplateChild("SearchTextBox") as TextBox;
            if (searchTextBox != null)
            {
                // Enter submits; gaining and losing focus only play the text box storyboards.
                searchTextBox.KeyDown += OnSearchTextBoxKeyDown;
                searchTextBox.GotFocus += OnSearchTextBoxGotFocus;
                searchTextBox.LostFocus += OnSearchTextBoxLostFocus;
            };


            var searchButton = GetTemplateChild("SearchButton") as Button;
            if (searchButton != null)
            {
                searchButton.Click += (s, e) =>
                {
                    OnQuerySubmitted();
                };
            }

            var clearHistoryButton = GetTemplateChild("ClearHistoryButton") as Button;
            if (clearHistoryButton != null)
            {
                clearHistoryButton.Click += (s, e) =>
                {
                    History.Clear();
                };
            }

            var historyList = GetTemplateChild("HistoryListView") as ListView;
            if (historyList != null)
            {
                historyList.ItemClick += (s, e) =>
                {
                    // The clicked item's ToString result becomes the query text.
                    OnHistoryItemClicked(e.ClickedItem.ToString());
                };
            }
        }

        private void OnSearchTextBoxGotFocus(object sender, RoutedEventArgs e)
        {
            if (GotFocusTextBoxStoryboard != null)
                GotFocusTextBoxStoryboard.Begin();
        }

        private void OnSearchTextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            if (LostFocusTextBoxStoryboard != null)
                LostFocusTextBoxStoryboard.Begin();
        }

        private void OnSearchTextBoxKeyDown(object sender, KeyRoutedEventArgs e)
        {
            if (e.Key == VirtualKey.Enter)
            {
                OnQuerySubmitted();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Refills the TiledBackground grid with 175-pixel squares sharing one texture brush,
        /// placed by Margin from the top left. The outer loop steps x down the height and the inner
        /// loop steps y across the width, and Margin(y, x) puts y at left and x at top. At 400 wide
        /// and 300 high, x takes 0 and 175 and y takes 0, 175 and 350, giving six tiles, with the
        /// last ones running past the edge.
        /// </summary>
        public void RefreshTileBackground()
        {
            //TiledBackground
            var root = GetTemplateChild("TiledBackground") as Grid;
            if (root == null)
                return;

            // Clearing first keeps repeated resizes from stacking old tiles under new ones.
            root.Children.Clear();
            var brush = new ImageBrush();
            brush.ImageSource = new BitmapImage(new Uri("ms-appx:///Telvelor.Common/Themes/texture.png"));

            for (int x = 0; x < this.ActualHeight; x += 175)
            {
                for (int y = 0; y < this.ActualWidth; y += 175)
                {
                    Rectangle rect = new Rectangle();
                    rect.Fill = brush;
                    rect.Width = 175;
                    rect.Height = 175;
                    rect.HorizontalAlignment = Windows.UI.Xaml.HorizontalAlignment.Left;
                    rect.VerticalAlignment = Windows.UI.Xaml.VerticalAlignment.Top;
                    rect.Margin = new Thickness(y, x, 0, 0);
                    root.Children.Add(rect);
                }
            }

        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.RefreshTileBackground();
        }
    }
}
