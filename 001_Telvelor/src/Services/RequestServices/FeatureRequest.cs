/*
 * Web-service data contract carrying a feature request: its short name, its description, a reply
 * address and the sending app's identity.
 */
using System.Runtime.Serialization;

namespace Telvelor.Services.RequestServices
{
    [DataContract]
    public class FeatureRequest
    {
        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Request { get; set; }

        [DataMember]
        public UserIdentity Identity { get; set; }
    }
}
