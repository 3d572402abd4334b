/*
 * Filter for listing imports: optional page parameters, creation and modification date ranges,
 * status, Compass account id and search text. Every filter is nullable.
 */
using Bratalor.Central.Cloud.Domain.Common.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.CustomerCompassImport.Queries;

[Identifier("CustomerCompassImports")]
public class CustomerCompassImportGetAllQuery
{
    public PageParametersModel? PageParameters { get; set; }

    public DateTime? CreatedOnOrAfter { get; set; }

    public DateTime? CreatedBefore { get; set; }

    public DateTime? ModifiedOnOrAfter { get; set; }

    public DateTime? ModifiedBefore { get; set; }

    public ProcessStatusEnum? Status { get; set; }

    public string? CompassAccountId { get; set; }

    public string? SearchText { get; set; }
}
