namespace Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Commands.Requests;
using System;
using System.ComponentModel.DataAnnotations;

/// <summary>
/// Model set from within Bratalor.Central.Cloud.Function to process a batch of all clinics for a given month
/// </summary>
public class ScanCountOrchestrationProcessMonthsRequest : IScanCountOrchestrationRequest
{
    /// <summary>
    /// SystemId is the only required field; LastCompletedMonth falls back to DateTime.MinValue when
    /// it is not set.
    /// </summary>
    [Required]
    public string SystemId { get; set; }
    public DateTime LastCompletedMonth { get; set; }
}
