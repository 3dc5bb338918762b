/*
 * Loads bundled JSON data and the history into static properties. LoadData runs examples, snippets
 * and history in that order, each awaited before the next starts. Each loader returns at once if
 * its property is already set, so repeated calls do not parse a file twice. A parse error is
 * caught and replaced by an empty collection, so callers see an empty list or array instead of an
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Data.Json;
using Windows.Storage;
using PyTutor.Learning;
using Windows.ApplicationModel.Store;
using Telvelor.Extensions;

namespace PyTutor.Data
{
    internal class SnippetRootObject
    {
        public Snippet[] Snippets { get; set; }
    }

    internal class CourseRootObject
    {
        public Course[] Courses { get; set; }
    }

    internal class LessonRootObject
    {
        public Lesson[] Lessons { get; set; }
    }

    internal class DataSource
    {
        internal async static Task LoadData()
        {
            await LoadExamples();
            await LoadSnippets();
            await History.LoadHistory();
        }

        #region Examples
        public static List<ExampleGroup> ExampleGroups { get; private set; }
        
        /// <summary>
        /// Searches every group in order and returns the first example whose UniqueId matches, or
        /// null if none does. It must run after LoadData, because ExampleGroups is null until then
        /// and the loop would throw.
        /// </summary>
        public static Example GetExample(string uniqueId)
        {
            foreach (var group in DataSource.ExampleGroups)
                foreach (var example in group.Examples)
                    if (example.UniqueId == uniqueId)
                        return example;
            return null;
        }

        private async static Task LoadExamples()
        {
            if (DataSource.ExampleGroups != null) return;

            try
            {
                var content = await AppStorage.GetDataFileContent("Examples.json");

                // The list is created before parsing, so groups already added stay visible during
                // the loop. The catch below then replaces them all with an empty list if a later
                // group fails.
                DataSource.ExampleGroups = new List<ExampleGroup>();

                foreach (var groupObject in JsonObject.Parse(content).TryGetValue("Examples").GetArray())
                {
                    DataSource.ExampleGroups.Add(ExampleGroup.TryLoadJson(groupObject.GetObject()));
                }
            }
            catch
            {
                DataSource.ExampleGroups = new List<ExampleGroup>();
            }
        }
        #endregion

        #region Snippets
        public static Snippet[] Snippets { get; private set; }

        private async static Task LoadSnippets()
        {
            if (DataSource.Snippets != null) return;

            try
            {
                var content = await AppStorage.GetDataFileContent("Snippets.json");

                var snippets = JsonObject.Parse(content).TryGetValue("Snippets").TryGetArray();

                // If the JSON has no usable array, Snippets stays null, and the guard above lets a
                // later call try the file again.
                if (snippets != null)
                {
                    // The array is sized to the JSON count so each snippet keeps its position from
                    // the file.
                    DataSource.Snippets = new Snippet[snippets.Count];

                    for (int index = 0; index < snippets.Count; index++)
                        DataSource.Snippets[index] = Snippet.FromJson(snippets[index].TryGetObject());
                }
            }
            catch
            {
                DataSource.Snippets = new Snippet[0];
            }
        }
        #endregion

        #region Courses
        public static Course[] Courses { get; private set; }

        private async static Task LoadCourses()
        {
            // This uses the same load-once guard as the examples and snippets loaders.
            if (DataSource.Courses != null) return;

            var content = await AppStorage.GetDataFileContent("Courses.json");
        }
        #endregion
    }
}
