/*
 * Holds no parameters; the query's type is its only content, and it is built with the empty
 * constructor alone.
 */
namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Queries;

public class InvoiceNetSuiteImportClassPhysicalProductMappingGetAllFromCacheQuery
{
    #region Inicialização

    public InvoiceNetSuiteImportClassPhysicalProductMappingGetAllFromCacheQuery() { }

    #endregion
}
