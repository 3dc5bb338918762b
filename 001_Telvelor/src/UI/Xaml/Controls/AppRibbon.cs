/*
 * Implements a templated ribbon control with a header button, a row of primary buttons mirrored
 * into a named overflow panel, and a search text box with a suggestion list inside a flyout.
 * Buttons written as XAML content go into PrimaryButtons, whose vector changes are replayed onto
 * the panel once OnApplyTemplate has found it; a full resync covers anything added earlier. Typing
 * reaches QueryText through a two-way binding, which raises SearchQueryChanged and, for non-blank
 * text, asks SearchSuggestionsRequested listeners on a pool thread for suggestions. Suggestions
 * come back through the shared deferral and are added to SearchSuggestions on the UI dispatcher,
 * while Enter or a clicked suggestion raise the submit or chosen event and hide the flyout when a
 * listener exists.
 */
using Telvelor.ApplicationModel.Search;
using Telvelor.Collections;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Markup;

namespace Telvelor.UI.Xaml.Controls
{
    /// <summary>
    /// Child elements written inside the control's tag in XAML are added to the PrimaryButtons
    /// collection.
    /// </summary>
    [ContentPropertyAttribute(Name = "PrimaryButtons")]
    public sealed class AppRibbon : Control
    {
        public AppRibbon()
        {
            DefaultStyleKey = typeof(AppRibbon);
            // Assigning here goes through the property-changed callback, which subscribes to this
            // vector's VectorChanged; primaryPanel is still null, so nothing is placed yet and
            // OnApplyTemplate does the first sync.
            PrimaryButtons = new ObservableVector<Button>();
            // SecondaryButtons has no change callback, and nothing in this class copies it into a
            // panel.
            SecondaryButtons = new ObservableVector<Button>();
            // Created before any template applies, so BindQueryBox finds a non-null collection and
            // hooks the deferral's append event.
            SearchSuggestions = new ObservableCollection<SearchSuggestion>();
        }

        /// <summary>
        /// The default is read from the app package's display name once, when this static field is
        /// initialised, and is shared by every instance.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(object), typeof(AppRibbon), new PropertyMetadata(Windows.ApplicationModel.Package.Current.DisplayName));
        public object Header
        {
            get
            {
                return (object)base.GetValue(HeaderProperty);
            }
            set
            {
                base.SetValue(HeaderProperty, value);
            }
        }
        RoutedEventHandler headerClickedHandler;
        public event RoutedEventHandler HeaderClicked
        {
            add
            {
                // Lock-free add: read the current delegate list, build a combined one, and publish
                // it only if the field still holds what was read; if another thread changed it
                // meanwhile, CompareExchange returns that newer value and the loop retries with
                // it. The remove accessor and every event below use the same loop with
                // Delegate.Remove or Delegate.Combine.
                RoutedEventHandler handler = this.headerClickedHandler;
                RoutedEventHandler comparand;
                do
                {
                    comparand = handler;
                    RoutedEventHandler value2 = (RoutedEventHandler)Delegate.Combine(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<RoutedEventHandler>(ref this.headerClickedHandler, value2, comparand);
                }
                while (handler != comparand);
            }
            remove
            {
                RoutedEventHandler handler = this.headerClickedHandler;
                RoutedEventHandler comparand;
                do
                {
                    comparand = handler;
                    RoutedEventHandler value2 = (RoutedEventHandler)Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<RoutedEventHandler>(ref this.headerClickedHandler, value2, comparand);
                }
                while (handler != comparand);
            }
        }

        /// <summary>
        /// Raised by the template's HomeButton click; listeners get this control as sender and null
        /// event args.
        /// </summary>
        private void OnHeaderClicked()
        {
            if (this.headerClickedHandler != null)
            {
                this.headerClickedHandler(this, null);
            }
        }

        public static readonly DependencyProperty IsHeaderHitVisibleProperty =
            DependencyProperty.Register("IsHeaderHitVisible", typeof(bool), typeof(AppRibbon),
            new PropertyMetadata(true));

        public bool IsHeaderHitVisible
        {
            get { return (Boolean)GetValue(IsHeaderHitVisibleProperty); }
            set { SetValue(IsHeaderHitVisibleProperty, value); }
        }

        public static readonly DependencyProperty SearchButtonVisibilityProperty =
            DependencyProperty.Register("SearchButtonVisibility", typeof(Visibility), typeof(AppRibbon),
            new PropertyMetadata(Visibility.Visible));

        public Visibility SearchButtonVisibility
        {
            get { return (Visibility)GetValue(SearchButtonVisibilityProperty); }
            set { SetValue(SearchButtonVisibilityProperty, value); }
        }

        /// <summary>
        /// Holds the buttons shown in the primary panel; the callback keeps the panel and the
        /// vector subscription in step whenever the whole collection is replaced.
        /// </summary>
        public static readonly DependencyProperty PrimaryButtonsProperty =
            DependencyProperty.Register("PrimaryButtons", typeof(IObservableVector<Button>), typeof(AppRibbon),
            new PropertyMetadata(null, OnPrimaryButtonsPropertyChanged));

        public IObservableVector<Button> PrimaryButtons
        {
            get { return (IObservableVector<Button>)GetValue(PrimaryButtonsProperty); }
            set { SetValue(PrimaryButtonsProperty, value); }
        }

        private static void OnPrimaryButtonsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as AppRibbon).OnPrimaryButtonsChanged(e);
        }

        /// <summary>
        /// Runs on each replacement of the PrimaryButtons vector, including the constructor's first
        /// assignment; the old vector is unhooked first so its later changes no longer reach the
        /// panel.
        /// </summary>
        private void OnPrimaryButtonsChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is IObservableVector<Button>)
            {
                (e.OldValue as IObservableVector<Button>).VectorChanged -= OnPrimaryButtonsChanged;
            }

            // The panel is rebuilt only once the template has supplied it, otherwise
            // OnApplyTemplate does the sync later; SyncPrimaryButtons reads the property, which
            // already holds the new value here.
            if (primaryPanel != null)
            {
                SyncPrimaryButtons();
            }

            // Subscribing after the rebuild means later inserts, removals and replacements in the
            // new vector are mirrored by index into the panel.
            if (e.NewValue is IObservableVector<Button>)
            {
                (e.NewValue as IObservableVector<Button>).VectorChanged += OnPrimaryButtonsChanged;
            }
        }

        /// <summary>
        /// Rebuilds the panel from scratch: it is cleared first, left empty when PrimaryButtons is
        /// null, and otherwise filled in vector order so panel index i holds vector item i, which
        /// the index-based handler below relies on.
        /// </summary>
        private void SyncPrimaryButtons()
        {
            primaryPanel.Children.Clear();
            if (PrimaryButtons == null)
            {
                return;
            }
            foreach (var button in PrimaryButtons)
            {
                primaryPanel.Children.Add(button);
            }
        }

        /// <summary>
        /// Replays one vector change onto the panel at the same index. Example: inserting a button
        /// at index 2 of a three-button vector inserts sender[2] at panel index 2, keeping both
        /// sequences aligned; changes made before the template applies are dropped here and covered
        /// by the full sync in OnApplyTemplate.
        /// </summary>
        private void OnPrimaryButtonsChanged(IObservableVector<Button> sender, IVectorChangedEventArgs args)
        {
            if (primaryPanel == null)
            {
                return;
            }

            switch (args.CollectionChange)
            {
                case CollectionChange.ItemChanged:
                    primaryPanel.Children[(int)args.Index] = sender[(int)args.Index];
                    break;
                case CollectionChange.ItemInserted:
                    primaryPanel.Children.Insert((int)args.Index, sender[(int)args.Index]);
                    break;
                case CollectionChange.ItemRemoved:
                    primaryPanel.Children.RemoveAt((int)args.Index);
                    break;
                case CollectionChange.Reset:
                    // A reset only empties the panel; no remaining vector items are re-added here.
                    primaryPanel.Children.Clear();
                    break;
            }
        }


        public static readonly DependencyProperty SecondaryButtonsProperty =
            DependencyProperty.Register("SecondaryButtons", typeof(IObservableVector<Button>), typeof(AppRibbon),
            new PropertyMetadata(null));

        public IObservableVector<Button> SecondaryButtons
        {
            get { return (IObservableVector<Button>)GetValue(SecondaryButtonsProperty); }
            set { SetValue(SecondaryButtonsProperty, value); }
        }

        public static readonly DependencyProperty HeaderFlyoutProperty =
            DependencyProperty.Register("HeaderFlyout", typeof(FlyoutBase), typeof(AppRibbon),
            new PropertyMetadata(null));

        public FlyoutBase HeaderFlyout
        {
            get { return (FlyoutBase)GetValue(HeaderFlyoutProperty); }
            set { SetValue(HeaderFlyoutProperty, value); }
        }

        #region search stuff
        /// <summary>
        /// Backing delegates for the search events; each is null while nobody listens and uses the
        /// same compare-exchange add and remove loop as HeaderClicked.
        /// </summary>
        TypedEventHandler<AppRibbon, SearchQueryEventArgs> searchQueryChangedHandler;
        public event TypedEventHandler<AppRibbon, SearchQueryEventArgs> SearchQueryChanged
        {
            add
            {
                TypedEventHandler<AppRibbon, SearchQueryEventArgs> handler = this.searchQueryChangedHandler;
                TypedEventHandler<AppRibbon, SearchQueryEventArgs> comparand;
                do
                {
                    comparand = handler;
                    TypedEventHandler<AppRibbon, SearchQueryEventArgs> value2 = (TypedEventHandler<AppRibbon, SearchQueryEventArgs>)Delegate.Combine(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<TypedEventHandler<AppRibbon, SearchQueryEventArgs>>(ref this.searchQueryChangedHandler, value2, comparand);
                }
                while (handler != comparand);
            }
            remove
            {
                TypedEventHandler<AppRibbon, SearchQueryEventArgs> handler = this.searchQueryChangedHandler;
                TypedEventHandler<AppRibbon, SearchQueryEventArgs> comparand;
                do
                {
                    comparand = handler;
                    TypedEventHandler<AppRibbon, SearchQueryEventArgs> value2 = (TypedEventHandler<AppRibbon, SearchQueryEventArgs>)Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<TypedEventHandler<AppRibbon, SearchQueryEventArgs>>(ref this.searchQueryChangedHandler, value2, comparand);
                }
                while (handler != comparand);
            }
        }
        private void OnSearchQueryChanged(SearchQueryEventArgs args)
        {
            if (this.searchQueryChangedHandler != null)
            {
                this.searchQueryChangedHandler(this, args);
            }
        }

        TypedEventHandler<AppRibbon, SearchQueryEventArgs> searchQuerySubmittedHandler;
        public event TypedEventHandler<AppRibbon, SearchQueryEventArgs> SearchQuerySubmitted
        {
            add
            {
                TypedEventHandler<AppRibbon, SearchQueryEventArgs> handler = this.searchQuerySubmittedHandler;
                TypedEventHandler<AppRibbon, SearchQueryEventArgs> comparand;
                do
                {
                    comparand = handler;
                    TypedEventHandler<AppRibbon, SearchQueryEventArgs> value2 = (TypedEventHandler<AppRibbon, SearchQueryEventArgs>)Delegate.Combine(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<TypedEventHandler<AppRibbon, SearchQueryEventArgs>>(ref this.searchQuerySubmittedHandler, value2, comparand);
                }
                while (handler != comparand);
            }
            remove
            {
                TypedEventHandler<AppRibbon, SearchQueryEventArgs> handler = this.searchQuerySubmittedHandler;
                TypedEventHandler<AppRibbon, SearchQueryEventArgs> comparand;
                do
                {
                    comparand = handler;
                    TypedEventHandler<AppRibbon, SearchQueryEventArgs> value2 = (TypedEventHandler<AppRibbon, SearchQueryEventArgs>)Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<TypedEventHandler<AppRibbon, SearchQueryEventArgs>>(ref this.searchQuerySubmittedHandler, value2, comparand);
                }
                while (handler != comparand);
            }
        }
        /// <summary>
        /// Submission hides the flyout before notifying listeners, and neither happens when no
        /// SearchQuerySubmitted listener is attached.
        /// </summary>
        private void OnSearchQuerySubmitted(SearchQueryEventArgs args)
        {
            if (this.searchQuerySubmittedHandler != null)
            {
                CloseSearchFlyout();
                this.searchQuerySubmittedHandler(this, args);
            }
        }


        TypedEventHandler<AppRibbon, SearchSuggestionChosenEventArgs> searchSuggestionChosenHandler;
        public event TypedEventHandler<AppRibbon, SearchSuggestionChosenEventArgs> SearchSuggestionChosen
        {
            add
            {
                TypedEventHandler<AppRibbon, SearchSuggestionChosenEventArgs> handler = this.searchSuggestionChosenHandler;
                TypedEventHandler<AppRibbon, SearchSuggestionChosenEventArgs> comparand;
                do
                {
                    comparand = handler;
                    TypedEventHandler<AppRibbon, SearchSuggestionChosenEventArgs> value2 = (TypedEventHandler<AppRibbon, SearchSuggestionChosenEventArgs>)Delegate.Combine(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<TypedEventHandler<AppRibbon, SearchSuggestionChosenEventArgs>>(ref this.searchSuggestionChosenHandler, value2, comparand);
                }
                while (handler != comparand);
            }
            remove
            {
                TypedEventHandler<AppRibbon, SearchSuggestionChosenEventArgs> handler = this.searchSuggestionChosenHandler;
                TypedEventHandler<AppRibbon, SearchSuggestionChosenEventArgs> comparand;
                do
                {
                    comparand = handler;
                    TypedEventHandler<AppRibbon, SearchSuggestionChosenEventArgs> value2 = (TypedEventHandler<AppRibbon, SearchSuggestionChosenEventArgs>)Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<TypedEventHandler<AppRibbon, SearchSuggestionChosenEventArgs>>(ref this.searchSuggestionChosenHandler, value2, comparand);
                }
                while (handler != comparand);
            }
        }

        /// <summary>
        /// Listeners run first and the flyout is hidden afterwards; with no SearchSuggestionChosen
        /// listener a click has no effect and the flyout stays open.
        /// </summary>
        private void OnSearchSuggestionChosen(SearchSuggestion suggestion)
        {
            if (this.searchSuggestionChosenHandler != null)
            {
                this.searchSuggestionChosenHandler(this, new SearchSuggestionChosenEventArgs() { Suggestion = suggestion });
                CloseSearchFlyout();
            }
        }

        private void OnSuggestionItemClicked(object sender, ItemClickEventArgs e)
        {
            // The clicked list item must be a SearchSuggestion, since the explicit cast throws
            // InvalidCastException for any other item type.
            OnSearchSuggestionChosen((SearchSuggestion)e.ClickedItem);
        }

        #region search suggestion request

        TypedEventHandler<AppRibbon, SearchSuggestionRequestEventArgs> searchSuggestionsRequestedHandler;
        public event TypedEventHandler<AppRibbon, SearchSuggestionRequestEventArgs> SearchSuggestionsRequested
        {
            add
            {
                TypedEventHandler<AppRibbon, SearchSuggestionRequestEventArgs> handler = this.searchSuggestionsRequestedHandler;
                TypedEventHandler<AppRibbon, SearchSuggestionRequestEventArgs> comparand;
                do
                {
                    comparand = handler;
                    TypedEventHandler<AppRibbon, SearchSuggestionRequestEventArgs> value2 = (TypedEventHandler<AppRibbon, SearchSuggestionRequestEventArgs>)Delegate.Combine(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<TypedEventHandler<AppRibbon, SearchSuggestionRequestEventArgs>>(ref this.searchSuggestionsRequestedHandler, value2, comparand);
                }
                while (handler != comparand);
            }
            remove
            {
                TypedEventHandler<AppRibbon, SearchSuggestionRequestEventArgs> handler = this.searchSuggestionsRequestedHandler;
                TypedEventHandler<AppRibbon, SearchSuggestionRequestEventArgs> comparand;
                do
                {
                    comparand = handler;
                    TypedEventHandler<AppRibbon, SearchSuggestionRequestEventArgs> value2 = (TypedEventHandler<AppRibbon, SearchSuggestionRequestEventArgs>)Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<TypedEventHandler<AppRibbon, SearchSuggestionRequestEventArgs>>(ref this.searchSuggestionsRequestedHandler, value2, comparand);
                }
                while (handler != comparand);
            }
        }

        /// <summary>
        /// One deferral object is shared by every suggestion request of this control; Complete is
        /// called on it before each new request, when the query turns blank and when the flyout
        /// closes, and its append event feeds OnAppendSuggestionRequest.
        /// </summary>
        SuggestionsRequestDeferral _Deferral = new SuggestionsRequestDeferral();

        /// <summary>
        /// Suggestion listeners run inside Task.Run, so an append may arrive off the UI thread; the
        /// Add is queued onto the control's dispatcher so the bound collection is changed there.
        /// The returned operation is not awaited, so appends land in the order the dispatcher runs
        /// them.
        /// </summary>
        private void OnAppendSuggestionRequest(SearchSuggestion suggestion)
        {
            this.Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal,
                () =>
                {
                    this.SearchSuggestions.Add(suggestion);
                });
        }

        /// <summary>
        /// Starts one asynchronous suggestion round for the current query, and does nothing when no
        /// listener is attached.
        /// </summary>
        private void RequestSuggestion()
        {
            // Read once here, so a listener leaving while the request is queued is still called.
            var handler = this.searchSuggestionsRequestedHandler;
            if (handler != null)
            {
                // QueryText is a dependency property and has to be read on the UI thread, so it is
                // captured here before the work moves to the thread pool.
                var queryText = QueryText;
                // The shared deferral is completed and the list cleared before the new round
                // starts, so the list begins empty for this query.
                _Deferral.Complete();
                this.SearchSuggestions.Clear();
                // The listener is invoked on a thread-pool thread with the captured text and a
                // request wrapping the shared deferral; the task is not awaited, so an exception
                // the listener throws stays inside the task.
                Task.Run(() =>
                {
                    var requestEventArgs = new SearchSuggestionRequestEventArgs() { QueryText = queryText, Request = new SearchSuggestionsRequest(_Deferral) };
                    handler(this, requestEventArgs);
                });
            }
        }
        #endregion

        /// <summary>
        /// Looks the flyout up by name on each call; before a template is applied, or when the
        /// template has no such flyout, this does nothing.
        /// </summary>
        private void CloseSearchFlyout()
        {
            (GetTemplateChild("SearchFlyout") as Flyout)?.Hide();
        }
        #endregion

        #region QueryText

        /// <summary>
        /// Defaults to the empty string, and the change callback fires only when the value actually
        /// changes, so an initial blank value raises nothing.
        /// </summary>
        public static readonly DependencyProperty QueryTextProperty =
            DependencyProperty.Register("QueryText", typeof(string), typeof(AppRibbon),
            new PropertyMetadata(string.Empty, OnQueryTextPropertyChanged));

        public string QueryText
        {
            get { return (string)GetValue(QueryTextProperty); }
            set { SetValue(QueryTextProperty, value); }
        }

        private static void OnQueryTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as AppRibbon).OnQueryChanged(e.NewValue.ToString());
        }

        /// <summary>
        /// SearchQueryChanged is raised for every change, blank included, before suggestions are
        /// touched. Example: typing "ab" requests suggestions for "ab"; erasing it to "  "
        /// completes the deferral and clears the list without calling suggestion listeners.
        /// </summary>
        private void OnQueryChanged(string newValue)
        {
            OnSearchQueryChanged(new SearchQueryEventArgs() { QueryText = newValue });
            if (string.IsNullOrWhiteSpace(newValue))
            {
                _Deferral.Complete();
                this.SearchSuggestions.Clear();
            }
            else
            {
                RequestSuggestion();
            }
        }
        #endregion

        #region SearchSuggestions
        public static readonly DependencyProperty SearchSuggestionsProperty =
            DependencyProperty.Register("SearchSuggestions", typeof(ObservableCollection<SearchSuggestion>), typeof(AppRibbon),
            new PropertyMetadata(null));


        /// <summary>
        /// Created in the constructor; BindQueryBox hooks the append path only if this is non-null
        /// when the template applies.
        /// </summary>
        public ObservableCollection<SearchSuggestion> SearchSuggestions
        {
            get { return (ObservableCollection<SearchSuggestion>)GetValue(SearchSuggestionsProperty); }
            set { SetValue(SearchSuggestionsProperty, value); }
        }
        #endregion

        #region template bits

        /// <summary>
        /// Named OverFlowPanel template part; null until OnApplyTemplate finds it, and every panel
        /// update checks it first.
        /// </summary>
        OverflowPanel primaryPanel;

        /// <summary>
        /// Ties the template's search box to this control; a template without one leaves search
        /// input unconnected.
        /// </summary>
        private void BindQueryBox(TextBox queryBox)
        {
            if (queryBox == null) { return; }

            // Two-way binding with the text box as source: typing updates QueryText and so
            // triggers OnQueryChanged, and assigning QueryText, as the flyout's Opening handler
            // does, writes back into the box.
            SetBinding(QueryTextProperty, new Binding()
            {
                Path = new PropertyPath("Text"),
                Source = queryBox,
                Mode = BindingMode.TwoWay
            });
            queryBox.KeyDown += OnQueryBoxKeyDown;

            // Appended suggestions are routed into the list only when the collection exists at
            // this point.
            if (SearchSuggestions != null)
            {
                _Deferral.AppendSuggestionRequest += OnAppendSuggestionRequest;
            }
        }
        /// <summary>
        /// Enter submits only a non-blank query; other keys and blank text are ignored here.
        /// </summary>
        private void OnQueryBoxKeyDown(object sender, Windows.UI.Xaml.Input.KeyRoutedEventArgs e)
        {
            if (e.Key == Windows.System.VirtualKey.Enter && !string.IsNullOrWhiteSpace(QueryText))
            {
                OnSearchQuerySubmitted(new SearchQueryEventArgs() { QueryText = QueryText });
            }
        }

        /// <summary>
        /// Opening the flyout resets the query, which through the binding empties the box and, if
        /// the text was non-empty, clears the suggestions; closing it completes the shared
        /// deferral.
        /// </summary>
        private void BindSearchFlyout(Flyout searchFlyout)
        {
            if (searchFlyout == null) { return; }
            searchFlyout.Opening += (s, e) => QueryText = string.Empty;
            searchFlyout.Closed += (s, e) => _Deferral.Complete();
        }

        /// <summary>
        /// Each template part is optional and looked up by name; a missing or differently typed
        /// part is skipped.
        /// </summary>
        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (GetTemplateChild("HomeButton") is Button homeButton)
            {
                homeButton.Click += (s, e) => OnHeaderClicked();
            }
            // The panel is assigned before syncing, so buttons added before the template existed
            // are placed now and later vector changes reach it through the VectorChanged handler.
            primaryPanel = GetTemplateChild("OverFlowPanel") as OverflowPanel;
            if (primaryPanel != null)
            {
                SyncPrimaryButtons();
            }
            BindQueryBox(GetTemplateChild("SearchTextBox") as TextBox);
            BindSearchFlyout(GetTemplateChild("SearchFlyout") as Flyout);
            if (GetTemplateChild("SuggestionListView") is ListView suggestionListView)
            {
                suggestionListView.ItemClick += OnSuggestionItemClicked;
            }
        }
        #endregion

    }
}
