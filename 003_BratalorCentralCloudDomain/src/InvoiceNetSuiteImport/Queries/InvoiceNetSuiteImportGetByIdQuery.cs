/*
 * Carries the single id of the record to fetch, tagged with the same identifier string used on the
 * listing query.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Queries;

public class InvoiceNetSuiteImportGetByIdQuery
{
    #region Propriedades

    /// <summary>
    /// The attribute sits on the property here, not on the class.
    /// </summary>
    [Identifier("InvoiceNetSuiteImports")]
    public string Id { get; set; }

    #endregion

    #region Inicialização

    public InvoiceNetSuiteImportGetByIdQuery() { }

    #endregion
}
