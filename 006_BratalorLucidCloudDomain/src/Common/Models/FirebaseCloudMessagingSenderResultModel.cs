namespace Bratalor.Lucid.Cloud.Domain.Common.Models;

/// <summary>
/// How many of the devices a push message reached.
/// </summary>
public class FirebaseCloudMessagingSenderResultModel
{
    public int SuccessCount { get; set; }

    public int FailureCount { get; set; }
}
