/*
 * A data-contract record pairing a script's title with its text, kept and saved as JSON by
 * History.
 */
using System.Runtime.Serialization;

namespace PyTutor.Data
{
    [DataContract]
    public class ScriptHistoryItem
    {
        public ScriptHistoryItem(string title, string script)
        {
            this.Title = title;
            this.Script = script;
        }

        [DataMember]
        public string Title { get; private set; }
        [DataMember]
        public string Script { get; private set; }
    }
}
