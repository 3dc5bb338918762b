/*
 * Keeps three history lists (viewed examples, saved scripts and sessions) as static observable
 * collections and saves each to its own JSON file in the app's local folder. LoadHistory must
 * finish before any other member is used, because it creates the collections that every add, clear
 * and lookup dereferences. Each add or clear changes one list and then starts an unawaited save of
 * that whole list. Examples are kept most recent first, while scripts and sessions drop any
 * earlier entry with the same key and append the new one at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Threading;
using System.Threading.Tasks;
using Windows.Data.Json;
using Windows.Storage;
using Telvelor.Collections;
using PyTutor.UI.Controls;

namespace PyTutor.Data
{
    public class History
    {
        public static ObservableCollectionEx<ExampleHistoryItem> Examples
        {
            get;
            private set;
        }

        public static ObservableCollectionEx<ScriptHistoryItem> Scripts
        {
            get;
            private set;
        }

        public static ObservableCollectionEx<SessionHistoryItem> Session
        {
            get;
            private set;
        }

        /// <summary>
        /// Counts up from 1 in one pass over Session, stepping only when a name is two
        /// space-separated words whose second equals the current count, so order matters: "Session
        /// 1", "Session 2" gives 3, but "Session 2", "Session 1" gives 2.
        /// </summary>
        public static int GuessNextSessionPostfix()
        {
            var next = 1;
            int nx;
            foreach (var s in History.Session)
            {
                var arr = s.Session.SessionName.Split(' ');
                if (arr.Length == 2 && int.TryParse(arr[1], out nx) && next == nx)
                {
                    next++;
                }
            }

            return next;
        }

        #region Examples

        /// <summary>
        /// One file per list; Serialize and LoadHistory must use the same name for a given list.
        /// </summary>
        private const string ExampleFile = "example.dat";
        private const string SessionFile = "session.dat";
        private const string ScriptFile = "script.dat";

        public static void Clear()
        {
            ClearExamples();
            ClearScripts();
            ClearSessions();
        }
        public static void ClearExamples()
        {
            Examples.Clear();
            Serialize(ExampleFile, Examples);
        }
        public static void ClearSessions()
        {
            Session.Clear();
            Serialize(SessionFile, Session);
        }
        public static void ClearScripts()
        {
            Scripts.Clear();
            Serialize(ScriptFile, Scripts);
        }

        public static void Add(Data.Example example)
        {
            AddExample(example.UniqueId, example.Title);
        }

        public static void Add(ExampleHistoryItem exampleHistory)
        {
            AddExample(exampleHistory.UniqueId, exampleHistory.Title);
        }

        /// <summary>
        /// A match is moved to the front and keeps its stored title even if title differs;
        /// otherwise a new item is inserted first. For [A, B, C], adding C gives [C, A, B].
        /// </summary>
        private static void AddExample(string uid, string title)
        {
            var found = false;
            for (var c = Examples.Count - 1; c >= 0; c--)
            {
                if (Examples[c].UniqueId == uid)
                {
                    Examples.Move(c, 0);
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                Examples.Insert(0, new ExampleHistoryItem(uid, title));
            }

            Serialize(ExampleFile, Examples);
        }
        #endregion

        #region Scripts
        /// <summary>
        /// Title is the key: the first match found from the end is removed and the new item
        /// appended, so saving an existing title moves it last with the new script.
        /// </summary>
        public static void AddScript(string title, string script)
        {
            for (var c = Scripts.Count - 1; c >= 0; c--)
            {
                if (Scripts[c].Title == title)
                {
                    Scripts.RemoveAt(c);
                    break;
                }
            }
            Scripts.Add(new ScriptHistoryItem(title, script));
            Serialize(ScriptFile, Scripts);
        }
        #endregion

        #region Session
        /// <summary>
        /// FullPath is the key, handled like AddScript: an earlier entry for the path is removed
        /// and the new one appended.
        /// </summary>
        public static void AddSession(string path, Session session)
        {
            for (var c = Session.Count - 1; c >= 0; c--)
            {
                if (Session[c].FullPath == path)
                {
                    Session.RemoveAt(c);
                    break;
                }
            }

            Session.Add(new SessionHistoryItem(path, session));
            Serialize(SessionFile, Session);
        }
        #endregion

        #region Serialization
        // Held by each write, so two changes in quick succession write one after the other.
        static readonly SemaphoreSlim _Writing = new SemaphoreSlim(1);

        /// <summary>
        /// Async void: callers cannot await the write, and any failure is swallowed, so a save can
        /// be lost without notice. Each write takes the items as they are when its turn comes.
        /// </summary>
        private async static void Serialize<T>(string fileName, IEnumerable<T> items)
        {
            await _Writing.WaitAsync();
            try
            {
                // Typed as IEnumerable<T> to match Deserialize, which reads with the same contract
                // type.
                var serializer = new DataContractJsonSerializer(typeof(IEnumerable<T>));
                // ReplaceExisting truncates the file, so each save rewrites the full list.
                using (var stream = await ApplicationData.Current.LocalFolder.OpenStreamForWriteAsync(fileName, CreationCollisionOption.ReplaceExisting))
                {
                    serializer.WriteObject(stream, items);
                }
            }
            catch
            {
            }
            finally
            {
                _Writing.Release();
            }
        }

        /// <summary>
        /// Any failure, such as a missing file on first run or unreadable content, yields an empty
        /// array, so that list starts empty.
        /// </summary>
        async static Task<IEnumerable<T>> Deserialize<T>(string fileName)
        {
            var serializer = new DataContractJsonSerializer(typeof(IEnumerable<T>));
            try
            {
                using (var stream = await ApplicationData.Current.LocalFolder.OpenStreamForReadAsync(fileName))
                {
                    return (IEnumerable<T>)serializer.ReadObject(stream);
                }
            }
            catch (Exception)
            {
                return new T[0];
            }
        }

        public async static Task LoadHistory()
        {
            Examples = new ObservableCollectionEx<ExampleHistoryItem>(await History.Deserialize<ExampleHistoryItem>(ExampleFile));
            Session = new ObservableCollectionEx<SessionHistoryItem>(await History.Deserialize<SessionHistoryItem>(SessionFile));
            Scripts = new ObservableCollectionEx<ScriptHistoryItem>(await History.Deserialize<ScriptHistoryItem>(ScriptFile));
        }
        #endregion
    }
}
