using ZettaVision.CloudCore.Domain.Storage;
using Bratalor.Lucid.Cloud.Domain.Biomarker.Aggregate;
using Bratalor.Lucid.Cloud.Domain.Biomarker.Commands;
using Bratalor.Lucid.Cloud.Domain.Biomarker.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Biomarker.Models;

namespace Bratalor.Lucid.Cloud.Domain.Biomarker.Infrastructure;

/// <summary>
/// Loads and saves Biomarker aggregates.
/// </summary>
public interface IBiomarkerRepository : IAggregateRepository<BiomarkerIdentifier, BiomarkerAggregate, BiomarkerModel, IBiomarkerRequest>
{
}
