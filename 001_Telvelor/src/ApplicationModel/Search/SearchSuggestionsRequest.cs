/*
 * Passes suggestions from a search provider to whoever holds the deferral: each AppendSuggestion
 * overload wraps its input in a SearchSuggestion and sends it through AppendInternal to the
 * deferral's internal AppendSuggestionRequest event. The constructor subscribes the request to the
 * deferral's CompleteRequest, so calling Complete on the deferral marks the request cancelled and
 * drops any later appends. Size counts the suggestions accepted before that point.
 */
using System;
using System.Collections.Generic;

namespace Telvelor.ApplicationModel.Search
{
    public class SearchSuggestion
    {
        public string Text { get; set; }
        public string Glyph { get; set; }
        public string Description { get; set; }
        public object UniqueId { get; set; }
    }

    /// <summary>
    /// The request and its consumer share this object. Both events are internal, so only this
    /// assembly can subscribe to them, and raising either one with no subscriber does nothing.
    /// </summary>
    public class SuggestionsRequestDeferral
    {
        internal SuggestionsRequestDeferral() { }

        internal event Action CompleteRequest;
        public void Complete()
        {
            if (CompleteRequest != null)
                CompleteRequest();
        }

        internal event Action<SearchSuggestion> AppendSuggestionRequest;
        internal void AppendSuggestion(SearchSuggestion suggestion)
        {
            if (AppendSuggestionRequest != null)
                AppendSuggestionRequest(suggestion);
        }
    }

    public class SearchSuggestionsRequest
    {
        internal SearchSuggestionsRequest(SuggestionsRequestDeferral deferral)
        {
            _Deferral = deferral;
            _Deferral.CompleteRequest += OnCompleted;
            Size = 0;
        }
        SuggestionsRequestDeferral _Deferral;

        /// <summary>
        /// Runs on the first Complete call. Unsubscribing here means a second Complete call no
        /// longer reaches this request.
        /// </summary>
        void OnCompleted()
        {
            IsCancelled = true;
            _Deferral.CompleteRequest -= OnCompleted;
        }

        public int Size { get; private set; }

        public bool IsCancelled { get; internal set; }

        public void AppendSuggestion(string text)
        {
            AppendInternal(new SearchSuggestion { Text = text });
        }

        public void AppendSuggestion(string uid, string text, string glyph, string description)
        {
            AppendInternal(new SearchSuggestion { Text = text, UniqueId = uid, Glyph = glyph, Description = description });
        }

        public void AppendSuggestion(SearchSuggestion suggestion)
        {
            AppendInternal(suggestion);
        }

        public void AppendSuggestions(IEnumerable<SearchSuggestion> suggestions)
        {
            foreach (var suggestion in suggestions)
                AppendInternal(suggestion);
        }

        public void AppendSuggestions(IEnumerable<string> suggestions)
        {
            foreach (var text in suggestions)
                AppendInternal(new SearchSuggestion { Text = text });
        }

        void AppendInternal(SearchSuggestion suggestion)
        {
            if (!IsCancelled)
            {
                // Size goes up even when the deferral has no AppendSuggestionRequest subscriber,
                // so it counts suggestions accepted, not suggestions delivered.
                Size++;
                _Deferral.AppendSuggestion(suggestion);
            }
        }

        public SuggestionsRequestDeferral GetDeferral()
        {
            return _Deferral;
        }
    }
}
