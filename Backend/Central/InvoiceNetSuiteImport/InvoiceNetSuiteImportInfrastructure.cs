using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Aggregate;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Commands;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Infrastructure;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Models;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Queries;
using Backend.Central.SetupOrchestration;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Central.InvoiceNetSuiteImport;

public class InvoiceNetSuiteImportReader : IInvoiceNetSuiteImportReader
{
    private readonly CentralStore store;

    public InvoiceNetSuiteImportReader(CentralStore store)
    {
        this.store = store;
    }

    public Task<InvoiceNetSuiteImportModel?> HandleAsync(InvoiceNetSuiteImportGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(CentralPage.GetOrNull<InvoiceNetSuiteImportModel>(store, query));

    public Task<PagedResult<InvoiceNetSuiteImportModel>> HandleAsync(InvoiceNetSuiteImportGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(CentralPage.Find<InvoiceNetSuiteImportModel>(store, query));
}

/// <summary>
/// The NetSuite-to-Chargify mapping tables of the invoice import, kept as settings under Central:InvoiceNetSuiteImport
/// (ItemMappings, LocationMappings, ClassSoftwareProductMappings, ClassPhysicalProductMappings, ShippingMethodMappings,
/// CreditMemoItemMappings, ProductComponentMappings); a table left unset is empty.
/// </summary>
public class InvoiceNetSuiteImportMappings : IInvoiceNetSuiteImportBaseItemMappingReader, IInvoiceNetSuiteImportLocationMappingReader,
    IInvoiceNetSuiteImportProductClassMappingReader, IInvoiceNetSuiteImportShippingMethodMappingReader,
    IInvoiceNetSuiteImportCreditMemoItemMappingReader, IChargifyProductComponentMappingReader
{
    private readonly IConfiguration configuration;

    public InvoiceNetSuiteImportMappings(IConfiguration configuration)
    {
        this.configuration = configuration;
    }

    private Task<IEnumerable<T>> Table<T>(string name) =>
        Task.FromResult<IEnumerable<T>>(configuration.GetSection($"Central:InvoiceNetSuiteImport:{name}").Get<List<T>>() ?? new List<T>());

    Task<IEnumerable<InvoiceNetSuiteImportItemMappingModel>> IInvoiceNetSuiteImportBaseItemMappingReader.GetAllAsync(CancellationToken cancellationToken) =>
        Table<InvoiceNetSuiteImportItemMappingModel>("ItemMappings");

    Task<IEnumerable<InvoiceNetSuiteImportLocationMappingModel>> IInvoiceNetSuiteImportLocationMappingReader.GetAllAsync(CancellationToken cancellationToken) =>
        Table<InvoiceNetSuiteImportLocationMappingModel>("LocationMappings");

    public Task<IEnumerable<InvoiceNetSuiteImportClassSoftwareProductMappingModel>> GetAllClassSoftwareProudctMappingsAsync(CancellationToken cancellationToken = default) =>
        Table<InvoiceNetSuiteImportClassSoftwareProductMappingModel>("ClassSoftwareProductMappings");

    public Task<IEnumerable<InvoiceNetSuiteImportClassPhysicalProductMappingModel>> GetAllClassPhysicalProudctMappingsAsync(CancellationToken cancellationToken = default) =>
        Table<InvoiceNetSuiteImportClassPhysicalProductMappingModel>("ClassPhysicalProductMappings");

    Task<IEnumerable<InvoiceNetSuiteImportShippingMethodMappingModel>> IInvoiceNetSuiteImportShippingMethodMappingReader.GetAllAsync(CancellationToken cancellationToken) =>
        Table<InvoiceNetSuiteImportShippingMethodMappingModel>("ShippingMethodMappings");

    Task<IEnumerable<InvoiceNetSuiteImportCreditMemoItemMappingModel>> IInvoiceNetSuiteImportCreditMemoItemMappingReader.GetAllAsync(CancellationToken cancellationToken) =>
        Table<InvoiceNetSuiteImportCreditMemoItemMappingModel>("CreditMemoItemMappings");

    Task<IEnumerable<ChargifyProductComponentMappingModel>> IChargifyProductComponentMappingReader.GetAllAsync(CancellationToken cancellationToken) =>
        Table<ChargifyProductComponentMappingModel>("ProductComponentMappings");
}

public class InvoiceNetSuiteImportRepository : AggregateRepository<InvoiceNetSuiteImportIdentifier, InvoiceNetSuiteImportAggregate, InvoiceNetSuiteImportModel>, IInvoiceNetSuiteImportRepository
{
    public InvoiceNetSuiteImportRepository(CentralStore store)
        : base(store)
    {
    }
}
