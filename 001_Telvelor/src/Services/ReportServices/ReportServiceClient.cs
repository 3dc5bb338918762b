/*
 * Sends a BugReport to the bug report web service over SOAP on HTTPS and returns its
 * ServiceResult. One endpoint configuration selects both the binding and the address; the
 * constructor hands them to ClientBase and then names the endpoint after the configuration.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;

namespace Telvelor.Services.ReportServices
{
    [ServiceContract]
    public interface IReportService
    {
        /// <summary>
        /// The service must answer with the same SOAP action headers named here for request and
        /// reply.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/IReportService/TrySendBugReport", ReplyAction = "http://tempuri.org/IReportService/TrySendBugReportResponse")]
        Task<ServiceResult> TrySendBugReportAsync(BugReport report);
    }

    /// <summary>
    /// Client of the bug report web service, in the shape dotnet-svcutil generates, kept to what the
    /// app calls.
    /// </summary>
    public partial class ReportServiceClient : ClientBase<IReportService>, IReportService
    {
        public enum EndpointConfiguration
        {
            BasicHttpsBinding_IReportService,
        }

        public ReportServiceClient(EndpointConfiguration endpointConfiguration)
            : base(GetBindingForEndpoint(endpointConfiguration), GetEndpointAddress(endpointConfiguration))
        {
            Endpoint.Name = endpointConfiguration.ToString();
        }

        /// <summary>
        /// Forwards to the channel ClientBase builds from the binding and address given at
        /// construction.
        /// </summary>
        public Task<ServiceResult> TrySendBugReportAsync(BugReport report)
        {
            return Channel.TrySendBugReportAsync(report);
        }

        private static Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration)
        {
            if (endpointConfiguration == EndpointConfiguration.BasicHttpsBinding_IReportService)
            {
                // Messages up to int.MaxValue bytes are allowed instead of the binding's default
                // limits.
                return new BasicHttpsBinding
                {
                    MaxBufferSize = int.MaxValue,
                    MaxReceivedMessageSize = int.MaxValue,
                };
            }
            // Only a configuration value outside the enum, cast from an int, gets here.
            throw new InvalidOperationException(string.Format("Could not find endpoint with name '{0}'.", endpointConfiguration));
        }

        private static EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration)
        {
            if (endpointConfiguration == EndpointConfiguration.BasicHttpsBinding_IReportService)
            {
                return new EndpointAddress("https://services.example/ReportService.svc");
            }
            throw new InvalidOperationException(string.Format("Could not find endpoint with name '{0}'.", endpointConfiguration));
        }
    }
}
