/*
 * Keeps a collection of TabView pages, a TabHeader strip and a selected tab in step with each
 * other. Changes to Tabs are copied into the header as TabHeaderItem elements bound to each tab's
 * Header and CanClose, and header clicks and close buttons come back as SelectTab and CloseTab
 * calls. SelectedIndex and SelectedTab set each other through their change callbacks; the index is
 * clamped to the tab range, -1 means nothing is selected, and the selected tab's AppBar is shown
 * in the bottom host. A top app bar holds an add button whose command can run while the tab count
 * is below MaxTabs and raises AddCommandExecuted. Template parts are looked up in OnApplyTemplate,
 * and until then the header and app bar work is skipped.
 */
using System;
using System.Threading.Tasks;
using Telvelor.Collections;
using Telvelor.UI.Commands;
using Telvelor.Utils;
using Windows.ApplicationModel;
using Windows.System.Profile;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Markup;
using Windows.UI.Xaml.Media;

namespace Telvelor.UI.Xaml.Controls
{
    [ContentProperty(Name="Tabs")]
    [TemplateVisualState(Name="Opened", GroupName = "AppBarStates")]
    [TemplateVisualState(Name="Closed", GroupName = "AppBarStates")]
    public class TabControl : Control
    {
        public TabControl()
        {
            DefaultStyleKey = typeof(TabControl);
            // Created before the template exists, since applying it asks the add command whether
            // it can run, and XAML content is added to it.
            Tabs = new CollectionVector<TabView>();
            Loaded += OnLoaded;
        }

        #region PROPERTIES

        /// <summary>
        /// Each time the control is loaded the first tab is selected again.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.SelectedIndex = 0;
        }

        /// <summary>
        /// A change re-evaluates the add command, so the add button is enabled or disabled at once;
        /// with the default of 10, the button turns off when the tenth tab is added.
        /// </summary>
        public static readonly DependencyProperty MaxTabsProperty = DependencyProperty.Register("MaxTabs", typeof(int), typeof(TabControl), new PropertyMetadata(10, OnMaxTabsPropertyChanged));

        /// <summary>
        /// Gets or sets the max tabs allowed
        /// </summary>
        /// <remarks>
        /// Default value is 10;
        /// </remarks>
        public int MaxTabs
        {
            get { return (int)GetValue(MaxTabsProperty); }
            set { SetValue(MaxTabsProperty, value); }
        }

        private static void OnMaxTabsPropertyChanged(global::Windows.UI.Xaml.DependencyObject d, global::Windows.UI.Xaml.DependencyPropertyChangedEventArgs e)
        {
            ((TabControl)d).OnMaxTabsChanged((int)e.NewValue);
        }

        private void OnMaxTabsChanged(int newValue)
        {
            AddCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Default is null, but the constructor sets an empty collection; OnSelectedIndexChanged and
        /// CanAddCommandExecuted assume it is non-null.
        /// </summary>
        public static readonly DependencyProperty TabsProperty = DependencyProperty.Register("Tabs", typeof(CollectionVector<TabView>), typeof(TabControl), new PropertyMetadata(null, OnTabsPropertyChanged));

        /// <summary>
        /// Gets or sets the pages to be created as tabs
        /// </summary>
        public CollectionVector<TabView> Tabs
        {
            get { return (CollectionVector<TabView>)GetValue(TabsProperty); }
            set { SetValue(TabsProperty, value); }
        }

        private static void OnTabsPropertyChanged(global::Windows.UI.Xaml.DependencyObject d, global::Windows.UI.Xaml.DependencyPropertyChangedEventArgs e)
        {
            ((TabControl)d).OnTabsChanged((CollectionVector<TabView>)e.OldValue, (CollectionVector<TabView>)e.NewValue);
        }

        /// <summary>
        /// The handler moves from the old collection to the new one, so only the current Tabs
        /// instance drives the header.
        /// </summary>
        private void OnTabsChanged(CollectionVector<TabView> oldValue, CollectionVector<TabView> newValue)
        {
            if(oldValue != null)
            {
                oldValue.CollectionChanged -= OnPageCollectionChanged;
            }

            if(newValue != null)
            {
                newValue.CollectionChanged += OnPageCollectionChanged;
            }

            // Rebuilds every header item for the new collection, or clears the header when it is
            // null.
            UpdateTabHeader(newValue);
        }

        /// <summary>
        /// Copies one collection change onto the header items at the same index and then
        /// re-evaluates the add command. Before the template is applied there is no header, and
        /// OnApplyTemplate builds the header from the whole collection instead.
        /// </summary>
        private void OnPageCollectionChanged(CollectionVector<TabView> sender, CollectionChangedEventArgs e)
        {
            if (_TabHeader == null)
                return;

            switch (e.Action)
            {
                // The replaced tab gets a new header item bound to it, in place of the old one.
                case CollectionChangeAction.ItemChanged:
                    _TabHeader.Items[e.Index] = CreateHeaderItemFor(sender[e.Index]);
                    break;
                case CollectionChangeAction.ItemInserted:
                    // The new header item is appended to the end of the header's items.
                    _TabHeader.Items.Add(CreateHeaderItemFor(sender[e.Index]));
                    break;
                case CollectionChangeAction.ItemRemoved:
                    _TabHeader.Items.RemoveAt(e.Index);
                    break;
                // Reset only empties the header; it does not rebuild items from the collection.
                case CollectionChangeAction.Reset:
                    _TabHeader.Items.Clear();
                    break;
            }

            // Any change in count can move the tab count across MaxTabs, so the add button's state
            // is refreshed here.
            AddCommand.RaiseCanExecuteChanged();
            Helper.ForceGarbageCollection();
        }

        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register("SelectedIndex", typeof(int), typeof(TabControl), new PropertyMetadata(-1, OnSelectedIndexPropertyChanged));

        /// <summary>
        /// Gets or sets the index of the selected tab
        /// </summary>
        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        private static void OnSelectedIndexPropertyChanged(global::Windows.UI.Xaml.DependencyObject d, global::Windows.UI.Xaml.DependencyPropertyChangedEventArgs e)
        {
            ((TabControl)d).OnSelectedIndexChanged((int)e.NewValue);
        }

        /// <summary>
        /// Setting SelectedIndex inside this callback runs the callback again with the clamped
        /// value. For example, with 3 tabs, asking for 5 sets 2, and the nested call selects
        /// Tabs[2]. An index of -4 becomes 0, and any index with no tabs becomes -1.
        /// </summary>
        private void OnSelectedIndexChanged(int newIndex)
        {
            // -1 clears the selected tab and leaves the header selection as it is.
            if(newIndex == -1)
            {
                SelectedTab = null;
            }
            else
            {
                if (Tabs.Count == 0)
                {
                    SelectedIndex = -1;
                    return;
                }

                if (newIndex < 0)
                {
                    SelectedIndex = 0;
                }
                else if (newIndex >= Tabs.Count)
                {
                    SelectedIndex = Tabs.Count - 1;
                }
                else
                {
                    SelectedTab = Tabs[newIndex];
                }
                // This runs after the nested set, so SelectedIndex already holds the clamped
                // value. _TabHeader is null before the template is applied or if it has no
                // "Header" part.
                if (_TabHeader != null)
                    _TabHeader.Select(SelectedIndex);
            }
        }

        public static readonly DependencyProperty SelectedTabProperty = DependencyProperty.Register("SelectedTab", typeof(TabView), typeof(TabControl), new PropertyMetadata(null, OnSelectedTabPropertyChanged));

        /// <summary>
        /// Gets or sets the selected tab
        /// </summary>
        public TabView SelectedTab
        {
            get { return (TabView)GetValue(SelectedTabProperty); }
            set { SetValue(SelectedTabProperty, value); }
        }

        

        private static void OnSelectedTabPropertyChanged(global::Windows.UI.Xaml.DependencyObject d, global::Windows.UI.Xaml.DependencyPropertyChangedEventArgs e)
        {
            ((TabControl)d).OnSelectedTabChanged((TabView)e.NewValue);
        }

        /// <summary>
        /// Keeps SelectedIndex consistent with the tab. A tab that is null or not in Tabs gives -1,
        /// which clears the selection. When the call comes from OnSelectedIndexChanged, the index
        /// already matches, so the two callbacks do not loop.
        /// </summary>
        private void OnSelectedTabChanged(TabView newValue)
        {
            int index = Tabs.IndexOf(newValue);
            if(SelectedIndex != index)
            {
                SelectedIndex = index;
                
            }

            // The bottom host shows the selected tab's own AppBar, or nothing when no tab is
            // selected.
            if (_BottomAppBarHost != null)
            {
                if (newValue != null)
                {
                    _BottomAppBarHost.Content = newValue.AppBar;
                }
                else
                {
                    _BottomAppBarHost.Content = null;
                }
            }
        }

        public static readonly DependencyProperty ActionsFlyoutProperty = DependencyProperty.Register("ActionsFlyout", typeof(FlyoutBase), typeof(TabControl), new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the actions flyout!
        /// </summary>
        public FlyoutBase ActionsFlyout
        {
            get { return (FlyoutBase)GetValue(ActionsFlyoutProperty); }
            set { SetValue(ActionsFlyoutProperty, value); }
        }

        private RelayCommand _AddCommand;
        /// <summary>
        /// Created on first use, so OnMaxTabsChanged and OnPageCollectionChanged can call
        /// RaiseCanExecuteChanged even before the template has bound the add button.
        /// </summary>
        private RelayCommand AddCommand
        {
            get
            {
                if(_AddCommand == null)
                {
                    _AddCommand = new RelayCommand(OnAddCommandExecuted, CanAddCommandExecuted);
                }
                return _AddCommand;
            }
        }
        private EventHandler _AddCommandExecuted;
        /// <summary>
        /// Occurs when the AddTab command is executed
        /// </summary>
        public event EventHandler AddCommandExecuted
        {
            add
            {
                _AddCommandExecuted += value;
            }
            remove
            {
                _AddCommandExecuted -= value;
            }
        }
        /// <summary>
        /// Subscribers are notified first, then the top app bar is closed.
        /// </summary>
        private void OnAddCommandExecuted()
        {
            if (_AddCommandExecuted != null)
                _AddCommandExecuted(this, EventArgs.Empty);
            _TopAppBar.IsOpen = false;
        }

        /// <summary>
        /// Needs a non-null Tabs. For example, with MaxTabs 10, nine tabs allow adding and ten do
        /// not.
        /// </summary>
        private bool CanAddCommandExecuted()
        {
            return Tabs.Count < MaxTabs;
        }

        private TabHeader _TabHeader;
        private AppBar _TopAppBar;
        private ContentPresenter _BottomAppBarHost;


        /// <summary>
        /// Rebuilds the header from scratch: every existing header item is dropped and a new bound
        /// item is created for each tab, in the collection's order.
        /// </summary>
        private void UpdateTabHeader(System.Collections.Generic.ICollection<TabView> tabs)
        {
            if (_TabHeader == null)
                return;

            _TabHeader.Items.Clear();

            // An empty collection still refreshes the add button below.
            if (tabs == null)
                return;

            foreach (var tab in tabs)
            {
                _TabHeader.Items.Add(CreateHeaderItemFor(tab));
            }
            AddCommand.RaiseCanExecuteChanged();
        }
        /// <summary>
        /// Each header item follows its tab through bindings and keeps the tab in Tag, which
        /// CloseTab uses to find the tab.
        /// </summary>
        private TabHeaderItem CreateHeaderItemFor(TabView tab)
        {
            var headerItem = new TabHeaderItem();
            BindProperties(tab, headerItem);
            return headerItem;
        }

        private void BindProperties(TabView tab, TabHeaderItem header)
        {
            header.SetBinding(TabHeaderItem.HeaderProperty, new Windows.UI.Xaml.Data.Binding { Source = tab, Path = new PropertyPath("Header") });
            header.SetBinding(TabHeaderItem.CanCloseProperty, new Windows.UI.Xaml.Data.Binding { Source = tab, Path = new PropertyPath("CanClose") });
            header.Tag = tab;
        }


        /// <summary>
        /// Binding both properties to an empty Binding replaces the bindings to the tab. Clearing
        /// Tag drops the header's reference to the tab.
        /// </summary>
        private void UnbindProperties(TabHeaderItem header)
        {
            var binding = new Windows.UI.Xaml.Data.Binding();
            header.SetBinding(TabHeaderItem.HeaderProperty, binding);
            header.SetBinding(TabHeaderItem.CanCloseProperty, binding);
            header.Tag = null;
        }

        /// <summary>
        /// Called after the <see cref="M:System.Windows.FrameworkElement.ApplyTemplate" /> method has been called on the native code side.
        /// </summary>
        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // In design mode no template parts are looked up, so the header, app bars and add
            // button stay unwired.
            if (DesignMode.DesignModeEnabled)
                return;

            _TabHeader = GetTemplateChild("Header") as TabHeader;
            if (_TabHeader != null)
            {
                _TabHeader.TabCloseRequest += CloseTab;
                _TabHeader.TabSelected += SelectTab;
            }

            _TopAppBar = GetTemplateChild("TopAppBar") as AppBar;
            if(_TopAppBar != null)
            {
                _TopAppBar.Opened += OnTopAppBarOpened;
                _TopAppBar.Closed += OnTopAppBarClosed;
                // Marking the press handled stops it from bubbling up from the top app bar to the
                // control's ancestors.
                _TopAppBar.PointerPressed += (s, e) =>
                    {
                        e.Handled = true;
                    };
            }

            var addButton = GetTemplateChild("AddButton") as AppBarButton;
            if(addButton != null)
            {
                addButton.Command = AddCommand;
            }
            // The host is optional; OnSelectedTabChanged skips it when it is null.
            _BottomAppBarHost = GetTemplateChild("BottomAppbar") as ContentPresenter;

            var focusBorder = GetTemplateChild("FocusBorder") as Border;
            if(focusBorder != null)
            {
                // A press on the focus border closes the top app bar.
                focusBorder.PointerPressed += (s, e) =>
                    {
                        _TopAppBar.IsOpen = false;
                    };
            }

            // Fills the header with tabs that were added before the template existed, for example
            // tabs declared as XAML content.
            UpdateTabHeader(Tabs);
        }

        /// <summary>
        /// Moves the control to the Opened visual state and opens the selected tab's AppBar along
        /// with the top one. OnTopAppBarClosed mirrors this with Closed.
        /// </summary>
        private void OnTopAppBarOpened(object sender, object e)
        {
            VisualStateManager.GoToState(this, "Opened", true);
            if(SelectedTab != null && SelectedTab.AppBar != null)
            {
                SelectedTab.AppBar.IsOpen = true;
            }
        }

        private void OnTopAppBarClosed(object sender, object e)
        {
            VisualStateManager.GoToState(this, "Closed", true);
            if (SelectedTab != null && SelectedTab.AppBar != null)
            {
                SelectedTab.AppBar.IsOpen = false;
            }
        }
        /// <summary>
        /// The header item's position in the header is used as the tab index; the top app bar is
        /// closed first.
        /// </summary>
        private void SelectTab(TabHeaderItem e)
        {
            _TopAppBar.IsOpen = false;
            SelectedIndex = _TabHeader.Items.IndexOf(e);
        }

        /// <summary>
        /// Clearing Tag before the tab is closed means a second close request from the same header
        /// item finds no tab and returns.
        /// </summary>
        private void CloseTab(TabHeaderItem e)
        {
            var tab = e.Tag as TabView;
            e.Tag = null;

            if (tab == null)
                return;

            // The header item is unbound before the tab is removed. The removal then takes the
            // item out of the header through OnPageCollectionChanged.
            UnbindProperties(e);
            CloseTab(tab);
            _TopAppBar.IsOpen = false;
        }
        #endregion

        #region Add, Remove, Close Methods

        /// <summary>
        /// Adds a new tab
        /// </summary>
        /// <param name="tab">Tab to add</param>

        protected void Add(TabView tab)
        {
            // Assigning a new collection here goes through OnTabsChanged, which subscribes to it
            // before the tab is added.
            if (Tabs == null)
                Tabs = new CollectionVector<TabView>();
            Tabs.Add(tab);

            // The selection of the new last tab is queued on the dispatcher at low priority after
            // a 100 ms delay, so Add returns before it happens. For example, after adding a third
            // tab, SelectedIndex becomes 2 later.
            this.Dispatcher.RunAsync(CoreDispatcherPriority.Low, async () =>
                {
                    await Task.Delay(100);
                    SelectedIndex = Tabs.Count - 1;
                });
        }

        /// <summary>
        /// Closes a given tab
        /// </summary>
        /// <param name="tab">Tab to close</param>
        protected void CloseTab(TabView tab)
        {
            // Removes the tab and then moves the selection so that the same tab stays selected, or
            // a neighbour takes its place.
            int index = Tabs.IndexOf(tab);
            // A tab that is not in the collection still has its header rebuilt, so the header
            // strip matches Tabs again.
            if (index == -1)
            {
                UpdateTabHeader(Tabs);
                return;
            }

            Tabs.RemoveAt(index);

            // A tab closed left of the selected one moves the selected tab one place left.
            if (index < SelectedIndex)
            {
                // For example, with tabs A, B, C and C selected at 2, closing A leaves C at 1, and
                // SelectedIndex becomes 1.
                SelectedIndex--;
            }
            //Verify the need to change the index
            else if(index == SelectedIndex)
            {
                // Closing the selected tab selects the one to its left. If the first tab is
                // closed, the new first tab is selected, or -1 when none are left. For example,
                // closing C at 2 selects 1.
                int newIndex = SelectedIndex;
                if(SelectedIndex > 0)
                {
                    newIndex = SelectedIndex - 1;
                }
                else if(Tabs.Count == 0)
                {
                    newIndex = -1;
                }
                else
                {
                    newIndex = 0;
                }
                // Cleared first: closing the first tab keeps index 0, and setting the same value
                // again would leave the closed tab shown.
                SelectedIndex = -1;
                SelectedIndex = newIndex;
            }
        }
        #endregion
    }
}
