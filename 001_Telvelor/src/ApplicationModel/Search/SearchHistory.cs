using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using Windows.Storage;

namespace Telvelor.ApplicationModel.Search
{
    /// <summary>
    /// Most-recent-first list of search strings, at most Capacity entries, written to the app's
    /// local folder after every Add or Clear.
    /// </summary>
    public class SearchHistory : ObservableCollection<string>
    {
        public const int Capacity = 30;
        const string FileName = "search-history.dat";
        static SearchHistory _Instance;
        // Held by Restore and by each Save, so the file is read before it is first replaced and
        // two saves never write it at once.
        readonly SemaphoreSlim _FileLock = new SemaphoreSlim(1);

        SearchHistory() : base()
        {
            Restore();
        }

        public static SearchHistory GetForCurrentView()
        {
            if (_Instance == null)
                _Instance = new SearchHistory();
            return _Instance;
        }

        /// <summary>
        /// Replaces the whole file with each entry written as a length-prefixed string, in list
        /// order.
        /// </summary>
        async void Save()
        {
            await _FileLock.WaitAsync();
            try
            {
                var file = await ApplicationData.Current.LocalFolder.CreateFileAsync(FileName, CreationCollisionOption.ReplaceExisting);
                using (var stream = await file.OpenStreamForWriteAsync())
                using (var writer = new BinaryWriter(stream))
                    foreach (var item in this)
                        writer.Write(item);
            }
            catch { }
            finally { _FileLock.Release(); }
        }

        /// <summary>
        /// Called from the constructor, so stored entries arrive only after the file is opened, not
        /// before GetForCurrentView returns. They go after any term added meanwhile; empty strings,
        /// terms already listed and entries beyond Capacity are skipped.
        /// </summary>
        async void Restore()
        {
            await _FileLock.WaitAsync();
            try
            {
                var file = await ApplicationData.Current.LocalFolder.GetFileAsync(FileName);
                using (var stream = await file.OpenStreamForReadAsync())
                using (var reader = new BinaryReader(stream))
                    while (reader.PeekChar() != -1)
                    {
                        var item = reader.ReadString();
                        if (!string.IsNullOrEmpty(item) && !base.Contains(item) && base.Count < Capacity)
                            base.Add(item);
                    }
            }
            catch { }
            finally { _FileLock.Release(); }
        }

        /// <summary>
        /// An existing equal entry is moved to the front rather than duplicated.
        /// </summary>
        public new void Add(string item)
        {
            for (int i = 0; i < base.Count; i++)
                if (base[i] == item)
                {
                    base.RemoveAt(i);
                    break;
                }
            // With 30 entries and a new term, index 29 (the oldest) is dropped and the new term
            // goes to index 0. A repeated term was already removed above, so it never evicts
            // another entry.
            if (base.Count >= Capacity)
                base.RemoveAt(Capacity - 1);
            base.Insert(0, item);
            Save();
        }

        public new void Clear()
        {
            base.Clear();
            Save();
        }
    }
}
