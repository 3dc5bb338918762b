/*
 * Sends a FeatureRequest to the feature request web service over SOAP on HTTPS and returns its
 * ServiceResult. The configuration passed to the constructor selects the binding and the address
 * for ClientBase, and its name, BasicHttpsBinding_IRequestService, becomes the endpoint's name.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;

namespace Telvelor.Services.RequestServices
{
    [ServiceContract]
    public interface IRequestService
    {
        /// <summary>
        /// Action and ReplyAction give the SOAP action headers the service expects and sends back.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/IRequestService/TrySendFeatureRequest", ReplyAction = "http://tempuri.org/IRequestService/TrySendFeatureRequestResponse")]
        Task<ServiceResult> TrySendFeatureRequestAsync(FeatureRequest request);
    }

    /// <summary>
    /// Client of the feature request web service, in the shape dotnet-svcutil generates, kept to what the
    /// app calls.
    /// </summary>
    public partial class RequestServiceClient : ClientBase<IRequestService>, IRequestService
    {
        public enum EndpointConfiguration
        {
            BasicHttpsBinding_IRequestService,
        }

        /// <summary>
        /// The two static helpers run inside the base constructor call, before this instance
        /// exists, so they cannot use instance state.
        /// </summary>
        public RequestServiceClient(EndpointConfiguration endpointConfiguration)
            : base(GetBindingForEndpoint(endpointConfiguration), GetEndpointAddress(endpointConfiguration))
        {
            Endpoint.Name = endpointConfiguration.ToString();
        }

        public Task<ServiceResult> TrySendFeatureRequestAsync(FeatureRequest request)
        {
            return Channel.TrySendFeatureRequestAsync(request);
        }

        private static Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration)
        {
            if (endpointConfiguration == EndpointConfiguration.BasicHttpsBinding_IRequestService)
            {
                // Both the buffer and the received-message limits are lifted to int.MaxValue.
                return new BasicHttpsBinding
                {
                    MaxBufferSize = int.MaxValue,
                    MaxReceivedMessageSize = int.MaxValue,
                };
            }
            throw new InvalidOperationException(string.Format("Could not find endpoint with name '{0}'.", endpointConfiguration));
        }

        private static EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration)
        {
            if (endpointConfiguration == EndpointConfiguration.BasicHttpsBinding_IRequestService)
            {
                return new EndpointAddress("https://services.example/RequestService.svc");
            }
            // As in GetBindingForEndpoint, only a cast value outside the enum reaches this.
            throw new InvalidOperationException(string.Format("Could not find endpoint with name '{0}'.", endpointConfiguration));
        }
    }
}
