/*
 * Feature request as the user typed it.
 */
using System.ComponentModel.DataAnnotations;

namespace Telvelor.Services
{
    public class UserFeatureRequest : UserSubmission
    {
        /// <summary>
        /// Short name of the requested feature.
        /// </summary>
        public string Name { get; set; }

        public string Request { get; set; }

        /// <summary>
        /// Checks name, then description, then e-mail, throwing at the first failure, so the user
        /// sees one message at a time; whitespace alone counts as missing.
        /// </summary>
        public override void Validate()
        {
            if (string.IsNullOrWhiteSpace(Name))
                throw new ValidationException("Please give the feature a name.");
            if (string.IsNullOrWhiteSpace(Request))
                throw new ValidationException("Please describe the feature you would like.");
            base.Validate();
        }
    }
}
