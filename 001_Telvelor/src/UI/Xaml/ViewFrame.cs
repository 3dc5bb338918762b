/*
 * Navigation frame that shows its first page once loaded and exposes overridable hooks for
 * startup, argument handling and ribbon search events. ParseArguments parses input asynchronously
 * and handles it at once if a page is already shown, otherwise keeps it in a field for OnLoaded.
 * OnLoaded registers with SuspensionManager, awaits OnInitializing, then handles stored arguments
 * or queues LoadMainPage, and closes a still-open splash template part. Width changes keep
 * IsCompact current, and each content change forces a garbage collection.
 */
using Telvelor.ApplicationModel.Navigation;
using Telvelor.Utils;
using Telvelor.UI.Xaml.Controls;
using System;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Core;
using Windows.System;
using Windows.Foundation;
using Windows.UI.Core;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using Windows.UI.Xaml.Media.Animation;

namespace Telvelor.UI.Xaml
{
    public class ViewFrame : Frame
    {
        /// <summary>
        /// Parsed arguments waiting for OnLoaded; null when nothing is pending or ParseArguments
        /// already handled them.
        /// </summary>
        private object args;

        public ViewFrame()
        {
            DefaultStyleKey = typeof(ViewFrame);
            Loaded += OnLoaded;
            SizeChanged += OnSizeChanged;
        }

        #region IsCompact (bool)

        /// <summary>
        /// Defaults to true, so the frame counts as compact until the first SizeChanged sets it
        /// from the real width.
        /// </summary>
        public static readonly DependencyProperty IsCompactProperty =
            DependencyProperty.Register(nameof(IsCompact), typeof(bool), typeof(ViewFrame), new PropertyMetadata(true));

        public bool IsCompact
        {
            get { return (bool)GetValue(IsCompactProperty); }
            set { SetValue(IsCompactProperty, value); }
        }

        #endregion


        #region Ribbon (AppRibbon)

        public static readonly DependencyProperty RibbonProperty =
            DependencyProperty.Register("Ribbon",
                                        typeof(AppRibbon),
                                        typeof(ViewFrame), 
                                        new PropertyMetadata(null, OnRibbonPropertyChanged));

        private static void OnRibbonPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) 
            => ((ViewFrame)d).OnRibbonChanged((AppRibbon)e.OldValue, (AppRibbon)e.NewValue);

        /// <summary>
        /// Moves all five subscriptions from the old ribbon to the new one, so only the assigned
        /// ribbon drives the virtual hooks.
        /// </summary>
        private void OnRibbonChanged(AppRibbon oldValue, AppRibbon newValue)
        {
            if (oldValue != null)
            {
                oldValue.SearchQueryChanged -= OnSearchQueryChanged;
                oldValue.SearchQuerySubmitted -= OnSearchQuerySubmitted;
                oldValue.SearchSuggestionChosen -= OnSearchSuggestionChosen;
                oldValue.SearchSuggestionsRequested -= OnSearchSuggestionsRequested;
                oldValue.HeaderClicked -= this.OnHeaderClicked;
            }

            if (newValue != null)
            {
                newValue.SearchQueryChanged += OnSearchQueryChanged;
                newValue.SearchQuerySubmitted += OnSearchQuerySubmitted;
                newValue.SearchSuggestionChosen += OnSearchSuggestionChosen;
                newValue.SearchSuggestionsRequested += OnSearchSuggestionsRequested;
                newValue.HeaderClicked += OnHeaderClicked;
            }
        }
        public AppRibbon Ribbon
        {
            get { return (AppRibbon)GetValue(RibbonProperty); }
            set { SetValue(RibbonProperty, value); }
        }

        protected virtual void OnHeaderClicked(object sender, RoutedEventArgs e)
        {

        }

        protected virtual void OnSearchSuggestionsRequested(AppRibbon sender, SearchSuggestionRequestEventArgs args)
        {

        }

        protected virtual void OnSearchSuggestionChosen(AppRibbon sender, SearchSuggestionChosenEventArgs args)
        {

        }
        
        protected virtual void OnSearchQuerySubmitted(AppRibbon sender, SearchQueryEventArgs args)
        {

        }

        protected virtual void OnSearchQueryChanged(AppRibbon sender, SearchQueryEventArgs args)
        {

        }

        #endregion

        /// <summary>
        /// Being async void, callers cannot await it and do not receive exceptions from
        /// OnParseArguments. Blank or whitespace input leaves any pending arguments untouched.
        /// </summary>
        public async void ParseArguments(string args)
        {
            if (!string.IsNullOrWhiteSpace(args))
            {
                this.args = await OnParseArguments(args);

                // With a page already shown the arguments are handled now and cleared so they are
                // not handled a second time; otherwise they wait in the field for OnLoaded.
                if (Content != null)
                {
                    HandleArguments(this.args);
                    this.args = null;
                }
            }
        }

        /// <summary>
        /// Default parser waits 10 ms and yields null, so without an override nothing is stored for
        /// OnLoaded.
        /// </summary>
        protected virtual async Task<object> OnParseArguments(string args)
        {
            await Task.Delay(10);

            return null;
        }

        protected virtual void HandleArguments(object args)
        {

        }

        protected virtual void LoadMainPage()
        {

        }

        protected void LoadPage(Type type)
        {
            LoadPage(type, null);
        }

        /// <summary>
        /// Navigates only when the shown page has a different type; calling it twice with the same
        /// page type but a new parameter keeps the current page and its parameter and adds no
        /// back-stack entry.
        /// </summary>
        protected void LoadPage(Type type, object parameter)
        {
            if (Content == null || Content.GetType() != type)
            {
                this.Navigate(type, parameter);
            }
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);

            try
            {
                // Any exception from the forced collection is swallowed so a content change never
                // fails because of it.
                Helper.ForceGarbageCollection();
            }
            catch { }
        }

        /// <summary>
        /// Does nothing in the designer; registration under the "ViewFrame-" key happens before
        /// initialization and page loading.
        /// </summary>
        protected virtual async void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (!DesignMode.DesignModeEnabled)
            {
                SuspensionManager.RegisterFrame(this, "ViewFrame-");

                await OnInitializing();

                // Stored arguments take the place of the main page and are not cleared here.
                if (this.args != null)
                {
                    this.HandleArguments(this.args);
                }
                else
                {
                    await Dispatcher.RunAsync(CoreDispatcherPriority.Normal, this.LoadMainPage);
                }

                // check if splash has not closed
                if (GetTemplateChild("SplashScreen") is SplashScreen splash)
                {
                    splash.Close();
                }
            }
        }

        /// <summary>
        /// Default startup work is a 500 ms delay before the first page loads.
        /// </summary>
        protected virtual async Task OnInitializing()
        {
            await Task.Delay(500);
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // A width of 799.5 sets IsCompact to true; 800 sets it to false.
            IsCompact = e.NewSize.Width < 800d;
        }

    }

    /// <summary>
    /// Event arguments carrying one value of type T, which handlers can replace through the public
    /// setter.
    /// </summary>
    public class ValidatedEventArgs<T> : EventArgs
    {
        public ValidatedEventArgs(T value)
        {
            this.Value = value;
        }

        public T Value { get; set; }
    }
}
