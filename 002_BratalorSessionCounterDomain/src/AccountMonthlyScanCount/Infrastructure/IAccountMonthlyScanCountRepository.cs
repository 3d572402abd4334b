using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Aggregate;
using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Commands;
using Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.SessionCounter.Domain.AccountMonthlyScanCount.Infrastructure;

/// <summary>
/// Stores counts of one account's months.
/// </summary>
public interface IAccountMonthlyScanCountRepository : IAggregateRepository<AccountMonthlyScanCountIdentifier, AccountMonthlyScanCountAggregate, AccountMonthlyScanCountModel>
{}
