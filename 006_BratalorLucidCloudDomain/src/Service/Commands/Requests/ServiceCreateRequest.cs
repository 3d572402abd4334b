namespace Bratalor.Lucid.Cloud.Domain.Service.Commands.Requests;

/// <summary>
/// SHELL
/// </summary>
public class ServiceCreateRequest : IServiceRequest
{
}
