using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.Service.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.Service.Commands;

/// <summary>
/// Wraps a Service request with its identifier and the acting user.
/// </summary>
public class ServiceCommand<T> : AggregateCommand<ServiceIdentifier, T>
    where T : IServiceRequest
{
    public ServiceCommand(ServiceIdentifier identifier, T request, string userId = null)
        : base(identifier, request, userId)
    {
    }
}
