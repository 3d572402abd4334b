namespace Bratalor.Lucid.Cloud.Domain.Service.Commands.Requests;

/// <summary>
/// Removes the service image.
/// </summary>
public class ServiceRemoveImageRequest : IServiceRequest
{
}
