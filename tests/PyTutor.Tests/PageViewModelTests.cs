/*
 * Checks InvokeTypeHandlerAsync, which chooses a handler from a dictionary keyed by Type, using
 * the argument's runtime type.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PyTutor.Data;
using Telvelor.Extensions;
using Xunit;

namespace PyTutor.Tests
{
    // View models pick what to do with a navigation parameter through InvokeTypeHandlerAsync.
    public class PageViewModelTests
    {
        /// <summary>
        /// Records which handlers ran. xUnit creates a new instance for each test, so this list
        /// starts empty every time.
        /// </summary>
        readonly List<string> _Called = new List<string>();

        Dictionary<Type, Func<object, Task>> Handlers()
        {
            return new Dictionary<Type, Func<object, Task>>
            {
                { typeof(object), async e => _Called.Add("object") },
                { typeof(ScriptHistoryItem), async e => _Called.Add(((ScriptHistoryItem)e).Title) },
                { typeof(ExampleHistoryItem), async e => _Called.Add("example") },
            };
        }

        [Fact]
        public async Task PicksTheHandlerOfTheExactRuntimeType()
        {
            // A ScriptHistoryItem matches its own entry, and the object entry is not called as
            // well. Lookup is by exact type, not by the nearest base type.
            await new ScriptHistoryItem("script", "x = 1").InvokeTypeHandlerAsync(Handlers());

            Assert.Equal(new[] { "script" }, _Called);
        }

        [Fact]
        public async Task DoesNothingForAnUnknownType()
        {
            // SessionHistoryItem has no entry, and the object entry is not used as a fallback. No
            // handler runs and no exception is expected.
            await new SessionHistoryItem("p", null).InvokeTypeHandlerAsync(Handlers());

            Assert.Empty(_Called);
        }
    }
}
