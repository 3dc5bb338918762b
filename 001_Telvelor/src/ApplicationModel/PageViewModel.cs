/*
 * Page view models that forward page navigation to a NavigationHelper and restore saved page state
 * in two phases: first when the helper raises LoadState, then again once the view has loaded. The
 * generic class wires SaveState and LoadState in its constructor, and the page must call
 * OnNavigatedTo and OnNavigatedFrom itself. OnNavigatedTo passes the navigation parameter to
 * OnParameterRecieved after the helper has handled the event. The non-generic class also acts as a
 * string-keyed observable map backed by a private Dictionary, raising MapChanged for each insert,
 * change or removal.
 */
using Telvelor.ApplicationModel.Navigation;
using Telvelor.UI.Commands;
using System.Linq;
using System.Windows.Input;
using Windows.Foundation.Collections;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace Telvelor.ApplicationModel
{
    public class PageViewModel<T> : ViewModel<T> where T : Page
    {
        public NavigationHelper NavigationHelper { get; private set; }
        /// <summary>
        /// Holds the state from the last LoadState until OnViewLoaded uses it, so
        /// OnDelayedLoadState runs at most once per pending state.
        /// </summary>
        PageState savedPageState;
        public PageViewModel(T view)
            : base(view)
        {
            NavigationHelper = new NavigationHelper(view);
            NavigationHelper.SaveState += new SaveStateEventHandler(OnSaveState);
            // OnLoadState runs only for non-null state, but savedPageState is assigned even when
            // it is null, which drops any earlier state that OnViewLoaded has not yet used.
            NavigationHelper.LoadState += s =>
            {
                if (s != null)
                {
                    OnLoadState(s);
                }
                savedPageState = s;
            };
        }
        public void OnNavigatedTo(NavigationEventArgs e)
        {
            NavigationHelper.OnNavigatedTo(e);
            // The helper runs first, so anything it raises during this call (such as LoadState) is
            // handled before the parameter arrives.
            OnParameterRecieved(e.Parameter);
        }
        public void OnNavigatedFrom(NavigationEventArgs e)
        {
            NavigationHelper.OnNavigatedFrom(e);
        }
        protected virtual void OnSaveState(PageState pageState)
        {
        }
        protected virtual void OnLoadState(PageState pageState)
        {
        }
        protected virtual void OnDelayedLoadState(PageState pageState)
        {
        }
        protected virtual void OnParameterRecieved(object parameter) 
        {
        }
        /// <summary>
        /// Clearing the pending state after use stops a later Loaded event, for example when the
        /// page is re-added to the tree, from replaying old state; the base call then resets
        /// IsWorking.
        /// </summary>
        protected override void OnViewLoaded()
        {
            if (savedPageState != null)
            {
                OnDelayedLoadState(savedPageState);
            }
            savedPageState = null;
            base.OnViewLoaded();
        }

        /// <summary>
        /// Created on first access and cached, so every binding shares one command instance.
        /// </summary>
        private ICommand _GoBackCommand;
        public ICommand GoBackCommand
        {
            get
            {
                if (_GoBackCommand == null)
                {
                    _GoBackCommand = new RelayCommand(ExecuteGoBackCommand, CanExecuteGoBackCommand);
                }
                return _GoBackCommand;
            }
        }
        private bool CanExecuteGoBackCommand()
        {
            // Reads the frame's back stack each time it is queried rather than caching the answer.
            return View.Frame.CanGoBack;
        }
        private void ExecuteGoBackCommand()
        {
            // Use the navigation frame to return to the previous page
            if (View.Frame.CanGoBack)
            {
                NavigationHelper.GoBack();
            }
        }
    }
    /// <summary>
    /// Page-typed view model that is also an IObservableMap, so XAML bindings can read and write
    /// arbitrary keys on it.
    /// </summary>
    public class PageViewModel : PageViewModel<Page>, IObservableMap<string, object>
    {

        public PageViewModel(Page currentPage)
            : base(currentPage)
        {
        }
        public event Windows.Foundation.Collections.MapChangedEventHandler<string, object> MapChanged;
        private void RaiseMapChanged(Windows.Foundation.Collections.CollectionChange change, string key)
        {
            if (MapChanged != null)
            {
                MapChanged(this, new Telvelor.Collections.ObservableDictionaryChangedEventArgs(change, key));
            }
        }
        private System.Collections.Generic.Dictionary<string, object> _dictionary = new System.Collections.Generic.Dictionary<string, object>();
        public void Add(string key, object value)
        {
            // Dictionary.Add throws on a duplicate key before the event is raised, so a failed add
            // produces no notification.
            _dictionary.Add(key, value);
            RaiseMapChanged(Windows.Foundation.Collections.CollectionChange.ItemInserted, key);
        }
        public void Add(System.Collections.Generic.KeyValuePair<string, object> item)
        {
            Add(item.Key, item.Value);
        }
        public bool Remove(string key)
        {
            if (_dictionary.Remove(key))
            {
                RaiseMapChanged(Windows.Foundation.Collections.CollectionChange.ItemRemoved, key);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Removes by key alone and ignores item.Value, so a pair whose value differs from the
        /// stored one still removes the entry.
        /// </summary>
        public bool Remove(System.Collections.Generic.KeyValuePair<string, object> item)
        {
            if (_dictionary.Remove(item.Key))
            {
                RaiseMapChanged(Windows.Foundation.Collections.CollectionChange.ItemRemoved, item.Key);
                return true;
            }
            return false;
        }
        public object this[string key]
        {
            get
            {
                return _dictionary[key];
            }
            set
            {
                // Raises ItemChanged even when the key did not exist before, so an insert through
                // the indexer is reported as a change, not as ItemInserted.
                _dictionary[key] = value;
                RaiseMapChanged(Windows.Foundation.Collections.CollectionChange.ItemChanged, key);
            }
        }
        public void Clear()
        {
            // Keys are copied before clearing so that one ItemRemoved is raised per former key;
            // clearing an empty map raises nothing.
            var priorKeys = _dictionary.Keys.ToArray();
            _dictionary.Clear();
            foreach (var key in priorKeys)
            {
                RaiseMapChanged(Windows.Foundation.Collections.CollectionChange.ItemRemoved, key);
            }
        }
        public System.Collections.Generic.ICollection<string> Keys
        {
            get { return _dictionary.Keys; }
        }
        public bool ContainsKey(string key)
        {
            return _dictionary.ContainsKey(key);
        }
        public bool TryGetValue(string key, out object value)
        {
            return _dictionary.TryGetValue(key, out value);
        }
        public System.Collections.Generic.ICollection<object> Values
        {
            get { return _dictionary.Values; }
        }
        public bool Contains(System.Collections.Generic.KeyValuePair<string, object> item)
        {
            // Matches key and value together, unlike Remove(KeyValuePair), which matches on the
            // key alone.
            return _dictionary.Contains(item);
        }
        public int Count
        {
            get { return _dictionary.Count; }
        }
        bool System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<string, object>>.IsReadOnly
        {
            get { return false; }
        }
        public System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<string, object>> GetEnumerator()
        {
            return _dictionary.GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _dictionary.GetEnumerator();
        }
        public void CopyTo(System.Collections.Generic.KeyValuePair<string, object>[] array, int arrayIndex)
        {
            // Copying stops when the array is full instead of throwing: with a 3-element array,
            // arrayIndex 2 and five entries, only the first entry is written, at index 2.
            var arraySize = array.Length;
            foreach (var pair in _dictionary)
            {
                if (arrayIndex >= arraySize) break;
                array[arrayIndex++] = pair;
            }
        }
    }
}
