using ZettaVision.CloudCore.Domain.Infrastructure;
using Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Models;

namespace Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Infrastructure;

/// <summary>
///     The contract that represents the interface of how to interact with model storage with its status state
/// </summary>
public interface ISubscriptionLucidImportRepository : IWithStatus<SubscriptionLucidImportStatusEnum>
{
}
