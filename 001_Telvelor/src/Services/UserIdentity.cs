using System.Runtime.Serialization;

namespace Telvelor.Services
{
    /// <summary>
    /// Web-service data contract naming the app, its version and the device a message comes from;
    /// IdentityProvider fills it. Shared by the feedback, report and request services.
    /// </summary>
    [DataContract]
    public class UserIdentity
    {
        [DataMember]
        public string AppName { get; set; }

        [DataMember]
        public string DeviceId { get; set; }

        [DataMember]
        public string Version { get; set; }
    }
}
