using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.Common.Models
{
    /// <summary>
    /// Request to send an email; To is required, and only one attachment can be given.
    /// </summary>
    public class EmailSendRequestModel
    {
        [Required]
        public IEnumerable<string> To { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }

        public EmailAttachmentModel Attachment { get; set; }

        public string DebugText { get; set; }
    }
}
