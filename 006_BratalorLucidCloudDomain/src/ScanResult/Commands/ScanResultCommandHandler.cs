/*
 * Builds and stores the result of a scan: it checks the command, fetches published systems,
 * biomarkers, products and services, and derives per-client scores from a seeded deviation-ratio
 * calculator. HandleAsync copies the request into an aggregate request, and AddResultsAsync fills
 * in its Biomarkers, Range, Systems, Products and Services before the aggregate is inserted
 * through the repository. The computed parts must follow a fixed order: biomarker ratios and the
 * range come first, then systems, which are trimmed to the scored biomarkers, and last the
 * products and services. The products and services also depend on the range. Product and service
 * lists are first narrowed by the account's scan preferences. The product fetch applies category
 * and product-group filters, and the service fetch applies service-group filters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Queries;
using Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Queries;
using Bratalor.Lucid.Cloud.Domain.Biomarker.Models;
using Bratalor.Lucid.Cloud.Domain.Biomarker.Queries;
using Bratalor.Lucid.Cloud.Domain.Client.Models;
using Bratalor.Lucid.Cloud.Domain.Common.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Models;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Queries;
using Bratalor.Lucid.Cloud.Domain.Scan.Models;
using Bratalor.Lucid.Cloud.Domain.ScanResult.Aggregate;
using Bratalor.Lucid.Cloud.Domain.ScanResult.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.ScanResult.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.ScanResult.Models;
using Bratalor.Lucid.Cloud.Domain.Service.Models;
using Bratalor.Lucid.Cloud.Domain.Service.Queries;
using Bratalor.Lucid.Cloud.Domain.System.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.System.Models;
using Bratalor.Lucid.Cloud.Domain.System.Queries;

namespace Bratalor.Lucid.Cloud.Domain.ScanResult.Commands
{
    /// <summary>
    /// Implements IScanResultCommandHandler for adding scan results. It needs the query handlers,
    /// the repository and the deviation-ratio calculator, all supplied through the constructor.
    /// </summary>
    public class ScanResultCommandHandler : IScanResultCommandHandler
    {
        private readonly IScanResultRepository scanResultRepository;
        private readonly IDistributorProductQueryHandler distributorProductQueryHandler;
        private readonly IAccountProductGroupQueryHandler accountProductGroupQueryHandler;
        private readonly IServiceQueryHandler serviceQueryHandler;
        private readonly IAccountServiceGroupQueryHandler accountServiceGroupQueryHandler;
        private readonly IBiomarkerQueryHandler biomarkerQueryHandler;
        private readonly IDeviationRatioCalculator deviationRatioCalculator;
        private readonly ISystemQueryHandler systemQueryHandler;

        public ScanResultCommandHandler(IScanResultRepository scanResultRepository,
            IDistributorProductQueryHandler distributorProductQueryHandler,
            IAccountProductGroupQueryHandler accountProductGroupQueryHandler,
            IServiceQueryHandler serviceQueryHandler,
            IAccountServiceGroupQueryHandler accountServiceGroupQueryHandler,
            IBiomarkerQueryHandler biomarkerQueryHandler,
            IDeviationRatioCalculator deviationRatioCalculator,
            ISystemQueryHandler systemQueryHandler)
        {
            this.scanResultRepository = scanResultRepository;
            this.distributorProductQueryHandler = distributorProductQueryHandler;
            this.accountProductGroupQueryHandler = accountProductGroupQueryHandler;
            this.serviceQueryHandler = serviceQueryHandler;
            this.accountServiceGroupQueryHandler = accountServiceGroupQueryHandler;
            this.biomarkerQueryHandler = biomarkerQueryHandler;
            this.deviationRatioCalculator = deviationRatioCalculator;
            this.systemQueryHandler = systemQueryHandler;
        }

        /// <summary>
        /// Throws ArgumentNullException when the request is missing. Otherwise it returns whatever
        /// the repository's InsertAsync gives back for the new aggregate, tagged with the creating
        /// user.
        /// </summary>
        public async Task<ScanResultModel> HandleAsync(
            ScanResultCommand<ScanResultAddRequest> command,
            CancellationToken cancellationToken = default)
        {
            if (command.Request is null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            var aggregateRequest = new ScanResultAddForAggregateRequest
            {
                ClientId = command.Request.ClientId,
                Preferences = command.Request.Preferences,
                ClientContext = command.Request.ClientContext,
                Overview = command.Request.Overview
            };

            // Must run before the aggregate is built, because it fills the computed result lists
            // and Range on aggregateRequest in place, and the aggregate is constructed from that
            // object.
            await AddResultsAsync(aggregateRequest, command, cancellationToken)
                .ConfigureAwait(false);

            var aggregate = new ScanResultAggregate(command.Identifier, aggregateRequest);
            return await scanResultRepository.InsertAsync(
                    aggregate, command.CreatedByUserId, cancellationToken: cancellationToken)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Validates that the account and client ids are non-empty strings. It then loads the
        /// reference data and writes all computed parts onto aggregateRequest. An empty or missing
        /// systems, biomarkers or products list ends in an InvalidOperationException from the
        /// helpers below. A missing services list only leaves Services null.
        /// </summary>
        private async Task AddResultsAsync
        (
            ScanResultAddForAggregateRequest aggregateRequest,
            ScanResultCommand<ScanResultAddRequest> command,
            CancellationToken cancellationToken = default
        )
        {
            RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            RequiredStringValidator.Validate(aggregateRequest.ClientId, nameof(aggregateRequest.ClientId));

            // Fetches every published, non-archived system in one unpaged query. Unlike the
            // biomarker and product queries, it is not restricted by the client context.
            var systemsQuery = await systemQueryHandler.HandleAsync(new SystemGetAllQuery()
            {
                Paged = false,
                Archived = false,
                Published = true
            }, cancellationToken).ConfigureAwait(false);

            IEnumerable<SystemModel> systems = systemsQuery.Items;

            IEnumerable<DistributorProductModel> products = await GetProductsAsync(
                    command.Identifier.AccountId,
                    command.Request.Preferences,
                    command.Request.ClientContext)
                .ConfigureAwait(false);

            IEnumerable<ServiceModel> services = await GetServicesAsync(
                    command.Identifier.AccountId,
                    command.Request.Preferences,
                    command.Request.ClientContext)
                .ConfigureAwait(false);

            IEnumerable<BiomarkerModel>? biomarkers = (await biomarkerQueryHandler.HandleAsync(
                    new BiomarkerGetAllQuery
                    {
                        Archived = false,
                        Published = true,
                        ClientContext = command.Request.ClientContext,
                        Paged = false
                    }, cancellationToken)
                .ConfigureAwait(false))
                .Items;

            // Keyed by biomarker Id, so two biomarkers sharing an Id would make ToDictionary
            // throw. The in-range checks later look up each scored biomarker here. Those results
            // come from this same list, so every lookup finds its key.
            Dictionary<string, BiomarkerModel>? biomarkerDictionary = biomarkers?.ToDictionary(b => b.Id) ??
                                                                      new Dictionary<string, BiomarkerModel>();

            // Seeds every deviation ratio, the range and the item checks. It is built only from the
            // account, the client and the readings, so two scans with identical readings get the
            // same seed and the same results.
            string clientSignature =
                $"{command.Identifier.AccountId}.{aggregateRequest.ClientId}.{GetNuralogixSignature(aggregateRequest.Overview)}";

            // The order of these assignments matters. Systems reads the ids of the biomarker
            // results set just above. Products and Services read both the biomarker results and
            // Range.
            aggregateRequest.Biomarkers = GetBiomarkerResults(biomarkers, clientSignature);
            aggregateRequest.Range = GetRange(clientSignature);
            aggregateRequest.Systems = GetSystemResults(systems, aggregateRequest.Biomarkers.Select(b => b.Id));

            // Products receive the system results so each product's SystemIds can be trimmed to
            // systems that exist. Services receive no system data.
            aggregateRequest.Products = GetProductResults(products, aggregateRequest.Systems, clientSignature,
                aggregateRequest.Biomarkers, biomarkerDictionary, aggregateRequest.Range);
            aggregateRequest.Services = GetServiceResults(services,clientSignature,
                aggregateRequest.Biomarkers, biomarkerDictionary, aggregateRequest.Range);
        }

        /// <summary>
        /// Joins the six overview readings with dots in a fixed order. Identical readings therefore
        /// always yield the same text, and any changed reading changes the seed built from it.
        /// </summary>
        private string GetNuralogixSignature(ScanResultOverviewModel overview)
        {
            return
                $"{overview.Breathing}.{overview.WellnessProfileScore}.{overview.MentalStressIndex}.{overview.HeartRate}.{overview.HeartRateVariability}.{overview.SkinAge}";
        }

        /// <summary>
        /// Throws when no products are available. This differs from services, whose absence only
        /// yields null.
        /// </summary>
        private IEnumerable<ScanResultProductModel> GetProductResults(
            IEnumerable<DistributorProductModel> products,
            IEnumerable<ScanResultSystemModel> systemResults,
            string clientSignature,
            IEnumerable<ScanResultBiomarkerModel> biomarkerResults,
            Dictionary<string, BiomarkerModel> biomarkerDictionary,
            double range)
        {
            if (products is null || !products.Any())
            {
                throw new InvalidOperationException("Cannot generate results without any products");
            }

            HashSet<string> systemIdHashSet = new HashSet<string>(systemResults.Select(b => b.Id));

            List<ScanResultProductModel> results = new List<ScanResultProductModel>();

            foreach (DistributorProductModel product in products)
            {
                // Overwrites SystemIds on the fetched product model itself, dropping ids not found
                // among the system results. A null list stays null. The trimmed list is then also
                // used for the result.
                product.SystemIds = product.SystemIds?.Where(s => systemIdHashSet.Contains(s)).ToList();

                results.Add(new ScanResultProductModel
                {
                    Id = product.Id,
                    SystemIds = product.SystemIds,
                    BiomarkerIdsBroughtIntoRange =
                        GetBiomarkerIdsBroughtIntoRange(clientSignature, product.Signature, biomarkerResults,
                            biomarkerDictionary, range)
                });
            }

            return results;
        }

        /// <summary>
        /// Returns the ids of biomarkers that are out of range for the client (DeviationRatio above
        /// range) but score at or below range once the item's signature is appended to the seed.
        /// For example, with range 60, a biomarker at 72 whose seed with the item gives 55 is
        /// listed, while one at 58 is skipped because it is already in range. When no biomarker
        /// qualifies, the result is null rather than an empty list.
        /// </summary>
        private IEnumerable<string>? GetBiomarkerIdsBroughtIntoRange(
            string clientSignature,
            string itemSignature,
            IEnumerable<ScanResultBiomarkerModel> biomarkerResults,
            Dictionary<string, BiomarkerModel> biomarkerDictionary,
            double range)
        {
            // The same filter runs twice: first to test whether anything matches, then to collect
            // the ids. Both passes build identical seed strings.
            return biomarkerResults.Where(b => b.DeviationRatio > range)
                ?.Where(b =>
                    deviationRatioCalculator.Calculate($"{clientSignature}.{biomarkerDictionary[b.Id].Signature}.{itemSignature}") <= range)
                ?.Any() == false
                ? default
                : biomarkerResults.Where(b => b.DeviationRatio > range)
                    ?.Where(b =>
                        deviationRatioCalculator.Calculate($"{clientSignature}.{biomarkerDictionary[b.Id].Signature}.{itemSignature}") <= range)
                    ?.Select(b => b.Id)
                    .ToList();
        }


        /// <summary>
        /// Returns null when there are no services. Otherwise there is one entry per service,
        /// scored with the service's own signature in the same way as products.
        /// </summary>
        private IEnumerable<ScanResultServiceModel>? GetServiceResults(
            IEnumerable<ServiceModel> services,
            string clientSignature,
            IEnumerable<ScanResultBiomarkerModel> biomarkerResults,
            Dictionary<string, BiomarkerModel> biomarkerDictionary,
            double range)
        {
            if (services is null || !services.Any())
            {
                return default;
            }

            List<ScanResultServiceModel> results = new List<ScanResultServiceModel>();

            foreach (ServiceModel service in services)
            {
                results.Add(new ScanResultServiceModel
                {
                    Id = service.Id,
                    BiomarkerIdsBroughtIntoRange = GetBiomarkerIdsBroughtIntoRange(clientSignature, service.Signature, biomarkerResults, biomarkerDictionary, range)
                });
            }

            return results;
        }

        /// <summary>
        /// Unions the biomarker ids of the systems named in systemIds. Unknown system ids and
        /// systems without biomarkers add nothing. Null is returned if either input is empty or
        /// nothing was collected.
        /// </summary>
        private IEnumerable<string>? GetProductBiomarkerIds(IEnumerable<string>? systemIds,
            IEnumerable<SystemModel>? systems)
        {
            if (systemIds is null || !systemIds.Any())
            {
                return default;
            }

            if (systems is null || !systems.Any())
            {
                return default;
            }

            var matchingBiomarkerIdsHashSet = new HashSet<string>();

            // ReSharper disable once LoopCanBePartlyConvertedToQuery - easier to read
            foreach (string systemId in systemIds)
            {
                // SingleOrDefault throws if two systems share the same Id, and yields null for an
                // id with no matching system.
                SystemModel? system = systems.SingleOrDefault(s => s.Id == systemId);

                if (system?.BiomarkerIds is not null)
                {
                    matchingBiomarkerIdsHashSet.UnionWith(system.BiomarkerIds);
                }
            }

            return !matchingBiomarkerIdsHashSet.Any()
                ? default
                : matchingBiomarkerIdsHashSet.ToList();
        }

        /// <summary>
        /// Throws when there are no systems. Otherwise every system appears once, with its
        /// BiomarkerIds limited to those that received a deviation ratio.
        /// </summary>
        private IEnumerable<ScanResultSystemModel> GetSystemResults(IEnumerable<SystemModel> systems,
            IEnumerable<string> biomarkerIds)
        {
            if (systems is null || !systems.Any())
            {
                throw new InvalidOperationException("Cannot generate results without any systems");
            }

            IEnumerable<string> biomarkerIdsList = biomarkerIds;
            HashSet<string> biomarkerIdHashSet = new HashSet<string>(biomarkerIdsList);

            List<ScanResultSystemModel> results = new List<ScanResultSystemModel>();

            foreach (SystemModel system in systems)
            {
                List<string>? systemBiomarkers = system.BiomarkerIds?.Where(b => biomarkerIdHashSet.Contains(b))
                    .ToList();

                // A system whose biomarkers were all filtered out gets null instead of an empty
                // list. A system that had null BiomarkerIds also stays null.
                systemBiomarkers = systemBiomarkers?.Any() == false ? default : systemBiomarkers;

                results.Add(new ScanResultSystemModel
                {
                    Id = system.Id, BiomarkerIds = systemBiomarkers
                });
            }

            return results;
        }

        /// <summary>
        /// Derives the client's cut-off between in-range and out-of-range ratios from its own seed.
        /// As a worked case, a calculator value of 40 gives 40 / 4 + 50 = 60.
        /// </summary>
        private double GetRange(string clientSignature)
        {
            const double divisor = 4.0;
            const double offset = 50.0;

            return deviationRatioCalculator.Calculate($"{clientSignature}.range") / divisor + offset;
        }

        /// <summary>
        /// Each biomarker's ratio is seeded with the client signature plus the biomarker's
        /// signature, so it varies per biomarker but repeats for the same client and readings.
        /// </summary>
        private IEnumerable<ScanResultBiomarkerModel> GetBiomarkerResults(IEnumerable<BiomarkerModel> biomarkers, string clientSignature)
        {
            RequiredStringValidator.Validate(clientSignature, nameof(clientSignature));

            if (biomarkers is null || !biomarkers.Any())
            {
                throw new InvalidOperationException("Cannot generate results without any biomarkers");
            }

            List<ScanResultBiomarkerModel> results = new List<ScanResultBiomarkerModel>();

            foreach (BiomarkerModel biomarker in biomarkers)
            {
                results.Add(new ScanResultBiomarkerModel
                {
                    Id = biomarker.Id, DeviationRatio = deviationRatioCalculator.Calculate($"{clientSignature}.{biomarker.Signature}")
                });
            }

            return results;
        }

        /// <summary>
        /// Loads all published, non-archived services, then optionally narrows them by the
        /// preferred account service groups.
        /// </summary>
        private async Task<IEnumerable<ServiceModel>> GetServicesAsync(string accountId, ScanPreferencesModel preferences,
            ClientContextModel clientContext)
        {
            RequiredStringValidator.Validate(accountId, nameof(accountId));

            IEnumerable<ServiceModel>? services = (await serviceQueryHandler.HandleAsync(new ServiceGetAllQuery
                    {
                        Paged = false,
                        Archived = false,
                        Published = true
                    })
                .ConfigureAwait(false)).Items;
            
            // Without preferred service-group ids, every fetched service is kept.
            if (preferences.AccountServiceGroupIds != null && preferences.AccountServiceGroupIds.Any())
            {
                IEnumerable<Domain.AccountServiceGroup.Models.AccountServiceGroupModel>? serviceGroups = (await accountServiceGroupQueryHandler.HandleAsync(
                            new Domain.AccountServiceGroup.Queries.AccountServiceGroupGetAllQuery
                            {
                                AccountId = accountId,
                                Ids = preferences.AccountServiceGroupIds,
                                Paged = false
                            })
                        .ConfigureAwait(false))
                    .Items;

                if (serviceGroups is not null && serviceGroups.Any())
                {
                    // Builds the intersection of the groups' ServiceIds. The first group seeds the
                    // set and each later group removes ids it lacks. So groups {a,b,c} and {b,c,d}
                    // leave {b,c}, and only services in every group survive.
                    var serviceIdHashSet = new HashSet<string>();
                    bool first = true;
                    foreach (var serviceGroup in serviceGroups)
                    {
                        if (first)
                        {
                            serviceIdHashSet.UnionWith(serviceGroup.ServiceIds);
                            first = false;
                        }
                        else
                        {
                            serviceIdHashSet.IntersectWith(serviceGroup.ServiceIds);
                        }
                    }

                    // When the intersection is empty, for example with groups {a} and {d}, no
                    // filtering happens and all fetched services are kept.
                    if (serviceIdHashSet.Any())
                    {
                        services = services.Where(p => serviceIdHashSet.Contains(p.Id));
                    }
                }
            }

            // Materialises the possibly deferred Where so callers enumerate a fixed list.
            return services.ToList();
        }

        /// <summary>
        /// Fetches published, non-archived products for the preferred distributor, region and
        /// client context. It then optionally narrows them by category and by account product
        /// group, in that order.
        /// </summary>
        private async Task<IEnumerable<DistributorProductModel>> GetProductsAsync(string accountId, ScanPreferencesModel preferences,
            ClientContextModel clientContext)
        {
            RequiredStringValidator.Validate(accountId, nameof(accountId));

            IEnumerable<DistributorProductModel>? products = (await distributorProductQueryHandler.HandleAsync(new DistributorProductGetAllQuery
                    {
                        DistributorId = preferences.DistributorId,
                        Archived = false,
                        Paged = false,
                        Published = true,
                        RegionId = preferences.DistributorRegionId,
                        ClientContext = clientContext,
                    })
                .ConfigureAwait(false)).Items;

            // Keeps products that carry at least one preferred category. Products with null
            // CategoryIds are dropped whenever this filter applies.
            if (preferences.DistributorCategoryIds is not null && preferences.DistributorCategoryIds.Any())
            {
                var distributorCategoryIdHashSet = new HashSet<string>(preferences.DistributorCategoryIds);
                products = products.Where(p => p.CategoryIds is not null && p.CategoryIds.Any(c => distributorCategoryIdHashSet.Contains(c)));
            }

            // Product groups are filtered by the same distributor id as the products query. Each
            // matching group then contributes product ids to a combined set.
            if (preferences.AccountProductGroupIds is not null && preferences.AccountProductGroupIds.Any())
            {
                IEnumerable<Domain.AccountProductGroup.Models.AccountProductGroupModel>? productGroups = (await accountProductGroupQueryHandler.HandleAsync(
                            new Domain.AccountProductGroup.Queries.AccountProductGroupGetAllQuery
                            {
                                AccountId = accountId,
                                Ids = preferences.AccountProductGroupIds,
                                DistributorId = preferences.DistributorId,
                                Paged = false
                            })
                        .ConfigureAwait(false))
                    .Items;

                if (productGroups is not null && productGroups.Any())
                {
                    // Unlike the service groups, product groups are combined as a union: ids from
                    // any group count. Only entries whose DistributorId equals the preferred
                    // distributor are kept, and duplicates are removed.
                    IEnumerable<string>? productIdFromProductGroups = productGroups.SelectMany(p => p.ProductIds).Where(pi => pi.DistributorId == preferences.DistributorId).Select(pi => pi.Id).Distinct();

                    // When no group yields a matching id, the product list is left as it was after
                    // the category filter.
                    if (productIdFromProductGroups.Any())
                    {
                        var productIdFromProductGroupsHashSet = new HashSet<string>(productIdFromProductGroups);
                        products = products.Where(p => productIdFromProductGroupsHashSet.Contains(p.Id));
                    }
                }
            }


            // An empty result here makes GetProductResults throw later in AddResultsAsync.
            return products.ToList();
        }
    }
}
