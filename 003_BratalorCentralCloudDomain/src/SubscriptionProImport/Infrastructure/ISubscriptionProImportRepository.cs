using ZettaVision.CloudCore.Domain.Infrastructure;
using Bratalor.Central.Cloud.Domain.SubscriptionProImport.Aggregate;
using Bratalor.Central.Cloud.Domain.SubscriptionProImport.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionProImport.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.SubscriptionProImport.Infrastructure;

/// <summary>
///     The contract that represents the interface of how to interact with model storage with its status state
/// </summary>
public interface ISubscriptionProImportRepository : IWithStatus<SubscriptionProImportStatusEnum>,
    IAggregateRepository<SubscriptionProImportIdentifier, SubscriptionProImportAggregate, SubscriptionProImportModel>
{
}
