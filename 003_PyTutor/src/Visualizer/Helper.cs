/*
 * Extension that shows a heap id as a dot marker when reference arrows are on, or as "REF-" plus
 * the id, so 7 gives "REF-7".
 */
using Windows.Data.Json;

namespace PyTutor.Visualizer
{
    internal static class Helper
    {
        public static string ToReferenceString(this uint reference)
        {
            if (Settings.ShowReferanceArrows)
                return "●";
            else
                return "REF-" + reference;
        }
    }
}
