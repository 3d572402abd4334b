namespace Bratalor.Lucid.Cloud.Domain.RemoteUser.Models;

/// <summary>
/// SHELL
/// </summary>
public class RemoteUserLinkInfoModel
{
}
