/*
 * Query parameters for listing customer pro imports: paging, created and modified date windows,
 * status, ProClinicId and search text. Every filter is nullable, so each may be omitted. The class
 * attribute ties the query to the CustomerProImports identifier.
 */
using Bratalor.Central.Cloud.Domain.Common.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.CustomerProImport.Queries;

[Identifier("CustomerProImports")]
public class CustomerProImportGetAllQuery
{
    public PageParametersModel PageParameters { get; set; }
    public DateTime? CreatedOnOrAfter { get; set; }
    public DateTime? CreatedBefore { get; set; }
    public DateTime? ModifiedOnOrAfter { get; set; }
    public DateTime? ModifiedBefore { get; set; }
    public ProcessStatusEnum? Status { get; set; }
    public string ProClinicId { get; set; }
    public string SearchText { get; set; }    
}
