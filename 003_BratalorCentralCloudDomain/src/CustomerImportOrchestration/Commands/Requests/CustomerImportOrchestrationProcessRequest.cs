/*
 * Input for an orchestration processing pass: a date window, optional continuation token, ids
 * still unfinished and the latest processed last-modified date.
 */
namespace Bratalor.Central.Cloud.Domain.CustomerImportOrchestration.Commands.Requests;

public class CustomerImportOrchestrationProcessRequest : ICustomerImportOrchestrationRequest
{
    public DateTime CheckOnOrAfter { get; set; }

    public DateTime CheckOnOrBefore { get; set; }

    public string? ContinuationToken { get; set; }

    public IEnumerable<string>? UnfinishedIds { get; set; }

    public DateTime? LatestProcessedLastModifiedDate { get; set; }
}
