/*
 * Bug report as the user typed it; Validate checks the description before the e-mail, so its
 * message wins when both fail.
 */
using System.ComponentModel.DataAnnotations;

namespace Telvelor.Services
{
    public class UserBugReport : UserSubmission
    {
        public string Report { get; set; }

        public override void Validate()
        {
            if (string.IsNullOrWhiteSpace(Report))
                throw new ValidationException("Please describe the bug before sending the report.");
            base.Validate();
        }
    }
}
