namespace Bratalor.Lucid.Cloud.Domain.DeviceUser.Queries;

/// <summary>
/// SHELL
/// </summary>
public class DeviceUserGetAllQuery
{
}
