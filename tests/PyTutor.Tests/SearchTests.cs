/*
 * Tests the search suggestion request and its deferral, and the per-view search history.
 * Suggestions reach the deferral's listener only until the deferral is completed. History keeps
 * the newest term first and is capped in size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Telvelor.ApplicationModel.Search;
using Xunit;

namespace PyTutor.Tests
{
    public class SearchTests
    {
        [Fact]
        public void SuggestionsRequestForwardsUntilDeferralCompletes()
        {
            // AppRibbon joins them through internal members: one deferral, a request per query.
            const BindingFlags Internal = BindingFlags.Instance | BindingFlags.NonPublic;
            // Neither type has a public constructor, so both are created by reflection, with the
            // request wrapping the deferral.
            var deferral = (SuggestionsRequestDeferral)Activator.CreateInstance(typeof(SuggestionsRequestDeferral), true);
            var request = (SearchSuggestionsRequest)Activator.CreateInstance(typeof(SearchSuggestionsRequest), Internal, null, new object[] { deferral }, null);
            var received = new List<string>();
            // Subscribes to the deferral's internal event through its add accessor. Each
            // suggestion appended to the request should reach this handler.
            typeof(SuggestionsRequestDeferral).GetEvent("AppendSuggestionRequest", Internal).GetAddMethod(true)
                .Invoke(deferral, new object[] { new Action<SearchSuggestion>(s => received.Add(s.Text)) });

            request.AppendSuggestion("first");
            request.GetDeferral().Complete();
            // Once Complete has been called, appended text is dropped: it is not forwarded and not
            // counted in Size.
            request.AppendSuggestion("late");

            Assert.Equal(new[] { "first" }, received);
            Assert.Equal(1, request.Size);
        }

        [Fact]
        public void SearchHistoryMovesRepeatedTermToFront()
        {
            // Cleared first, because the history returned for the view may already hold terms.
            var history = SearchHistory.GetForCurrentView();
            history.Clear();
            history.Add("a");
            history.Add("b");
            history.Add("a");

            Assert.Equal(new[] { "a", "b" }, history);
        }

        [Fact]
        public void SearchHistoryKeepsAtMostCapacityTerms()
        {
            var history = SearchHistory.GetForCurrentView();
            history.Clear();
            // Adds Capacity + 1 terms. The newest, "t" + Capacity, ends up first and the oldest,
            // t0, is dropped, leaving exactly Capacity terms.
            for (var i = 0; i <= SearchHistory.Capacity; i++)
                history.Add("t" + i);

            Assert.Equal(SearchHistory.Capacity, history.Count);
            Assert.Equal("t" + SearchHistory.Capacity, history.First());
            Assert.DoesNotContain("t0", history);
        }
    }
}
