/*
 * Builds a Snippet from a JSON object's id, title and script fields. Unlike Example.TryLoadJson it
 * catches nothing, so any exception from the TryGet helpers reaches the caller.
 */
using Telvelor.Extensions;
using Windows.Data.Json;

namespace PyTutor.Data
{
    public class Snippet
    {
        public string UniqueId { get; set; }
        public string Title { get; set; }
        public string Script { get; set; }

        public static Snippet FromJson(JsonObject jObject)
        {
            return new Snippet()
            {
                UniqueId = jObject.TryGet("UniqueId").TryGetString(),
                Title = jObject.TryGet("Title").TryGetString(),
                Script = jObject.TryGet("Script").TryGetString()
            };
        }
    }
}
