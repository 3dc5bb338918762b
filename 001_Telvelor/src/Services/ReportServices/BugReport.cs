/*
 * Web-service data contract carrying a bug report, its reply address and the sending app's
 * identity.
 */
using System.Runtime.Serialization;

namespace Telvelor.Services.ReportServices
{
    [DataContract]
    public class BugReport
    {
        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public string Report { get; set; }

        [DataMember]
        public UserIdentity Identity { get; set; }
    }
}
