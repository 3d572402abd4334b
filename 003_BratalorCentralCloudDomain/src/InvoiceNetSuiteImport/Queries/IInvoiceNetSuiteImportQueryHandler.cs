/*
 * Serves invoice import records and each mapping set the import uses. Apart from the by-id and
 * paged queries, every mapping kind has a pair of overloads: a GetAll query and a GetAllFromCache
 * query returning the same model type. A caller picks between the two purely by the query class it
 * constructs.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Models;

namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Queries;

public interface IInvoiceNetSuiteImportQueryHandler
{
	Task<InvoiceNetSuiteImportModel?> HandleAsync(InvoiceNetSuiteImportGetByIdQuery query, CancellationToken cancellationToken = default);
	Task<PagedResult<InvoiceNetSuiteImportModel>> HandleAsync(InvoiceNetSuiteImportGetAllQuery query, CancellationToken cancellationToken = default);
	Task<IEnumerable<InvoiceNetSuiteImportItemMappingModel>> HandleAsync(InvoiceNetSuiteImportItemMappingGetAllQuery query, CancellationToken cancellationToken = default);
	/// <summary>
	/// Returns the same model list as the overload above; only the query type differs, so switching
	/// between them needs no change to how results are handled.
	/// </summary>
	Task<IEnumerable<InvoiceNetSuiteImportItemMappingModel>> HandleAsync(InvoiceNetSuiteImportItemMappingGetAllFromCacheQuery query, CancellationToken cancellationToken = default);
	Task<IEnumerable<InvoiceNetSuiteImportShippingMethodMappingModel>> HandleAsync(InvoiceNetSuiteImportShippingMethodMappingGetAllQuery query, CancellationToken cancellationToken = default);
	Task<IEnumerable<InvoiceNetSuiteImportShippingMethodMappingModel>> HandleAsync(InvoiceNetSuiteImportShippingMethodMappingGetAllFromCacheQuery query, CancellationToken cancellationToken = default);
	/// <summary>
	/// The only overload returning a scalar: a single long from a FromCache query, rather than a
	/// collection.
	/// </summary>
	Task<long> HandleAsync(InvoiceNetSuiteImportGetPhysicalProductsOnlyProductIdFromCacheQuery query, CancellationToken cancellationToken = default);
	Task<IEnumerable<InvoiceNetSuiteImportLocationMappingModel>> HandleAsync(InvoiceNetSuiteImportLocationMappingGetAllQuery query, CancellationToken cancellationToken = default);
	Task<IEnumerable<InvoiceNetSuiteImportLocationMappingModel>> HandleAsync(InvoiceNetSuiteImportLocationMappingGetAllFromCacheQuery query, CancellationToken cancellationToken = default);
	/// <summary>
	/// Class-product mappings are split into software and physical kinds, each with its own query
	/// pair. This matches the two methods of IInvoiceNetSuiteImportProductClassMappingReader.
	/// </summary>
	Task<IEnumerable<InvoiceNetSuiteImportClassSoftwareProductMappingModel>> HandleAsync(InvoiceNetSuiteImportClassSoftwareProductMappingGetAllQuery query, CancellationToken cancellationToken = default);
	Task<IEnumerable<InvoiceNetSuiteImportClassSoftwareProductMappingModel>> HandleAsync(InvoiceNetSuiteImportClassSoftwareProductMappingGetAllFromCacheQuery query, CancellationToken cancellationToken = default);
	Task<IEnumerable<InvoiceNetSuiteImportClassPhysicalProductMappingModel>> HandleAsync(InvoiceNetSuiteImportClassPhysicalProductMappingGetAllQuery query, CancellationToken cancellationToken = default);
	Task<IEnumerable<InvoiceNetSuiteImportClassPhysicalProductMappingModel>> HandleAsync(InvoiceNetSuiteImportClassPhysicalProductMappingGetAllFromCacheQuery query, CancellationToken cancellationToken = default);
	Task<IEnumerable<InvoiceNetSuiteImportCreditMemoItemMappingModel>> HandleAsync(InvoiceNetSuiteImportCreditMemoItemMappingGetAllQuery query, CancellationToken cancellationToken = default);
	Task<IEnumerable<InvoiceNetSuiteImportCreditMemoItemMappingModel>> HandleAsync(InvoiceNetSuiteImportCreditMemoItemMappingGetAllFromCacheQuery query, CancellationToken cancellationToken = default);
	/// <summary>
	/// This pair returns ChargifyProductComponentMappingModel, the type also read by
	/// IChargifyProductComponentMappingReader.
	/// </summary>
	Task<IEnumerable<ChargifyProductComponentMappingModel>> HandleAsync(ChargifyProductComponentMappingGetAllQuery query, CancellationToken cancellationToken = default);
	Task<IEnumerable<ChargifyProductComponentMappingModel>> HandleAsync(ChargifyProductComponentMappingGetAllFromCacheQuery query, CancellationToken cancellationToken = default);
}
