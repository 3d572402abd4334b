/*
 * Answers read requests about scans for an account by combining a scan reader with the query
 * handlers of many other aggregates, all injected through the constructor and held in read-only
 * fields. Single lookups validate their required ids and go to the reader. List requests either
 * return one page or walk every page into a single list. The detailed scan view loads the scan
 * first, then its client and result, and only then the catalog items that result names, checking
 * that every requested id came back. The preference methods load a client, a distributor and the
 * account's groups to offer scan options, count matching products and services, and trim the
 * client's last preferences to options that still exist.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Lucid.Cloud.Domain.Account.Queries;
using Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Queries;
using Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Queries;
using Bratalor.Lucid.Cloud.Domain.Biomarker.Models;
using Bratalor.Lucid.Cloud.Domain.Biomarker.Queries;
using Bratalor.Lucid.Cloud.Domain.Client;
using Bratalor.Lucid.Cloud.Domain.Client.Models;
using Bratalor.Lucid.Cloud.Domain.Client.Queries;
using Bratalor.Lucid.Cloud.Domain.Common;
using Bratalor.Lucid.Cloud.Domain.Common.Models;
using Bratalor.Lucid.Cloud.Domain.Distributor.Queries;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Models;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Queries;
using Bratalor.Lucid.Cloud.Domain.DistributorProductDescriptionSectionOption.Queries;
using Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Models;
using Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Queries;
using Bratalor.Lucid.Cloud.Domain.Indication.Models;
using Bratalor.Lucid.Cloud.Domain.Indication.Queries;
using Bratalor.Lucid.Cloud.Domain.Scan.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Scan.Models;
using Bratalor.Lucid.Cloud.Domain.ScanResult.Models;
using Bratalor.Lucid.Cloud.Domain.ScanResult.Queries;
using Bratalor.Lucid.Cloud.Domain.Service.Models;
using Bratalor.Lucid.Cloud.Domain.Service.Queries;
using Bratalor.Lucid.Cloud.Domain.System.Models;
using Bratalor.Lucid.Cloud.Domain.System.Queries;
using ClientGetByIdQuery = Bratalor.Lucid.Cloud.Domain.Client.Queries.ClientGetByIdQuery;

namespace Bratalor.Lucid.Cloud.Domain.Scan.Queries;

public class ScanQueryHandler : IScanQueryHandler
{
    /// <summary>
    /// Reader for stored scans. Every scan lookup in this class ends here, either directly or
    /// through the paging iterator; the other fields are query handlers for neighbouring
    /// aggregates.
    /// </summary>
    private readonly IScanReader scanReader;
    private readonly Lucid.Cloud.Domain.ScanResult.Queries.IScanResultQueryHandler      scanResultQueryHandler;
    private readonly Lucid.Cloud.Domain.Account.Queries.IAccountQueryHandler            accountQueryHandler;
    private readonly Lucid.Cloud.Domain.Client.Queries.IClientQueryHandler              clientQueryHandler;
    private readonly Lucid.Cloud.Domain.Biomarker.Queries.IBiomarkerQueryHandler        biomarkerQueryHandler;
    private readonly Lucid.Cloud.Domain.Distributor.Queries.IDistributorQueryHandler    distributorQueryHandler;
    private readonly Lucid.Cloud.Domain.DistributorProduct.Queries.IDistributorProductQueryHandler      distributorProductQueryHandler;
    private readonly Lucid.Cloud.Domain.Service.Queries.IServiceQueryHandler            serviceQueryHandler;
    private readonly Lucid.Cloud.Domain.EmotionalIndication.Queries.IEmotionalIndicationQueryHandler      emotionalIndicationQueryHandler;
    private readonly Lucid.Cloud.Domain.Indication.Queries.IIndicationQueryHandler      indicationQueryHandler;
    private readonly Lucid.Cloud.Domain.System.Queries.ISystemQueryHandler              systemQueryHandler;
    private readonly Lucid.Cloud.Domain.DistributorProductDescriptionSectionOption.Queries.IDistributorProductDescriptionSectionOptionQueryHandler distributorProductDescriptionSectionOptionQueryHandler;
    private readonly Lucid.Cloud.Domain.AccountProductGroup.Queries.IAccountProductGroupQueryHandler      accountProductGroupQueryHandler;
    private readonly Lucid.Cloud.Domain.AccountServiceGroup.Queries.IAccountServiceGroupQueryHandler      accountServiceGroupQueryHandler;

    /// <summary>
    /// Only stores each dependency in its field; no argument is checked, so a null passed here
    /// fails later, at the first method that uses that handler.
    /// </summary>
    public ScanQueryHandler(IScanReader ScanReader,
        Lucid.Cloud.Domain.ScanResult.Queries.IScanResultQueryHandler scanResultQueryHandler,
        Lucid.Cloud.Domain.Account.Queries.IAccountQueryHandler accountQueryHandler,
        Lucid.Cloud.Domain.Client.Queries.IClientQueryHandler clientQueryHandler,
        Lucid.Cloud.Domain.Biomarker.Queries.IBiomarkerQueryHandler biomarkerQueryHandler,
        Lucid.Cloud.Domain.Distributor.Queries.IDistributorQueryHandler distributorQueryHandler,
        Lucid.Cloud.Domain.DistributorProduct.Queries.IDistributorProductQueryHandler distributorProductQueryHandler,
        Lucid.Cloud.Domain.Service.Queries.IServiceQueryHandler serviceQueryHandler,
        Lucid.Cloud.Domain.EmotionalIndication.Queries.IEmotionalIndicationQueryHandler emotionalIndicationQueryHandler,
        Lucid.Cloud.Domain.Indication.Queries.IIndicationQueryHandler indicationQueryHandler,
        Lucid.Cloud.Domain.System.Queries.ISystemQueryHandler systemQueryHandler,
        Lucid.Cloud.Domain.DistributorProductDescriptionSectionOption.Queries.IDistributorProductDescriptionSectionOptionQueryHandler distributorProductDescriptionSectionOptionQueryHandler,
        Lucid.Cloud.Domain.AccountProductGroup.Queries.IAccountProductGroupQueryHandler accountProductGroupQueryHandler,
        Lucid.Cloud.Domain.AccountServiceGroup.Queries.IAccountServiceGroupQueryHandler accountServiceGroupQueryHandler)
    {
        scanReader = ScanReader;
        this.scanResultQueryHandler = scanResultQueryHandler;
        this.accountQueryHandler = accountQueryHandler;
        this.clientQueryHandler = clientQueryHandler;
        this.biomarkerQueryHandler = biomarkerQueryHandler;
        this.distributorQueryHandler = distributorQueryHandler;
        this.distributorProductQueryHandler = distributorProductQueryHandler;
        this.serviceQueryHandler = serviceQueryHandler;
        this.emotionalIndicationQueryHandler = emotionalIndicationQueryHandler;
        this.indicationQueryHandler = indicationQueryHandler;
        this.systemQueryHandler = systemQueryHandler;
        this.distributorProductDescriptionSectionOptionQueryHandler = distributorProductDescriptionSectionOptionQueryHandler;
        this.accountProductGroupQueryHandler = accountProductGroupQueryHandler;
        this.accountServiceGroupQueryHandler = accountServiceGroupQueryHandler;
    }

    /// <summary>
    /// Rejects a missing account id or scan id through the validator before the reader is asked for
    /// the scan.
    /// </summary>
    public async Task<ScanModel> HandleAsync(ScanGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.AccountId, "AccountId");
        RequiredStringValidator.Validate(query.Id, "Id");
        return await scanReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Finds the client's last scan and accepts it only if it was created within the last 24 hours
    /// of UTC time.
    /// </summary>
    public async Task<ScanSummaryModel> HandleAsync(ScanGetLastIn24HoursQuery query, CancellationToken cancellationToken = default)
    {
        var scan = await HandleAsync(new ScanGetLastQuery { AccountId = query.AccountId, ClientId = query.ClientId }, cancellationToken).ConfigureAwait(false);
        // The cutoff is now minus 24 hours. For example, at 12:00 UTC a scan created at 11:59 the
        // day before is older and throws, while one created exactly at 12:00 the day before
        // passes, because the test is strictly less than.
        if (scan.CreatedDate < DateTime.UtcNow.AddHours(-24))
        {
            throw new ObjectNotFoundException($"Scan with ClientId {query.ClientId} not found for the last 24 hours");
        }

        return scan;
    }

    /// <summary>
    /// Reads the client's scans through the single-item iterator and turns the one scan it yields
    /// into a summary with the static Map below. Other methods treat an ObjectNotFoundException
    /// from this call as meaning the client has no scans.
    /// </summary>
    public async Task<ScanSummaryModel> HandleAsync(ScanGetLastQuery query, CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.AccountId, "AccountId");
        RequiredStringValidator.Validate(query.ClientId, "ClientId");
        // One query object is shared by every page request. The delegate below only swaps its page
        // parameters before each reader call.
        var     getAllQuery = new ScanGetAllQuery { AccountId = query.AccountId, ClientId = query.ClientId };
        return Map(await AggregateReaderIterator.GetSingleAsync(async p =>
            {
                getAllQuery.PageParameters = p;
                return await scanReader.HandleAsync(getAllQuery, cancellationToken).ConfigureAwait(false);

            }, $"Scan with ClientId {query.ClientId} not found").ConfigureAwait(false));
    }
    
    /// <summary>
    /// A paged query returns the reader's single page with its continuation token. A non-paged
    /// query sets the token to null and gathers the ids from every page into one list.
    /// </summary>
    public async Task<PagedResult<string>> HandleAsync(ScanGetAllClientIdsQuery query, CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.AccountId, "AccountId");
        return (query.Paged)
            ? await scanReader.HandleAsync(query, cancellationToken).ConfigureAwait(false)
            : new PagedResult<string>
            {
                ContinuationToken = null,
                Items = await AggregateReaderIterator
                    .GetAllAsync(async page =>
                    {
                        // This writes into the caller's own query object, so after the call its
                        // PageParameters hold the last page that was requested.
                        query.PageParameters = page;
                        return await scanReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
                    }, 1000).ConfigureAwait(false)
            };
    }

    /// <summary>
    /// Works the same way as the client id listing: one page with its token when Paged is set,
    /// otherwise every page merged and a null token.
    /// </summary>
    public async Task<PagedResult<ScanModel>> HandleAsync(ScanGetAllQuery query, CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.AccountId, "AccountId");
        return (query.Paged)
            ? await scanReader.HandleAsync(query, cancellationToken).ConfigureAwait(false)
            : new PagedResult<ScanModel>
            {
                ContinuationToken = null,
                Items = await AggregateReaderIterator
                    .GetAllAsync(async page =>
                    {
                        query.PageParameters = page;
                        return await scanReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
                    }, 1000).ConfigureAwait(false)
            };
    }

    /// <summary>
    /// Reuses the scan listing above, so the same paging rules apply, and shrinks each scan to a
    /// summary. The continuation token is passed through unchanged.
    /// </summary>
    public async Task<PagedResult<ScanSummaryModel>> HandleAsync(ScanGetAllSummariesQuery query, CancellationToken cancellationToken = default)
    {
        var result = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);

        // If the listing returns null Items, the null-conditional keeps Items null instead of
        // producing an empty list.
        return new PagedResult<ScanSummaryModel>
        {
            ContinuationToken = result.ContinuationToken, 
            Items = result.Items?.Select(Map).ToList()
        };
    }

    /// <summary>
    /// Builds the detailed view step by step. Later steps read ids from earlier ones: the client id
    /// comes from the scan, the item ids come from the scan result, and the option and indication
    /// ids come from the loaded products and services. Moving a step ahead of the step it reads
    /// from leaves its ids empty or null.
    /// </summary>
    public async Task<ScanWithDetailsModel> HandleAsync(ScanGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.AccountId, "AccountId");
        RequiredStringValidator.Validate(query.Id, "Id");

        // The scan goes first because the client lookup below needs its ClientId.
        var scanWithDetails      = new ScanWithDetailsModel
        {
            Scan = await HandleAsync(new ScanGetByIdQuery { AccountId = query.AccountId, Id = query.Id }, cancellationToken).ConfigureAwait(false),
        };

        var account = await accountQueryHandler.HandleAsync(new AccountGetByIdQuery { Id = query.AccountId }, cancellationToken).ConfigureAwait(false);
        // The account is cut down to the parts a scan report uses, through
        // MapToScanAccountSummary.
        scanWithDetails.Account = MapToScanAccountSummary(account);

        scanWithDetails.Client = await clientQueryHandler.HandleAsync(new ClientGetSummaryByIdQuery { AccountId = query.AccountId, Id = scanWithDetails.Scan.ClientId }, cancellationToken).ConfigureAwait(false);

        // The scan result is looked up with the scan's own id, so a scan and its result share one
        // id within the account.
        scanWithDetails.ScanResult = await scanResultQueryHandler.HandleAsync(new ScanResultGetByIdQuery { AccountId = query.AccountId, Id = query.Id }, cancellationToken).ConfigureAwait(false);

        // Each catalog section is only queried when the result lists entries for it; otherwise
        // that property of the view stays unset.
        if (scanWithDetails.ScanResult.Biomarkers != null && scanWithDetails.ScanResult.Biomarkers.Any())
        {
            var biomarkerIds = scanWithDetails.ScanResult.Biomarkers.Select(x => x.Id).ToList();
            scanWithDetails.Biomarkers = (await biomarkerQueryHandler
                .HandleAsync(new BiomarkerGetAllSummariesQuery { Query = new BiomarkerGetAllQuery { Paged = false, Ids = biomarkerIds, Language = query.Language } }, cancellationToken)
                .ConfigureAwait(false))
                .Items;
            // If any biomarker id from the result is absent from the loaded summaries, this throws
            // ObjectNotFoundException and the whole request fails.
            ValidateIds(biomarkerIds, scanWithDetails.Biomarkers?.Select(b => b.Id)?.ToList(), "Biomarker");
        }

        if (scanWithDetails.ScanResult.Products != null && scanWithDetails.ScanResult.Products.Any())
        {
            var productIds = scanWithDetails.ScanResult.Products.Select(x => x.Id).ToList();
            // Products are read from the distributor stored in the result's preferences, so a
            // result that lists products must carry preferences with a distributor id.
            var products = (await distributorProductQueryHandler
                .HandleAsync(new DistributorProductGetAllQuery { DistributorId = scanWithDetails.ScanResult.Preferences.DistributorId, Paged = false, Ids = productIds, Language = query.Language}, cancellationToken)
                .ConfigureAwait(false))
                .Items;

            // Full product models are reduced to scan summaries, which keep their description
            // sections and indication ids for the steps below.
            scanWithDetails.Products = products?.Select(p => this.Map(p)).ToList();
            ValidateIds(productIds, scanWithDetails.Products?.Select(b => b.Id)?.ToList(), "Product");
        }

        // Collects the description section ids of all loaded products and removes duplicates. The
        // result is null when no products were loaded, and empty when none of them has sections.
        var productDescriptionSectionOptionIds = scanWithDetails.Products?.Where(p => p.DescriptionSections != null &&
                p.DescriptionSections.Any())
            .SelectMany(p => p.DescriptionSections?.Select(d => d.Id))
            .Distinct()
            .ToList();

        if (productDescriptionSectionOptionIds != null && productDescriptionSectionOptionIds.Any())
        {
            // Options are fetched once for the distinct ids and in the request language, and then
            // checked like the other sections.
            scanWithDetails.ProductDescriptionSectionOptions = await distributorProductDescriptionSectionOptionQueryHandler.HandleAsync(new DistributorProductDescriptionSectionOptionGetAllQuery{ Ids = productDescriptionSectionOptionIds, Language = query.Language}, cancellationToken).ConfigureAwait(false);
            ValidateIds(productDescriptionSectionOptionIds, scanWithDetails.ProductDescriptionSectionOptions?.Select(b => b.Id)?.ToList(), "ProductDescriptionSectionOption");
        }

        if (scanWithDetails.ScanResult.Services != null && scanWithDetails.ScanResult.Services.Any())
        {
            var serviceIds = scanWithDetails.ScanResult.Services.Select(x => x.Id).ToList();
            var services = (await serviceQueryHandler
                .HandleAsync(new ServiceGetAllQuery { Paged = false, Ids = serviceIds, Language = query.Language}, cancellationToken)
                .ConfigureAwait(false))
                .Items;

            // Services are reduced the same way as products, keeping their indication and
            // emotional indication ids.
            scanWithDetails.Services = services?.Select(s => this.Map(s)).ToList();
            ValidateIds(serviceIds, scanWithDetails.Services?.Select(b => b.Id)?.ToList(), "Service");
        }

        if (scanWithDetails.ScanResult.Systems != null && scanWithDetails.ScanResult.Systems.Any())
        {
            var systemIds = scanWithDetails.ScanResult.Systems.Select(x => x.Id).ToList();
            // Systems use the summaries form of the query, so no extra mapping step is needed
            // here.
            scanWithDetails.Systems = (await systemQueryHandler
                .HandleAsync(new SystemGetAllSummariesQuery { Query = new SystemGetAllQuery { Paged = false, Ids = systemIds, Language = query.Language } }, cancellationToken)
                .ConfigureAwait(false))
                .Items;
            ValidateIds(systemIds, scanWithDetails.Systems?.Select(b => b.Id)?.ToList(), "System");
        }

        // The indication ids are the union of those on both products and services, so this has to
        // run after both lists are loaded. The helper returns an empty set rather than null.
        var indicationIds = GetIndicationIds(scanWithDetails.Products, scanWithDetails.Services);
        if (indicationIds != null && indicationIds.Any())
        {
            scanWithDetails.Indications = (await indicationQueryHandler
                .HandleAsync(new IndicationGetAllSummariesQuery { Query = new IndicationGetAllQuery { Paged = false, Ids = indicationIds.ToList(), Language = query.Language } }, cancellationToken)
                .ConfigureAwait(false))
                .Items;
            ValidateIds(indicationIds, scanWithDetails.Indications?.Select(b => b.Id)?.ToList(), "Indication");
        }
        
        // Emotional indications are gathered and checked the same way as indications, from the
        // same two lists.
        var emotionalIndicationIds = GetEmotionalIndicationIds(scanWithDetails.Products, scanWithDetails.Services);
        if (emotionalIndicationIds != null && emotionalIndicationIds.Any())
        {
            scanWithDetails.EmotionalIndications = (await emotionalIndicationQueryHandler
                .HandleAsync(new EmotionalIndicationGetAllSummariesQuery { Query = new EmotionalIndicationGetAllQuery { Paged = false, Ids = emotionalIndicationIds.ToList(), Language = query.Language } }, cancellationToken)
                .ConfigureAwait(false))
                .Items;
            ValidateIds(emotionalIndicationIds, scanWithDetails.EmotionalIndications?.Select(b => b.Id)?.ToList(), "EmotionalIndication");
        }

        return scanWithDetails;
    }

    /// <summary>
    /// Throws ObjectNotFoundException for the first requested id missing from the returned ids. For
    /// example, requested [a, b] with returned [a] throws "Product b not found". Extra returned ids
    /// and duplicates are ignored, and a null returned list counts as empty.
    /// </summary>
    private void ValidateIds(IEnumerable<string> ids, IEnumerable<string>? idsReturned, string aggregateName)
    {
        // With nothing requested there is nothing to check, so a null or empty id list always
        // passes.
        if (ids == null || !ids.Any())
        {
            return;
        }

        var idReturnedHashSet = new HashSet<string>();
        if (idsReturned != null)
        {
            idReturnedHashSet.UnionWith(idsReturned);
        }

        foreach (var id in ids)
        {
            if (!idReturnedHashSet.Contains(id))
            {
                throw new ObjectNotFoundException($"{aggregateName} {id} not found");
            }
        }
    }

    /// <summary>
    /// Merges the indication ids of the products and services into one set, skipping items whose
    /// list is null. For example, {i1, i2} and {i2, i3} give {i1, i2, i3}. It never returns null.
    /// </summary>
    private IEnumerable<string> GetIndicationIds(IEnumerable<ScanDistributorProductSummaryModel>? products, IEnumerable<ScanServiceSummaryModel>? services)
    {
        var indicationIds = new HashSet<string>();
        if (products != null)
        {
            indicationIds.UnionWith(products
                .Where(p => p.IndicationIds != null)
                .SelectMany(p => p.IndicationIds));
        }
        if (services != null)
        {
            indicationIds.UnionWith(services
                .Where(s => s.IndicationIds != null)
                .SelectMany(s => s.IndicationIds));
        }
        return indicationIds;
    }
    
    /// <summary>
    /// Same merge as GetIndicationIds, but over the emotional indication ids.
    /// </summary>
    private IEnumerable<string> GetEmotionalIndicationIds(IEnumerable<ScanDistributorProductSummaryModel>? products, IEnumerable<ScanServiceSummaryModel>? services)
    {
        var indicationIds = new HashSet<string>();
        if (products != null)
        {
            indicationIds.UnionWith(products
                .Where(p => p.EmotionalIndicationIds != null)
                .SelectMany(p => p.EmotionalIndicationIds));
        }
        if (services != null)
        {
            indicationIds.UnionWith(services
                .Where(s => s.EmotionalIndicationIds != null)
                .SelectMany(s => s.EmotionalIndicationIds));
        }
        return indicationIds;
    }

    /// <summary>
    /// Copies only the fields a scan view shows for a service.
    /// </summary>
    private ScanServiceSummaryModel Map(ServiceModel service)
    {
        return new ScanServiceSummaryModel
        {
            Id = service.Id,
            Name = service.Name,
            Description = service.Description,
            IndicationIds = service.IndicationIds,
            EmotionalIndicationIds = service.EmotionalIndicationIds,
            Image = service.Image,
            EducationalUrl = service.EducationalUrl
        };
    }

    /// <summary>
    /// Copies a distributor product into its scan summary. DescriptionSections and the indication
    /// ids have to be kept, because the detailed view reads them after this mapping.
    /// </summary>
    private ScanDistributorProductSummaryModel Map(DistributorProductModel product)
    {
        return new ScanDistributorProductSummaryModel
        {
            DistributorId = product.DistributorId,
            Id = product.Id,
            Name = product.Name,
            Description = product.Description,
            DescriptionSections = product.DescriptionSections,
            IndicationIds = product.IndicationIds,
            EmotionalIndicationIds = product.EmotionalIndicationIds,
            Image = product.Image
        };
    }

    /// <summary>
    /// Reads account.Settings.Report directly, so an account without Settings throws a
    /// NullReferenceException here.
    /// </summary>
    private ScanAccountSummaryModel MapToScanAccountSummary(Account.Models.AccountModel account)
    {
        return new ScanAccountSummaryModel
        {
            Id = account.Id,
            ReportSettings = account.Settings.Report,
            Customer = account.Customer,
            BusinessProfile = account.BusinessProfile
        };
    }

    /// <summary>
    /// Public and static so the summary listing can pass it as a method group. The created date
    /// comes from the scan's aggregate info, not from a field on the scan itself.
    /// </summary>
    public static ScanSummaryModel Map(ScanModel model)
    {
        return new ScanSummaryModel
        {
            AccountId = model.AccountId,
            Id = model.Id,
            ClientId = model.ClientId,
            CreatedDate = model.AggregateInfo.CreatedDate,
            Remote = model.Remote
        };
    }

    /// <summary>
    /// Counts the distributor's published, non-archived products visible to this client in the
    /// given region. It can narrow the count by category and by the account's product groups.
    /// </summary>
    public async Task<CountModel> HandleAsync(ScanGetProductCountQuery query, CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
        RequiredStringValidator.Validate(query.DistributorId, nameof(query.DistributorId));
        RequiredStringValidator.Validate(query.ClientId, nameof(query.ClientId));

        var clientModel = await clientQueryHandler.HandleAsync(new ClientGetByIdQuery
        {
            AccountId = query.AccountId,
            Id = query.ClientId,
        }, cancellationToken).ConfigureAwait(false);
        // The client is turned into a context, so the product query can apply the client's
        // visibility restrictions.
        var clientContext = ClientContextMapper.Map(clientModel);

        var products = (await distributorProductQueryHandler.HandleAsync(new DistributorProductGetAllQuery
        {
            DistributorId = query.DistributorId,
            Archived = false,
            Paged = false,
            Published = true,
            RegionId = query.DistributorRegionId,
            ClientContext = clientContext
        }).ConfigureAwait(false)).Items;

        // A product stays if it has at least one of the chosen categories. For example, choosing
        // {c1, c2} keeps a product tagged [c2, c9] and drops one with no categories.
        if (query.DistributorCategoryIds != null && query.DistributorCategoryIds.Any())
        {
            var distributorCategoryIdHashSet = new HashSet<string>(query.DistributorCategoryIds);
            products = products.Where(p => p.CategoryIds != null &&
                                           p.CategoryIds.Any(c => distributorCategoryIdHashSet.Contains(c)));
        }

        // Group filtering uses the union of product ids across the chosen groups, counting only
        // entries that belong to this distributor.
        if (query.AccountProductGroupIds != null && query.AccountProductGroupIds.Any())
        {
            var productGroups = (await accountProductGroupQueryHandler.HandleAsync(new AccountProductGroupGetAllQuery
            {
                AccountId = query.AccountId,
                Ids = query.AccountProductGroupIds,
                DistributorId = query.DistributorId,
                Paged = false
            }).ConfigureAwait(false)).Items;

            if (productGroups != null && productGroups.Any())
            {
                var productIdFromProductGroups = productGroups
                    .SelectMany(p => p.ProductIds)
                    .Where(pi => pi.DistributorId == query.DistributorId)
                    .Select(pi => pi.Id)
                    .Distinct();
                // If the groups name no product of this distributor, no group filter is applied
                // and the category-filtered products are counted as they are.
                if (productIdFromProductGroups.Any())
                {
                    var productIdFromProductGroupsHashSet = new HashSet<string>(productIdFromProductGroups);
                    products = products.Where(p => productIdFromProductGroupsHashSet.Contains(p.Id));
                }
            }
        }

        return new CountModel
        {
            Count = products.Count()
        };
    }

    /// <summary>
    /// Counts published, non-archived services. When account service groups are given, it keeps
    /// only services that appear in any of those groups.
    /// </summary>
    public async Task<CountModel> HandleAsync(ScanGetServiceCountQuery query, CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));

        var services = (await serviceQueryHandler.HandleAsync(new ServiceGetAllQuery
        {
            Archived = false,
            Paged = false,
            Published = true
        }).ConfigureAwait(false)).Items;

        if (query.AccountServiceGroupIds != null && query.AccountServiceGroupIds.Any())
        {
            var serviceGroups = (await accountServiceGroupQueryHandler.HandleAsync(new AccountServiceGroupGetAllQuery
            {
                AccountId = query.AccountId,
                Ids = query.AccountServiceGroupIds,
                Paged = false
            }).ConfigureAwait(false)).Items;

            if (serviceGroups != null && serviceGroups.Any())
            {
                // The service ids of all chosen groups are merged into one set. For example,
                // groups {s1, s2} and {s2, s3} allow s1, s2 and s3, and an empty merge leaves the
                // list unfiltered.
                var productIdFromProductGroups = serviceGroups
                    .SelectMany(p => p.ServiceIds)
                    .Distinct();
                if (productIdFromProductGroups.Any())
                {
                    var productIdFromProductGroupsHashSet = new HashSet<string>(productIdFromProductGroups);
                    services = services.Where(p => productIdFromProductGroupsHashSet.Contains(p.Id));
                }
            }
        }

        return new CountModel
        {
            Count = services.Count()
        };
    }

    /// <summary>
    /// Returns the total and filtered counts of products and services for the chosen scan
    /// preferences. The product numbers are null when the distributor has regions and no region was
    /// chosen.
    /// </summary>
    public async Task<ScanPreferenceCountsModel> HandleAsync(ScanGetPreferenceCountsQuery query, CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
        // The null-conditional lets missing preferences reach the validator as a null distributor
        // id instead of failing first with a NullReferenceException.
        RequiredStringValidator.Validate(query.ScanPreferences?.DistributorId, nameof(query.ScanPreferences.DistributorId));
        RequiredStringValidator.Validate(query.ClientId, nameof(query.ClientId));

        var client = await clientQueryHandler.HandleAsync(new ClientGetByIdQuery
        {
            AccountId = query.AccountId,
            Id = query.ClientId,
        }, cancellationToken).ConfigureAwait(false);
        var clientContext = ClientContextMapper.Map(client);

        var distributor = await distributorQueryHandler.HandleAsync(new DistributorGetByIdQuery
        {
            Id = query.ScanPreferences.DistributorId
        }, cancellationToken).ConfigureAwait(false);

        ScanPreferenceCountsModel counts = new ScanPreferenceCountsModel();

        // A distributor with regions needs a region before its products can be counted, so both
        // product counts are left null rather than reported as zero.
        if (distributor.Regions != null && distributor.Regions.Any() && string.IsNullOrEmpty(query.ScanPreferences.DistributorRegionId))
        {
            counts.ProductCount = null;
            counts.FilteredProductCount = null;
        }
        else
        {
            var distributorProducts = (await distributorProductQueryHandler.HandleAsync(new DistributorProductGetAllQuery
            {
                Paged = false,
                Archived = false,
                Published = true,
                DistributorId = query.ScanPreferences.DistributorId,
                RegionId = query.ScanPreferences.DistributorRegionId,
                ClientContext = clientContext
            }, cancellationToken).ConfigureAwait(false)).Items;

            counts.ProductCount = distributorProducts?.Count() ?? 0;

            // The filter step is skipped when there are no products at all, and the filtered count
            // is then set to zero.
            if (counts.ProductCount != 0)
            {
                var products = await GetProductsForScanAsync(distributorProducts, query.AccountId, query.ScanPreferences, clientContext).ConfigureAwait(false);
                counts.FilteredProductCount = products?.Count() ?? 0;
            }
            else
            {
                counts.FilteredProductCount = 0;
            }
        }

        var services = (await serviceQueryHandler.HandleAsync(new ServiceGetAllQuery
        {
            Archived = false,
            Paged = false,
            Published = true
        }).ConfigureAwait(false)).Items;

        // The service total covers every published, non-archived service. Only the filtered count
        // uses the account's groups.
        counts.ServiceCount = services?.Count() ?? 0;

        if (counts.ServiceCount != 0)
        {
            var newServices = await GetServicesAsync(services, query.AccountId, query.ScanPreferences, clientContext).ConfigureAwait(false);
            counts.FilteredServiceCount = newServices?.Count() ?? 0;
        }
        else
        {
            counts.FilteredServiceCount = 0;
        }

        return counts;
    }

    /// <summary>
    /// Unlike the service count query, this keeps only services found in every chosen group. If
    /// that intersection is empty, no group filter is applied. The result is a list, so counting it
    /// enumerates the services once.
    /// </summary>
    private async Task<IEnumerable<ServiceModel>> GetServicesAsync(IEnumerable<ServiceModel> services, string accountId, Lucid.Cloud.Domain.Scan.Models.ScanPreferencesModel preferences, ClientContextModel clientContext)
    {
        RequiredStringValidator.Validate(accountId);

        if (preferences.AccountServiceGroupIds != null && preferences.AccountServiceGroupIds.Any())
        {
            var serviceGroups = (await accountServiceGroupQueryHandler.HandleAsync(new AccountServiceGroupGetAllQuery
            {
                AccountId = accountId,
                Ids = preferences.AccountServiceGroupIds,
                Paged = false
            }).ConfigureAwait(false)).Items;

            if (serviceGroups != null && serviceGroups.Any())
            {
                var serviceIdHashSet = new HashSet<string>();
                // The first group seeds the set and each later group intersects it. For example,
                // {s1, s2} then {s2, s3} leaves {s2}.
                var isFirst = true;
                foreach (var serviceGroup in serviceGroups)
                {
                    if (isFirst)
                    {
                        serviceIdHashSet.UnionWith(serviceGroup.ServiceIds);
                        isFirst = false;
                    }
                    else
                    {
                        serviceIdHashSet.IntersectWith(serviceGroup.ServiceIds);
                    }
                }

                if (serviceIdHashSet.Any())
                {
                    services = services.Where(p => serviceIdHashSet.Contains(p.Id));
                }
            }
        }

        return services.ToList();
    }

    /// <summary>
    /// Applies the chosen categories (any match) and the chosen product groups (union of ids for
    /// this distributor) to the products. When the groups name none of this distributor's products,
    /// the group filter is skipped. The result is a list.
    /// </summary>
    private async Task<IEnumerable<DistributorProductModel>> GetProductsForScanAsync(IEnumerable<DistributorProductModel> products, string accountId, Lucid.Cloud.Domain.Scan.Models.ScanPreferencesModel preferences, ClientContextModel clientContext)
    {
        RequiredStringValidator.Validate(accountId);

        if (preferences.DistributorCategoryIds != null && preferences.DistributorCategoryIds.Any())
        {
            var distributorCategoryIdHashSet = new HashSet<string>(preferences.DistributorCategoryIds);
            products = products.Where(p => p.CategoryIds != null &&
                                           p.CategoryIds.Any(c => distributorCategoryIdHashSet.Contains(c)));
        }

        if (preferences.AccountProductGroupIds != null && preferences.AccountProductGroupIds.Any())
        {
            var productGroups = (await accountProductGroupQueryHandler.HandleAsync(new AccountProductGroupGetAllQuery
            {
                AccountId = accountId,
                Ids = preferences.AccountProductGroupIds,
                DistributorId = preferences.DistributorId,
                Paged = false
            }).ConfigureAwait(false)).Items;

            if (productGroups != null && productGroups.Any())
            {
                var productIdFromProductGroups = productGroups
                    .SelectMany(p => p.ProductIds)
                    .Where(pi => pi.DistributorId == preferences.DistributorId)
                    .Select(pi => pi.Id)
                    .Distinct();
                if (productIdFromProductGroups.Any())
                {
                    var productIdFromProductGroupsHashSet = new HashSet<string>(productIdFromProductGroups);
                    products = products.Where(p => productIdFromProductGroupsHashSet.Contains(p.Id));
                }
            }
        }

        return products.ToList();
    }

    /// <summary>
    /// Gathers the options a client may choose for a scan with one distributor: its regions, the
    /// categories visible to the client, and the account's product and service groups. It also
    /// returns the client's last preferences, trimmed to what is still offered.
    /// </summary>
    public async Task<ScanPreferenceOptionsModel> HandleAsync(ScanGetPreferenceOptionsQuery query, CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
        RequiredStringValidator.Validate(query.DistributorId, nameof(query.DistributorId));
        RequiredStringValidator.Validate(query.ClientId, nameof(query.ClientId));

        var result       = new ScanPreferenceOptionsModel();

        var clientModel = await clientQueryHandler.HandleAsync(new ClientGetByIdQuery
        {
            AccountId = query.AccountId,
            Id = query.ClientId,
        }, cancellationToken).ConfigureAwait(false);
        var clientContext = ClientContextMapper.Map(clientModel);

        var distributor = await distributorQueryHandler.HandleAsync(new DistributorGetByIdQuery
        {
            Id = query.DistributorId
        }, cancellationToken).ConfigureAwait(false);

        result.ProductRegions = distributor.Regions?.Select(r => new IdNameModel
        {
            Id = r.Id,
            Name = r.Name,
        }).ToList();

        // A category with no client restrictions is offered to every client; otherwise it must
        // match the client context.
        result.ProductCategories = distributor.Categories?.Where(c =>
                c.ClientRestrictions is null || ClientContextFilter.Matches(clientContext, c.ClientRestrictions))
            .Select(c => new IdNameModel { Id = c.Id, Name = c.Name }).ToList();

        var accountProductGroups = (await accountProductGroupQueryHandler.HandleAsync(new AccountProductGroupGetAllSummariesQuery { Query = new AccountProductGroupGetAllQuery { AccountId = query.AccountId, Paged = false, DistributorId = query.DistributorId } }, cancellationToken).ConfigureAwait(false)).Items;
        result.AccountProductGroups = accountProductGroups?.Select(g => new IdNameModel { Id = g.Id, Name = g.Name }).ToList();

        var accountServiceGroups = (await accountServiceGroupQueryHandler.HandleAsync(new AccountServiceGroupGetAllSummariesQuery { Query = new AccountServiceGroupGetAllQuery { AccountId = query.AccountId, Paged = false } }, cancellationToken).ConfigureAwait(false)).Items;
        result.AccountServiceGroups = accountServiceGroups?.Select(g => new IdNameModel { Id = g.Id, Name = g.Name }).ToList();

        // Reconciling has to come after all four option lists are filled, because it trims the
        // last preferences against them.
        result.LastPreferences = await GetLastPreferencesAsync(query.AccountId, query.ClientId, cancellationToken).ConfigureAwait(false);
        ReconcileLastPreferences(result, query.DistributorId);

        return result;
    }

    /// <summary>
    /// Keeps the last preferences only for the same distributor and drops any stored choice that is
    /// no longer offered. When some stored ids survive, the kept ids follow the order of the option
    /// lists, not the stored order.
    /// </summary>
    private static void ReconcileLastPreferences(ScanPreferenceOptionsModel result, string distributorId)
    {
        if (result.LastPreferences == null)
        {
            return;
        }

        // Preferences saved for a different distributor do not apply, so they are dropped
        // entirely.
        if (result.LastPreferences.DistributorId != distributorId)
        {
            result.LastPreferences = null;
            return;
        }

        if (result.LastPreferences.DistributorRegionId != null)
        {
            // A stored region that the distributor no longer offers is cleared, and the region
            // becomes unchosen.
            if (result.ProductRegions == null || result.ProductRegions.All(p => p.Id != result.LastPreferences.DistributorRegionId))
            {
                result.LastPreferences.DistributorRegionId = null;
            }
        }

        if (result.LastPreferences.DistributorCategoryIds != null && result.LastPreferences.DistributorCategoryIds.Any())
        {
            if (result.ProductCategories == null || !result.ProductCategories.Any())
            {
                result.LastPreferences.DistributorCategoryIds = null;
            }
            else
            {
                // Keeps the stored ids that still exist. For example, stored [c1, c4] with
                // categories c1 to c3 on offer becomes [c1]. If none remain, the result is an
                // empty list, not null.
                result.LastPreferences.DistributorCategoryIds = result.ProductCategories
                    .Where(c => result.LastPreferences.DistributorCategoryIds.Contains(c.Id))
                    .Select(c => c.Id)
                    .ToList();
            }
        }

        if (result.LastPreferences.AccountProductGroupIds != null && result.LastPreferences.AccountProductGroupIds.Any())
        {
            if (result.AccountProductGroups == null || !result.AccountProductGroups.Any())
            {
                result.LastPreferences.AccountProductGroupIds = null;
            }
            else
            {
                // Product groups are trimmed in the same way, against the groups offered for this
                // distributor.
                result.LastPreferences.AccountProductGroupIds = result.AccountProductGroups
                    .Where(g => result.LastPreferences.AccountProductGroupIds.Contains(g.Id))
                    .Select(g => g.Id)
                    .ToList();
            }
        }

        if (result.LastPreferences.AccountServiceGroupIds != null && result.LastPreferences.AccountServiceGroupIds.Any())
        {
            if (result.AccountServiceGroups == null || !result.AccountServiceGroups.Any())
            {
                result.LastPreferences.AccountServiceGroupIds = null;
            }
            else
            {
                // Service groups are trimmed against the account's service groups in the same way.
                result.LastPreferences.AccountServiceGroupIds = result.AccountServiceGroups
                    .Where(g => result.LastPreferences.AccountServiceGroupIds.Contains(g.Id))
                    .Select(g => g.Id)
                    .ToList();
            }
        }
    }

    /// <summary>
    /// Returns the preferences stored on the client's latest scan result, or null when the client
    /// has no scan.
    /// </summary>
    private async Task<ScanPreferencesModel?> GetLastPreferencesAsync(string accountId, string clientId, CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(accountId);
        RequiredStringValidator.Validate(clientId);

        ScanSummaryModel lastScan;
        try
        {
            // The last-scan lookup signals that no scan exists by throwing
            // ObjectNotFoundException, which is caught below and becomes a null result.
            lastScan = await HandleAsync(new ScanGetLastQuery { AccountId = accountId, ClientId = clientId }, cancellationToken).ConfigureAwait(false);
        }
        catch (ObjectNotFoundException)
        {
            return null;
        }

        // The result is fetched under the scan's id, matching the way the detailed view pairs a
        // scan with its result.
        var scanResult = await scanResultQueryHandler.HandleAsync(new ScanResultGetByIdQuery { AccountId = accountId, Id = lastScan.Id }, cancellationToken).ConfigureAwait(false);

        return scanResult.Preferences;
    }
}
