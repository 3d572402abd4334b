/*
 * Storage-facing readers used by invoice import. One reads import records by id or as a page. The
 * rest each load a whole mapping set through methods that take only a cancellation token, so they
 * have no filter or paging parameters and return an IEnumerable.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Models;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Queries;

namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Infrastructure;

public interface IInvoiceNetSuiteImportReader
{
	Task<InvoiceNetSuiteImportModel?> HandleAsync(InvoiceNetSuiteImportGetByIdQuery query, CancellationToken cancellationToken = default);
	Task<PagedResult<InvoiceNetSuiteImportModel>> HandleAsync(InvoiceNetSuiteImportGetAllQuery query, CancellationToken cancellationToken = default);
}

public interface IInvoiceNetSuiteImportBaseItemMappingReader
{
	Task<IEnumerable<InvoiceNetSuiteImportItemMappingModel>> GetAllAsync(CancellationToken cancellationToken = default);
}

public interface IInvoiceNetSuiteImportLocationMappingReader
{
	Task<IEnumerable<InvoiceNetSuiteImportLocationMappingModel>> GetAllAsync(CancellationToken cancellationToken = default);
}

/// <summary>
/// Unlike the other mapping readers, this one holds two sets: class-to-software-product mappings
/// and class-to-physical-product mappings, each behind its own method.
/// </summary>
public interface IInvoiceNetSuiteImportProductClassMappingReader
{
	Task<IEnumerable<InvoiceNetSuiteImportClassSoftwareProductMappingModel>> GetAllClassSoftwareProudctMappingsAsync(CancellationToken cancellationToken = default);
	Task<IEnumerable<InvoiceNetSuiteImportClassPhysicalProductMappingModel>> GetAllClassPhysicalProudctMappingsAsync(CancellationToken cancellationToken = default);
}

public interface IInvoiceNetSuiteImportShippingMethodMappingReader
{
	Task<IEnumerable<InvoiceNetSuiteImportShippingMethodMappingModel>> GetAllAsync(CancellationToken cancellationToken = default);
}

public interface IInvoiceNetSuiteImportCreditMemoItemMappingReader
{
	Task<IEnumerable<InvoiceNetSuiteImportCreditMemoItemMappingModel>> GetAllAsync(CancellationToken cancellationToken = default);
}

/// <summary>
/// Has the same GetAllAsync shape as the other mapping readers but returns product-component
/// mappings as ChargifyProductComponentMappingModel.
/// </summary>
public interface IChargifyProductComponentMappingReader
{
	Task<IEnumerable<ChargifyProductComponentMappingModel>> GetAllAsync(CancellationToken cancellationToken = default);
}
