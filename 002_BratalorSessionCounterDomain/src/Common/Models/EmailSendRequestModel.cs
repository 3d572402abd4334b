/*
 * Carries the recipients, subject, body, reply-to address and debug text for one email send; only
 * To is marked Required.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.SessionCounter.Domain.Common.Models;

public class EmailSendRequestModel
{
    [Required] public IEnumerable<string> To { get; set; }

    public string Subject { get; set; }
    public string Body { get; set; }
    public string DebugText { get; set; }
    public string ReplyTo { get; set; }
}
