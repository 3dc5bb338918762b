/*
 * Event argument types carrying the query text, the suggestion request with its deferral, or the
 * chosen suggestion; internal setters mean only this assembly fills them.
 */
using Telvelor.ApplicationModel.Search;

namespace Telvelor.UI.Xaml.Controls
{
    public class SearchQueryEventArgs
    {
        public string QueryText { get; internal set; }

    }

    public class SearchSuggestionRequestEventArgs
    {
        public string QueryText { get; internal set; }
        public SearchSuggestionsRequest Request { get; internal set; }

    }

    public class SearchSuggestionChosenEventArgs
    {
        public SearchSuggestion Suggestion { get; internal set; }

    }
}
