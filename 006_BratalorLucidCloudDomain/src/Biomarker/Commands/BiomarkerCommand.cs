using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.Biomarker.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.Biomarker.Commands;

/// <summary>
/// Wraps a Biomarker request with its identifier and the acting user.
/// </summary>
public class BiomarkerCommand<T> : AggregateCommand<BiomarkerIdentifier, T>
    where T : IBiomarkerRequest
{
    public BiomarkerCommand(BiomarkerIdentifier identifier, T request, string userId = null)
        : base(identifier, request, userId)
    {
    }
}
