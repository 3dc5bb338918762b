/*
 * Sends a Feedback to the feedback web service over SOAP on HTTPS and returns its ServiceResult.
 * The one endpoint configuration picks both the binding and the address, which the constructor
 * passes to ClientBase before naming the endpoint after the configuration.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;

namespace Telvelor.Services.FeedbackServices
{
    [ServiceContract]
    public interface IFeedbackService
    {
        /// <summary>
        /// Action and ReplyAction are the SOAP action headers of request and reply; the service
        /// must use the same ones.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/IFeedbackService/TrySendFeedback", ReplyAction = "http://tempuri.org/IFeedbackService/TrySendFeedbackResponse")]
        Task<ServiceResult> TrySendFeedbackAsync(Feedback feedback);
    }

    /// <summary>
    /// Client of the feedback web service, in the shape dotnet-svcutil generates, kept to what the
    /// app calls.
    /// </summary>
    public partial class FeedbackServiceClient : ClientBase<IFeedbackService>, IFeedbackService
    {
        public enum EndpointConfiguration
        {
            BasicHttpsBinding_IFeedbackService,
        }

        /// <summary>
        /// GetBindingForEndpoint and GetEndpointAddress are static because they run inside the base
        /// constructor call, before this instance exists.
        /// </summary>
        public FeedbackServiceClient(EndpointConfiguration endpointConfiguration)
            : base(GetBindingForEndpoint(endpointConfiguration), GetEndpointAddress(endpointConfiguration))
        {
            Endpoint.Name = endpointConfiguration.ToString();
        }

        public Task<ServiceResult> TrySendFeedbackAsync(Feedback feedback)
        {
            return Channel.TrySendFeedbackAsync(feedback);
        }

        private static Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration)
        {
            if (endpointConfiguration == EndpointConfiguration.BasicHttpsBinding_IFeedbackService)
            {
                // Both size limits are raised to int.MaxValue from the binding's defaults.
                return new BasicHttpsBinding
                {
                    MaxBufferSize = int.MaxValue,
                    MaxReceivedMessageSize = int.MaxValue,
                };
            }
            // Reached only for a value outside the enum, such as one cast from an int.
            throw new InvalidOperationException(string.Format("Could not find endpoint with name '{0}'.", endpointConfiguration));
        }

        private static EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration)
        {
            if (endpointConfiguration == EndpointConfiguration.BasicHttpsBinding_IFeedbackService)
            {
                return new EndpointAddress("https://services.example/FeedbackService.svc");
            }
            throw new InvalidOperationException(string.Format("Could not find endpoint with name '{0}'.", endpointConfiguration));
        }
    }
}
