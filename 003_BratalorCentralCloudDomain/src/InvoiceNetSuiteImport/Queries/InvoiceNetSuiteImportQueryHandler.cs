/*
 * Answers invoice NetSuite import queries by delegating to injected readers and Chargify web
 * clients, with a cached variant for each mapping list. Results from get-by-id and get-all pass
 * through InvoiceNetSuiteImportPropertyCalculator before they are returned. The item and credit
 * memo mapping queries page through every Chargify product family, then through every product and
 * component in each family, and attach Chargify ids to mappings by matching handles. Each
 * FromCache query calls ICache.GetOrAddAsync with a fixed key and a lambda that builds and runs
 * the matching uncached query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Chargify.Domain.Component;
using Bratalor.Chargify.Domain.Product;
using Bratalor.Chargify.Domain.ProductFamily;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.CalculatedProperties;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Infrastructure;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Models;
using Bratalor.Chargify.Domain.Component.Queries;
using Bratalor.Chargify.Domain.Product.Queries;
using Bratalor.Chargify.Domain.ProductFamily.Queries;
using Bratalor.Chargify.Domain.Component.Models;
using Bratalor.Chargify.Domain.Product.Models;
using Bratalor.Chargify.Domain.ProductFamily.Models;

namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Queries;

public class InvoiceNetSuiteImportQueryHandler : IInvoiceNetSuiteImportQueryHandler
{
    private readonly IInvoiceNetSuiteImportReader reader;
    private readonly IInvoiceNetSuiteImportBaseItemMappingReader baseItemMappingReader;
    private readonly IInvoiceNetSuiteImportCreditMemoItemMappingReader creditMemoItemMappingReader;
    /// <summary>
    /// Shared by every FromCache handler; each one uses its own string key, so two handlers given
    /// the same key would read each other's entries.
    /// </summary>
    private readonly ICache cache;
    private readonly IComponentWebClient componentWebClient;
    private readonly IProductFamilyWebClient productFamilyWebClient;
    private readonly IProductWebClient productWebClient;
    private readonly IInvoiceNetSuiteImportShippingMethodMappingReader invoiceNetSuiteImportShippingMethodMappingReader;
    private readonly IInvoiceNetSuiteImportLocationMappingReader invoiceNetSuiteImportLocationMappingReader;
    /// <summary>
    /// Despite the field name, this is the product class mapping reader, and it serves both the
    /// software and the physical class mapping queries.
    /// </summary>
    private readonly IInvoiceNetSuiteImportProductClassMappingReader invoiceNetSuiteImportItemClassMappingReader;
    private readonly IChargifyProductComponentMappingReader chargifyProductComponentMappingReader;

    /// <summary>
    /// Stores each dependency as given; no argument is checked for null, so a missing dependency
    /// fails only when a handler that uses it runs.
    /// </summary>
    public InvoiceNetSuiteImportQueryHandler(IInvoiceNetSuiteImportReader reader, IInvoiceNetSuiteImportBaseItemMappingReader baseItemMappingReader, IInvoiceNetSuiteImportCreditMemoItemMappingReader creditMemoItemMappingReader, ICache cache, IComponentWebClient componentWebClient, IProductFamilyWebClient productFamilyWebClient, IProductWebClient productWebClient, IInvoiceNetSuiteImportShippingMethodMappingReader invoiceNetSuiteImportShippingMethodMappingReader, IInvoiceNetSuiteImportLocationMappingReader invoiceNetSuiteImportLocationMappingReader, IInvoiceNetSuiteImportProductClassMappingReader invoiceNetSuiteImportItemClassMappingReader, IChargifyProductComponentMappingReader chargifyProductComponentMappingReader)
    {
        this.reader = reader;
        this.baseItemMappingReader = baseItemMappingReader;
        this.creditMemoItemMappingReader = creditMemoItemMappingReader;
        this.cache = cache;
        this.componentWebClient = componentWebClient;
        this.productFamilyWebClient = productFamilyWebClient;
        this.productWebClient = productWebClient;
        this.invoiceNetSuiteImportShippingMethodMappingReader = invoiceNetSuiteImportShippingMethodMappingReader;
        this.invoiceNetSuiteImportLocationMappingReader = invoiceNetSuiteImportLocationMappingReader;
        this.invoiceNetSuiteImportItemClassMappingReader = invoiceNetSuiteImportItemClassMappingReader;
        this.chargifyProductComponentMappingReader = chargifyProductComponentMappingReader;
    }

    /// <summary>
    /// Looks up the Chargify product with the fixed handle pro_physical_products_only and returns
    /// its Id. Its only caller is the cached query further down, and it takes no cancellation
    /// token.
    /// </summary>
    private async Task<long> GetPhysicalProductsOnlyProductIdAsync()
    {
        var chargifyProduct = await productWebClient.HandleAsync(new ProductGetByHandleQuery
        {
            Handle = "pro_physical_products_only"
        }).ConfigureAwait(false);
        return chargifyProduct.Id;
    }

    /// <summary>
    /// Reads one import through the reader and passes it to the property calculator. Any return
    /// value from the calculator is ignored, so the same model object goes back to the caller.
    /// </summary>
    public async Task<InvoiceNetSuiteImportModel> HandleAsync(InvoiceNetSuiteImportGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        var invoiceNetSuiteImport = await reader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

        InvoiceNetSuiteImportPropertyCalculator.AddProperties(invoiceNetSuiteImport);

        return invoiceNetSuiteImport;
    }

    /// <summary>
    /// Runs the property calculator on each item of the page that was read and leaves the paging
    /// data from the reader untouched.
    /// </summary>
    public async Task<PagedResult<InvoiceNetSuiteImportModel>> HandleAsync(InvoiceNetSuiteImportGetAllQuery query, CancellationToken cancellationToken = default)
    {
        var results = await reader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

        // A null or empty Items list skips the calculator, and the page is returned as it was
        // read.
        if (results.Items != null && results.Items.Any())
        {
            foreach (var item in results.Items)
            {
                InvoiceNetSuiteImportPropertyCalculator.AddProperties(item);
            }
        }

        return results;
    }

    /// <summary>
    /// Attaches Chargify ids to the base item mappings. It reads all product families, then all
    /// products and components of those families, indexes products and components by handle, and
    /// sets ids on each mapping whose ChargifyHandle matches. Each call makes at least one family
    /// request plus at least one product request and one component request per family, which makes
    /// the cached query below the cheaper path.
    /// </summary>
    public async Task<IEnumerable<InvoiceNetSuiteImportItemMappingModel>> HandleAsync(InvoiceNetSuiteImportItemMappingGetAllQuery query, CancellationToken cancellationToken = default)
    {
        var chargifyProductFamilyIds = await GetAllChargifyProductFamilyIdsAsync().ConfigureAwait(false);
        var chargifyProducts = await GetAllChargifyProductsAsync(chargifyProductFamilyIds).ConfigureAwait(false);
        var chargifyComponents = await GetAllChargifyComponentsAsync(chargifyProductFamilyIds).ConfigureAwait(false);
        // Products and components without a handle are dropped before indexing. ToDictionary
        // throws ArgumentException if two entries share a handle, and because archived entries are
        // fetched, they take part in that check.
        var chargifyProductDictionary = chargifyProducts.Where(p => !string.IsNullOrEmpty(p.Handle)).ToDictionary(p => p.Handle);
        var chargifyComponentDictionary = chargifyComponents.Where(c => !string.IsNullOrEmpty(c.Handle)).ToDictionary(c => c.Handle);
        // The mapping models read here are changed in place and returned; a mapping with no
        // matching handle keeps whatever ids it was read with.
        var itemMappings = await baseItemMappingReader.GetAllAsync(cancellationToken).ConfigureAwait(false);

        foreach (var itemMapping in itemMappings)
        {
            // One handle can match both dictionaries; for example, handle h found as a product and
            // as a component sets ChargifyProductId and ChargifyComponentId from the two entries.
            if (!string.IsNullOrEmpty(itemMapping.ChargifyHandle))
            {
                if (chargifyProductDictionary.ContainsKey(itemMapping.ChargifyHandle))
                {
                    itemMapping.ChargifyProductId = chargifyProductDictionary[itemMapping.ChargifyHandle].Id;
                }
                if (chargifyComponentDictionary.ContainsKey(itemMapping.ChargifyHandle))
                {
                    itemMapping.ChargifyComponentId = chargifyComponentDictionary[itemMapping.ChargifyHandle].Id;
                }
            }
        }

        return itemMappings;
    }

    /// <summary>
    /// Stores the result of the uncached item mapping query under a fixed key, with an expiry a
    /// hundred years after the call. The lambda captures this call's cancellation token and passes
    /// it to the uncached query.
    /// </summary>
    public async Task<IEnumerable<InvoiceNetSuiteImportItemMappingModel>> HandleAsync(InvoiceNetSuiteImportItemMappingGetAllFromCacheQuery query, CancellationToken cancellationToken = default)
    {
        return await cache.GetOrAddAsync("invoicenetsuiteimports.itemmappings", () => HandleAsync(new InvoiceNetSuiteImportItemMappingGetAllQuery(), cancellationToken), DateTimeOffset.UtcNow.AddYears(100)).ConfigureAwait(false);
    }

    /// <summary>
    /// Passes straight through to the shipping method mapping reader, with no Chargify lookup.
    /// </summary>
    public async Task<IEnumerable<InvoiceNetSuiteImportShippingMethodMappingModel>> HandleAsync(InvoiceNetSuiteImportShippingMethodMappingGetAllQuery query, CancellationToken cancellationToken = default)
    {
        var shippingItemMappings = await invoiceNetSuiteImportShippingMethodMappingReader.GetAllAsync(cancellationToken).ConfigureAwait(false);
        return shippingItemMappings;
    }

    /// <summary>
    /// Cached form of the shipping method query, under its own key and with the same hundred-year
    /// expiry.
    /// </summary>
    public async Task<IEnumerable<InvoiceNetSuiteImportShippingMethodMappingModel>> HandleAsync(InvoiceNetSuiteImportShippingMethodMappingGetAllFromCacheQuery query, CancellationToken cancellationToken = default)
    {
        var shippingItemMappings = await cache.GetOrAddAsync("invoicenetsuiteimports.shippingmethodmappings", () => HandleAsync(new InvoiceNetSuiteImportShippingMethodMappingGetAllQuery(), cancellationToken), DateTimeOffset.UtcNow.AddYears(100)).ConfigureAwait(false);
        return shippingItemMappings;
    }

    /// <summary>
    /// Returns an empty list, never null, when no families come back; every result page is read,
    /// following the continuation token until it is null.
    /// </summary>
    private async Task<IEnumerable<long>> GetAllChargifyProductFamilyIdsAsync()
    {
        var ids = new List<long>();
        string? continuationToken = null;
        while (true)
        {
            // No MaxItemCount is set here, unlike the product and component queries, so the page
            // size is the client's default; the token from the previous page requests the next
            // one.
            var results = await productFamilyWebClient.HandleAsync(new ProductFamilyGetAllQuery
            {
                PageParameters = new()
                {
                    ContinuationToken = continuationToken
                }
            }).ConfigureAwait(false);
            if (results.Items != null && results.Items.Any())
            {
                ids.AddRange(results.Items.Select(i => i.Id));
            }
            // Only a null token ends the loop, so any non-null token, even on a page with no
            // items, leads to another request.
            if (results.ContinuationToken == null)
            {
                break;
            }
            continuationToken = results.ContinuationToken;
        }
        return ids;
    }

    /// <summary>
    /// Pages through the products of each family in turn, at most 100 per request and including
    /// archived ones. The result keeps family order, then page order.
    /// </summary>
    private async Task<IEnumerable<ProductModel>> GetAllChargifyProductsAsync(IEnumerable<long> chargifyProductFamilyIds)
    {
        var products = new List<ProductModel>();
        foreach (var chargifyProductFamilyId in chargifyProductFamilyIds)
        {
            // The token is reset for each family, so paging starts fresh per family and a token
            // from one family is never sent with another.
            string? continuationToken = null;
            while (true)
            {
                var results = await productWebClient.HandleAsync(new ProductGetAllQuery
                {
                    ProductFamilyId = chargifyProductFamilyId,
                    IncludeArchived = true,
                    PageParameters = new()
                    {
                        MaxItemCount = 100,
                        ContinuationToken = continuationToken
                    }
                }).ConfigureAwait(false);
                if (results.Items != null && results.Items.Any())
                {
                    products.AddRange(results.Items);
                }
                if (results.ContinuationToken == null)
                {
                    break;
                }
                continuationToken = results.ContinuationToken;
            }
        }
        return products;
    }

    /// <summary>
    /// Pages the same way as the product fetch, but each product family id is sent as
    /// ComponentFamilyId, so components are looked up per product family.
    /// </summary>
    private async Task<IEnumerable<ComponentModel>> GetAllChargifyComponentsAsync(IEnumerable<long> chargifyProductFamilyIds)
    {
        var components = new List<ComponentModel>();
        foreach (var chargifyProductFamilyId in chargifyProductFamilyIds)
        {
            string? continuationToken = null;
            while (true)
            {
                var results = await componentWebClient.HandleAsync(new ComponentGetAllQuery
                {
                    ComponentFamilyId = chargifyProductFamilyId,
                    IncludeArchived = true,
                    PageParameters = new()
                    {
                        MaxItemCount = 100,
                        ContinuationToken = continuationToken
                    }
                }).ConfigureAwait(false);
                if (results.Items != null && results.Items.Any())
                {
                    components.AddRange(results.Items);
                }
                if (results.ContinuationToken == null)
                {
                    break;
                }
                continuationToken = results.ContinuationToken;
            }
        }
        return components;
    }

    /// <summary>
    /// Caches the product id under a key without the invoicenetsuiteimports prefix that the other
    /// keys carry. The cancellationToken parameter is not passed to the lookup.
    /// </summary>
    public async Task<long> HandleAsync(InvoiceNetSuiteImportGetPhysicalProductsOnlyProductIdFromCacheQuery query, CancellationToken cancellationToken = default)
    {
        return await cache.GetOrAddAsync("physicalproductsonlyproductid", () => GetPhysicalProductsOnlyProductIdAsync(), DateTimeOffset.UtcNow.AddYears(100)).ConfigureAwait(false);
    }

    /// <summary>
    /// Passes straight through to the location mapping reader.
    /// </summary>
    public async Task<IEnumerable<InvoiceNetSuiteImportLocationMappingModel>> HandleAsync(InvoiceNetSuiteImportLocationMappingGetAllQuery query, CancellationToken cancellationToken = default)
    {
        var invoiceNetSuiteImportLocationMappings = await invoiceNetSuiteImportLocationMappingReader.GetAllAsync(cancellationToken).ConfigureAwait(false);
        return invoiceNetSuiteImportLocationMappings;
    }

    /// <summary>
    /// Cached form of the location mapping query, under its own key and with the same hundred-year
    /// expiry.
    /// </summary>
    public async Task<IEnumerable<InvoiceNetSuiteImportLocationMappingModel>> HandleAsync(InvoiceNetSuiteImportLocationMappingGetAllFromCacheQuery query, CancellationToken cancellationToken = default)
    {
        var invoiceNetSuiteImportLocationMappings = await cache.GetOrAddAsync("invoicenetsuiteimports.locationmappings", () => HandleAsync(new InvoiceNetSuiteImportLocationMappingGetAllQuery(), cancellationToken), DateTimeOffset.UtcNow.AddYears(100)).ConfigureAwait(false);
        return invoiceNetSuiteImportLocationMappings;
    }

    /// <summary>
    /// Reads the software class mappings from the product class mapping reader and returns them
    /// unchanged.
    /// </summary>
    public async Task<IEnumerable<InvoiceNetSuiteImportClassSoftwareProductMappingModel>> HandleAsync(InvoiceNetSuiteImportClassSoftwareProductMappingGetAllQuery query, CancellationToken cancellationToken = default)
    {
        var invoiceNetSuiteImportItemClassMappings = await invoiceNetSuiteImportItemClassMappingReader.GetAllClassSoftwareProudctMappingsAsync(cancellationToken).ConfigureAwait(false);
        return invoiceNetSuiteImportItemClassMappings;
    }

    /// <summary>
    /// Cached form of the software class mapping query, with the same hundred-year expiry.
    /// </summary>
    public async Task<IEnumerable<InvoiceNetSuiteImportClassSoftwareProductMappingModel>> HandleAsync(InvoiceNetSuiteImportClassSoftwareProductMappingGetAllFromCacheQuery query, CancellationToken cancellationToken = default)
    {
        var invoiceNetSuiteImportItemClassMappings = await cache.GetOrAddAsync("invoicenetsuiteimports.classsoftwareproductmappings", () => HandleAsync(new InvoiceNetSuiteImportClassSoftwareProductMappingGetAllQuery(), cancellationToken), DateTimeOffset.UtcNow.AddYears(100)).ConfigureAwait(false);
        return invoiceNetSuiteImportItemClassMappings;
    }

    /// <summary>
    /// Reads the physical class mappings from the same product class mapping reader as the software
    /// query.
    /// </summary>
    public async Task<IEnumerable<InvoiceNetSuiteImportClassPhysicalProductMappingModel>> HandleAsync(InvoiceNetSuiteImportClassPhysicalProductMappingGetAllQuery query, CancellationToken cancellationToken = default)
    {
        var invoiceNetSuiteImportItemClassMappings = await invoiceNetSuiteImportItemClassMappingReader.GetAllClassPhysicalProudctMappingsAsync(cancellationToken).ConfigureAwait(false);
        return invoiceNetSuiteImportItemClassMappings;
    }

    /// <summary>
    /// Cached form of the physical class mapping query, with a key separate from the software one.
    /// </summary>
    public async Task<IEnumerable<InvoiceNetSuiteImportClassPhysicalProductMappingModel>> HandleAsync(InvoiceNetSuiteImportClassPhysicalProductMappingGetAllFromCacheQuery query, CancellationToken cancellationToken = default)
    {
        var invoiceNetSuiteImportItemClassMappings = await cache.GetOrAddAsync("invoicenetsuiteimports.classphysicalproductmappings", () => HandleAsync(new InvoiceNetSuiteImportClassPhysicalProductMappingGetAllQuery(), cancellationToken), DateTimeOffset.UtcNow.AddYears(100)).ConfigureAwait(false);
        return invoiceNetSuiteImportItemClassMappings;
    }
    /// <summary>
    /// Does the same enrichment as the base item mapping query, but over the credit memo item
    /// mappings. Chargify families, products and components are fetched again here rather than
    /// shared with that query, so each uncached call repeats the full set of requests.
    /// </summary>
    public async Task<IEnumerable<InvoiceNetSuiteImportCreditMemoItemMappingModel>> HandleAsync(InvoiceNetSuiteImportCreditMemoItemMappingGetAllQuery query, CancellationToken cancellationToken = default)
    {
        var chargifyProductFamilyIds = await GetAllChargifyProductFamilyIdsAsync().ConfigureAwait(false);
        var chargifyProducts = await GetAllChargifyProductsAsync(chargifyProductFamilyIds).ConfigureAwait(false);
        var chargifyComponents = await GetAllChargifyComponentsAsync(chargifyProductFamilyIds).ConfigureAwait(false);
        // The same duplicate-handle rule applies: two products or two components with one handle
        // make ToDictionary throw before any mapping is read.
        var chargifyProductDictionary = chargifyProducts.Where(p => !string.IsNullOrEmpty(p.Handle)).ToDictionary(p => p.Handle);
        var chargifyComponentDictionary = chargifyComponents.Where(c => !string.IsNullOrEmpty(c.Handle)).ToDictionary(c => c.Handle);
        var itemMappings = await creditMemoItemMappingReader.GetAllAsync(cancellationToken).ConfigureAwait(false);

        foreach (var itemMapping in itemMappings)
        {
            if (!string.IsNullOrEmpty(itemMapping.ChargifyHandle))
            {
                if (chargifyProductDictionary.ContainsKey(itemMapping.ChargifyHandle))
                {
                    itemMapping.ChargifyProductId = chargifyProductDictionary[itemMapping.ChargifyHandle].Id;
                }
                if (chargifyComponentDictionary.ContainsKey(itemMapping.ChargifyHandle))
                {
                    itemMapping.ChargifyComponentId = chargifyComponentDictionary[itemMapping.ChargifyHandle].Id;
                }
            }
        }

        return itemMappings;
    }

    /// <summary>
    /// Caches the enriched credit memo mappings under a key separate from the base item mappings,
    /// so each list is built and stored on its own.
    /// </summary>
    public async Task<IEnumerable<InvoiceNetSuiteImportCreditMemoItemMappingModel>> HandleAsync(InvoiceNetSuiteImportCreditMemoItemMappingGetAllFromCacheQuery query, CancellationToken cancellationToken = default)
    {
        return await cache.GetOrAddAsync("invoicenetsuiteimports.creditmemoitemmappings", () => HandleAsync(new InvoiceNetSuiteImportCreditMemoItemMappingGetAllQuery(), cancellationToken), DateTimeOffset.UtcNow.AddYears(100)).ConfigureAwait(false);
    }

    /// <summary>
    /// Passes straight through to the Chargify product–component mapping reader.
    /// </summary>
    public async Task<IEnumerable<ChargifyProductComponentMappingModel>> HandleAsync(ChargifyProductComponentMappingGetAllQuery query, CancellationToken cancellationToken = default)
    {
        var chargifyComponentProductMappings = await chargifyProductComponentMappingReader.GetAllAsync(cancellationToken).ConfigureAwait(false);
        return chargifyComponentProductMappings;
    }

    /// <summary>
    /// Cached form of the product–component mapping query, with the same hundred-year expiry and a
    /// key of its own.
    /// </summary>
    public async Task<IEnumerable<ChargifyProductComponentMappingModel>> HandleAsync(ChargifyProductComponentMappingGetAllFromCacheQuery query, CancellationToken cancellationToken = default)
    {
        var chargifyComponentProductMappings = await cache.GetOrAddAsync("invoicenetsuiteimports.chargifyproductcomponentmappings", () => HandleAsync(new ChargifyProductComponentMappingGetAllQuery(), cancellationToken), DateTimeOffset.UtcNow.AddYears(100)).ConfigureAwait(false);
        return chargifyComponentProductMappings;
    }
}
