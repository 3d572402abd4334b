namespace Bratalor.Lucid.Cloud.Domain.System.Models;

/// <summary>
/// SHELL
/// </summary>
public class SystemSummaryModel
{
}
