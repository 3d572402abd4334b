/*
 * Carries the filters for a paged listing: page settings, created and modified date bounds, a
 * status, a NetSuite invoice id and free search text.
 */
using Bratalor.Central.Cloud.Domain.Common.Models;

using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Queries;

[Identifier("InvoiceNetSuiteImports")]
public class InvoiceNetSuiteImportGetAllQuery
{
    #region Propriedades

    public PageParametersModel PageParameters { get; set; }

    /// <summary>
    /// The date bounds and Status are nullable, so null marks a filter left unset, apart from any
    /// real value.
    /// </summary>
    public DateTime? CreatedOnOrAfter { get; set; }
    public DateTime? CreatedBefore { get; set; }

    public DateTime? ModifiedOnOrAfter { get; set; }
    public DateTime? ModifiedBefore { get; set; }

    public ProcessStatusEnum? Status { get; set; }

    /// <summary>
    /// Both strings start as null when the caller does not set them.
    /// </summary>
    public string NetSuiteInvoiceId { get; set; }

    public string SearchText { get; set; }

    #endregion

    #region Inicialização

    public InvoiceNetSuiteImportGetAllQuery() { }

    #endregion
}
