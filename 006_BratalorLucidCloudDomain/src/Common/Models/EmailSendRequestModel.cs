namespace Bratalor.Lucid.Cloud.Domain.Common.Models;

/// <summary>
/// One e-mail to send.
/// </summary>
public class EmailSendRequestModel
{
    public IEnumerable<EmailWithNameModel> To { get; set; }

    public string Subject { get; set; }

    public string Body { get; set; }
}
