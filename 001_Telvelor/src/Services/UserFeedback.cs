using System.ComponentModel.DataAnnotations;

namespace Telvelor.Services
{
    public class UserFeedback : UserSubmission
    {
        public string Feedback { get; set; }

        /// <summary>
        /// True for a smile (the user is happy), false for a frown.
        /// </summary>
        public bool IsSmile { get; set; }

        /// <summary>
        /// Whether a picture of the window goes with the feedback; null counts as no.
        /// </summary>
        public bool? AttachSnapshot { get; set; }

        public override void Validate()
        {
            if (string.IsNullOrWhiteSpace(Feedback))
                throw new ValidationException("Please write your feedback before sending it.");
            base.Validate();
        }
    }
}
