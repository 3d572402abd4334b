/*
 * Holds no parameters; the query's type is its only content, and it is built with the empty
 * constructor.
 */
namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Queries;

public class InvoiceNetSuiteImportItemMappingGetAllFromCacheQuery
{
    #region Inicialização

    public InvoiceNetSuiteImportItemMappingGetAllFromCacheQuery() { }

    #endregion
}
