namespace Bratalor.Lucid.Cloud.Domain.Indication.Queries;

/// <summary>
/// SHELL
/// </summary>
public class IndicationGetAllEventsWithDetailsQuery
{
}
