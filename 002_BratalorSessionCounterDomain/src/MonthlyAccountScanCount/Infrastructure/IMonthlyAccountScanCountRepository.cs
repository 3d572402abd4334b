using Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Aggregate;
using Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Commands;
using Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Infrastructure;

/// <summary>
/// Stores month-scoped counts of one account.
/// </summary>
public interface IMonthlyAccountScanCountRepository : IAggregateRepository<MonthlyAccountScanCountIdentifier, MonthlyAccountScanCountAggregate, MonthlyAccountScanCountModel>
{}
