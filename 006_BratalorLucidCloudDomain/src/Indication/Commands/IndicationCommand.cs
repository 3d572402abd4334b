using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.Indication.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.Indication.Commands;

/// <summary>
/// Wraps a Indication request with its identifier and the acting user.
/// </summary>
public class IndicationCommand<T> : AggregateCommand<IndicationIdentifier, T>
    where T : IIndicationRequest
{
    public IndicationCommand(IndicationIdentifier identifier, T request, string userId = null)
        : base(identifier, request, userId)
    {
    }
}
