namespace Bratalor.Lucid.Cloud.Domain.Indication.Models;

/// <summary>
/// SHELL
/// </summary>
public class IndicationSummaryModel
{
}
