namespace Bratalor.Lucid.Cloud.Domain.Common.Models;

/// <summary>
/// The devices a push message reached and those it did not.
/// </summary>
public class FirebaseCloudMessagingSenderResultModel
{
    public IEnumerable<string> SuccessIds { get; set; }

    public IEnumerable<string> FailureIds { get; set; }
}
