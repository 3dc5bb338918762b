/*
 * Loads bundled JSON from the app package through ms-appx URIs. Example traces come from
 * Data/Examples/<UniqueId>.json and are parsed with VisualTracesCollection.LoadJson, and lectures
 * read Data/Courses/<Uid>.json. Both public trace overloads build the same path and share one
 * reader.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Windows.Storage;
using PyTutor.Learning;
using PyTutor.Visualizer;

namespace PyTutor.Data
{
    static class Extensions
    {
        public static async Task<VisualTracesCollection> GetTraces(this Example example)
        {
            return await GetTraces("ms-appx:///Data/Examples/" + example.UniqueId + ".json");
        }

        public static async Task<VisualTracesCollection> GetTraces(this ExampleHistoryItem example)
        {
            return await GetTraces("ms-appx:///Data/Examples/" + example.UniqueId + ".json");
        }

        /// <summary>
        /// Parsing starts only after the whole file text has been read.
        /// </summary>
        static async Task<VisualTracesCollection> GetTraces(string path)
        {
            return
                VisualTracesCollection.LoadJson(
                    await GetContent(path));
        }

        public static async Task Load(this Lecture lecture)
        {
            await Task.Delay(10000);
            await GetContent(string.Format("ms-appx:///Data/Courses/{0}.json", lecture.Uid));
        }

        /// <summary>
        /// Resolves the packaged file from its application URI, then reads its entire contents as
        /// text.
        /// </summary>
        static async Task<string> GetContent(string path)
        {
            var file = await StorageFile.GetFileFromApplicationUriAsync(new Uri(path));
            return await FileIO.ReadTextAsync(file);
        }
    }
}
