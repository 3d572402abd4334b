/*
 * Pushes one title and message to many device ids and returns a single result model for the batch.
 */
using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Bratalor.Lucid.Cloud.Domain.Common.Infrastructure;

public interface IFirebaseCloudMessagingSender
{
    Task<FirebaseCloudMessagingSenderResultModel> SendAllAsync(List<string> deviceIds, string title, string message, CancellationToken cancellationToken = default);
}
