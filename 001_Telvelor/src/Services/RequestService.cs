/*
 * Sends a feature request: copies the email, name and text into a FeatureRequest, fills its
 * identity, calls the HTTPS request service, closes the client and returns its success flag.
 */
using System;
using System.Threading.Tasks;
using Telvelor.Extensions;
using Telvelor.Services.RequestServices;
using Telvelor.Utils;
using Windows.Storage;

namespace Telvelor.Services
{
    public static class RequestService
    {
        public static async Task<bool> Send(this UserFeatureRequest userRequest)
        {
            var request = new FeatureRequest()
            {
                Email = userRequest.Email,
                Name = userRequest.Name,
                Request = userRequest.Request,
                Identity = new UserIdentity()
            };

            // Provide receives the UserIdentity already attached to request, so it must run before
            // the send call.
            IdentityProvider.Provide(request.Identity);
            var client = new RequestServiceClient(RequestServiceClient.EndpointConfiguration.BasicHttpsBinding_IRequestService);
            var result = await client.TrySendFeatureRequestAsync(request);
            await client.CloseAsync();

            return result.Success;
        }
    }
}
