namespace Bratalor.Lucid.Cloud.Domain.RemoteUser.Queries;

/// <summary>
/// SHELL
/// </summary>
public class RemoteUserGetByIdQuery
{
}
