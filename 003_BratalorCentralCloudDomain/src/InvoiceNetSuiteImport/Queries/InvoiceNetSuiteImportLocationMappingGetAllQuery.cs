/*
 * Holds no parameters; the query's type is its only content, built with the empty constructor.
 */
namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Queries;

public class InvoiceNetSuiteImportLocationMappingGetAllQuery
{
    #region Inicialização

    public InvoiceNetSuiteImportLocationMappingGetAllQuery() { }

    #endregion
}
