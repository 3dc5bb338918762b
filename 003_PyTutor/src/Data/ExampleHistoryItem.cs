/*
 * A data-contract record of one viewed example, its id and title, that History keeps and saves as
 * JSON.
 */
using System.Runtime.Serialization;

namespace PyTutor.Data
{
    [DataContract]
    public class ExampleHistoryItem
    {
        public ExampleHistoryItem(string uid, string title)
        {
            this.Title = title;
            this.UniqueId = uid;
        }

        [DataMember]
        public string UniqueId { get; private set; }
        [DataMember]
        public string Title { get; private set; }
    }
}
