/*
 * Pairs a Session with the path it belongs to; History uses FullPath as the key when replacing an
 * entry.
 */
using System.Runtime.Serialization;

namespace PyTutor.Data
{
    [DataContract]
    public class SessionHistoryItem
    {
        public SessionHistoryItem(string path, Session session)
        {
            this.Session = session;
            this.FullPath = path;
        }

        [DataMember]
        public string FullPath { get; private set; }
        [DataMember]
        public Session Session { get; private set; }
    }
}
