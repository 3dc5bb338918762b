/*
 * Captures a trace session as a name, the current step and the raw trace JSON, and writes or reads
 * that record as a JSON data contract on a stream the caller supplies. History also stores it
 * inside SessionHistoryItem.
 */
using PyTutor.UI.Controls;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace PyTutor.Data
{
    [DataContract]
    public class Session
    {
        public Session(string sessionName, int step, string json)
        {
            this.CurrentStep = step;
            this.Json = json;
            this.SessionName = sessionName;
        }

        /// <summary>
        /// Copies the presenter's current step and raw trace JSON, so later moves in the presenter
        /// do not change this object.
        /// </summary>
        public Session(string sessionName, TracesPresenter tracePresenter)
            : this(sessionName, tracePresenter.CurrentStep, tracePresenter.Traces.RawJson) { }

        [DataMember]
        public string SessionName { get; set; }
        [DataMember]
        public int CurrentStep { get; private set; }
        [DataMember]
        public string Json { get; private set; }

        /// <summary>
        /// Does not dispose the stream; the caller owns it.
        /// </summary>
        public void SaveToStream(System.IO.Stream stream)
        {
            var serializer = new DataContractJsonSerializer(typeof(Session));
            serializer.WriteObject(stream, this);
        }

        public static Session ReadFromStream(System.IO.Stream stream)
        {
            var serializer = new DataContractJsonSerializer(typeof(Session));
            return (Session)serializer.ReadObject(stream);
        }
    }
}
