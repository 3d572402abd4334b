namespace Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Commands.Requests;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

/// <summary>
/// Model set from within Bratalor.Central.Cloud.Function to process a batch of clinics for a given months
/// </summary>
public class ScanCountOrchestrationProcessClinicsRequest : IScanCountOrchestrationRequest
{
    /// <summary>
    /// SystemId is the only required field, so validation fails when it is missing.
    /// </summary>
    [Required]
    public string SystemId { get; set; }
    /// <summary>
    /// ContinuationToken, ClinicIds and LastCompletedMonth are optional and are not checked by
    /// validation.
    /// </summary>
    public string ContinuationToken { get; set; }
    public IEnumerable<string> ClinicIds { get; set; }
    public DateTime LastCompletedMonth { get; set; }
}
