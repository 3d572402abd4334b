using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.Administrator.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.Administrator.Commands;

/// <summary>
/// Wraps a Administrator request with its identifier and the acting user.
/// </summary>
public class AdministratorCommand<T> : AggregateCommand<AdministratorIdentifier, T>
    where T : IAdministratorRequest
{
    public AdministratorCommand(AdministratorIdentifier identifier, T request, string userId = null)
        : base(identifier, request, userId)
    {
    }
}
