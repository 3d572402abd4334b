/*
 * Carries one processing step of a cache run. It holds the entity name and the date window, plus
 * the resume state from the previous step: the continuation token, the unfinished ids and the
 * latest processed modified date.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.CacheOrchestration.Commands.Requests;

public class CacheOrchestrationProcessRequest : ICacheOrchestrationRequest, IAggregateRequest
{
    [Required]
    public string? Entity { get; set; }
    [Required]
    public DateTime CheckOnOrAfter { get; set; }
    [Required]
    public DateTime CheckOnOrBefore { get; set; }
    public string? ContinuationToken { get; set; }
    public IEnumerable<string>? UnfinishedIds { get; set; }

    public DateTime? LatestProcessedLastModifiedDate { get; set; }
}
