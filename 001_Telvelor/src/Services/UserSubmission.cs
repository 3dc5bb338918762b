using System.ComponentModel.DataAnnotations;
using System.Text.RegularExpressions;

namespace Telvelor.Services
{
    /// <summary>
    /// What the feedback, bug report and feature request panels have in common: an optional e-mail
    /// address for a reply. Validate throws a ValidationException whose message the panel shows.
    /// </summary>
    public abstract class UserSubmission
    {
        public string Email { get; set; }

        /// <summary>
        /// An empty address passes; any other must look like name@host.domain.
        /// </summary>
        public virtual void Validate()
        {
            if (!string.IsNullOrWhiteSpace(Email) && !Regex.IsMatch(Email.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
                throw new ValidationException("Please enter a valid e-mail address, or leave it empty.");
        }
    }
}
