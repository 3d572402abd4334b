using ZettaVision.CloudCore.Domain.Infrastructure;
using Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Aggregate;
using Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Infrastructure;

/// <summary>
///     The contract that represents the interface of how to interact with model storage with its status state
/// </summary>
public interface ISubscriptionLucidImportRepository : IWithStatus<SubscriptionLucidImportStatusEnum>,
    IAggregateRepository<SubscriptionLucidImportIdentifier, SubscriptionLucidImportAggregate, SubscriptionLucidImportModel>
{
}
