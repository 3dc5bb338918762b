/*
 * Sends a bug report: copies the email and text into a BugReport, fills its identity, calls the
 * HTTPS report service, closes the client and returns its success flag.
 */
using System;
using System.Threading.Tasks;
using Telvelor.Extensions;
using Telvelor.Utils;
using Telvelor.Services.ReportServices;
using Windows.Storage;

namespace Telvelor.Services
{
    public static class ReportService
    {
        public static async Task<bool> Send(this UserBugReport userReport)
        {
            var report = new BugReport()
            {
                Email = userReport.Email,
                Report = userReport.Report,
                Identity = new UserIdentity()
            };

            // Provide gets the same UserIdentity instance that report holds, so its values go out
            // with the request.
            IdentityProvider.Provide(report.Identity);
            var client = new ReportServiceClient(ReportServiceClient.EndpointConfiguration.BasicHttpsBinding_IReportService);
            var result = await client.TrySendBugReportAsync(report);
            await client.CloseAsync();

            return result.Success;
        }
    }
}
