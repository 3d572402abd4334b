/*
 * Empty query types that select the uncached or cached shipping method mapping handler overload.
 */
namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Queries;

public class InvoiceNetSuiteImportShippingMethodMappingGetAllQuery
{
}

public class InvoiceNetSuiteImportShippingMethodMappingGetAllFromCacheQuery
{
}
