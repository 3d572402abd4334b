namespace Bratalor.Lucid.Cloud.Domain.Service.Models;

/// <summary>
/// SHELL
/// </summary>
public class ServiceWithDetailsModel
{
}
