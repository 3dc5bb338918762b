/*
 * Web-service data contract carrying one piece of user feedback, with the sender's reply address,
 * smile or frown, app identity and an optional window picture.
 */
using System.Runtime.Serialization;

namespace Telvelor.Services.FeedbackServices
{
    [DataContract]
    public class Feedback
    {
        [DataMember]
        public string Content { get; set; }

        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public bool IsSmile { get; set; }

        [DataMember]
        public UserIdentity Identity { get; set; }

        /// <summary>
        /// PNG picture of the app window, or null.
        /// </summary>
        [DataMember]
        public byte[] Snapshot { get; set; }
    }
}
