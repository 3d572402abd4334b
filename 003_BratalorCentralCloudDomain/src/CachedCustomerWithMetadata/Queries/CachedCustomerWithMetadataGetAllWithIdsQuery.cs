/*
 * Requests cached customers with metadata for a required list of ids.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Queries;

public class CachedCustomerWithMetadataGetAllWithIdsQuery
{
    [Required]
    public IEnumerable<string>? Ids { get; set; }
}
