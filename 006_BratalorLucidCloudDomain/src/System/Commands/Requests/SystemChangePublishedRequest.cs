namespace Bratalor.Lucid.Cloud.Domain.System.Commands.Requests;

/// <summary>
/// SHELL
/// </summary>
public class SystemChangePublishedRequest : ISystemRequest
{
}
