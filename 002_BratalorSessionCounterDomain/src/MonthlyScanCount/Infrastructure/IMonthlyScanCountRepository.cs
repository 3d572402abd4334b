using Bratalor.SessionCounter.Domain.MonthlyScanCount.Aggregate;
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Commands;
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.SessionCounter.Domain.MonthlyScanCount.Infrastructure;

/// <summary>
/// Stores overall monthly counts of a program.
/// </summary>
public interface IMonthlyScanCountRepository : IAggregateRepository<MonthlyScanCountIdentifier, MonthlyScanCountAggregate, MonthlyScanCountModel>
{}
