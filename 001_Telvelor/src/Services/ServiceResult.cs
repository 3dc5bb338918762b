using System.Runtime.Serialization;

namespace Telvelor.Services
{
    /// <summary>
    /// Web-service data contract answering a TrySend operation: whether the service accepted the
    /// message.
    /// </summary>
    [DataContract]
    public class ServiceResult
    {
        [DataMember]
        public bool Success { get; set; }
    }
}
