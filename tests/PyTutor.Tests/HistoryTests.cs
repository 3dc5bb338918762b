/*
 * Exercises the static History store's three lists of examples, scripts and sessions. The tests
 * check how each add method handles a repeated key and what order it leaves, how the number for a
 * new session is guessed, and that Clear empties every list.
 */
using System.Linq;
using System.Threading.Tasks;
using PyTutor.Data;
using Xunit;

namespace PyTutor.Tests
{
    // History is static: these tests share it, so they stay in one class (run one at a time).
    // On Linux the history files cannot be opened, so LoadHistory gives empty lists.
    public class HistoryTests
    {
        /// <summary>
        /// LoadHistory runs first. Clear then removes anything an earlier test in this class added,
        /// so each test sees only its own entries.
        /// </summary>
        static async Task LoadEmpty()
        {
            await History.LoadHistory();
            History.Clear();
        }

        [Fact]
        public async Task AddExampleMovesKnownExampleToFrontOnceKeepingOldTitle()
        {
            await LoadEmpty();
            History.Add(new ExampleHistoryItem("a", "Old A"));
            History.Add(new ExampleHistoryItem("b", "B"));
            // A repeated example id is not added a second time. Re-adding "a" moves it ahead of
            // "b", but its title stays the one from the first add.
            History.Add(new ExampleHistoryItem("a", "New A"));

            Assert.Equal(new[] { "a", "b" }, History.Examples.Select(e => e.UniqueId));
            Assert.Equal("Old A", History.Examples[0].Title);
        }

        [Fact]
        public async Task AddScriptReplacesSameTitleAndAppendsLast()
        {
            await LoadEmpty();
            History.AddScript("one", "x = 1");
            History.AddScript("two", "y = 2");
            // Scripts are matched by title. Re-adding "one" replaces the old entry and puts it
            // last, so the order becomes two, one, and the newer text wins.
            History.AddScript("one", "x = 3");

            Assert.Equal(new[] { "two", "one" }, History.Scripts.Select(s => s.Title));
            Assert.Equal("x = 3", History.Scripts[1].Script);
        }

        [Fact]
        public async Task AddSessionReplacesByPath()
        {
            await LoadEmpty();
            History.AddSession("p1", new Session("S", 1, "{}"));
            History.AddSession("p2", new Session("S", 2, "{}"));
            // Sessions are matched by full path in the same way: "p1" moves behind "p2" and now
            // holds step 3.
            History.AddSession("p1", new Session("S", 3, "{}"));

            Assert.Equal(new[] { "p2", "p1" }, History.Session.Select(s => s.FullPath));
            Assert.Equal(3, History.Session[1].Session.CurrentStep);
        }

        [Fact]
        public async Task GuessNextSessionPostfixCountsNamesInOrder()
        {
            await LoadEmpty();
            // With postfixes 1, 2 and 4 present, the expected next postfix is 3, not 5, which
            // would be one past the highest.
            foreach (var name in new[] { "S 1", "S 2", "S 4" })
                History.AddSession(name, new Session(name, 0, "{}"));

            Assert.Equal(3, History.GuessNextSessionPostfix());
        }

        [Fact]
        public async Task ClearEmptiesAllThreeLists()
        {
            await LoadEmpty();
            History.Add(new ExampleHistoryItem("a", "A"));
            History.AddScript("one", "x = 1");
            History.AddSession("p", new Session("S", 0, "{}"));

            History.Clear();

            Assert.Empty(History.Examples);
            Assert.Empty(History.Scripts);
            Assert.Empty(History.Session);
        }
    }
}
