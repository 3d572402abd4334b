/*
 * Answers customer queries by fetching customers from customerWebClient and enriching them through
 * CustomerMapper, partner and commission clients, four client-list sources and a store of cached
 * customer aggregates. Most handlers build on other HandleAsync overloads in this class.
 * CustomerGetByIdWithMetadataQuery feeds the partner, commission, client, client-group and cache
 * lookups. Cached-aggregate queries read the store first; when the reader reports a customer
 * missing, they fetch the customer live and insert it. Listing by update time splits the date
 * range recursively and returns a timestamp as the continuation token. Two id-to-customer
 * dictionaries are built by paging every customer and are kept in ICache, and one of them is also
 * saved as an hourly JSON blob.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Exceptions;
using System.Text.Json;
using System.Text;
using System.Globalization;

using Bratalor.Salesforce.Domain.Account;
using Bratalor.Salesforce.Domain.Account.Queries;
using Bratalor.Salesforce.Domain.Account.Models;
using Bratalor.Salesforce.Domain.Commission;
using Bratalor.Salesforce.Domain.Commission.Queries;
using Bratalor.Salesforce.Domain.Commission.Models;
using Bratalor.Salesforce.Domain.Partner;
using Bratalor.Salesforce.Domain.Partner.Queries;
using Bratalor.Salesforce.Domain.Partner.Models;
using Bratalor.Central.Cloud.Domain.Common;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Customer.Infrastructure;
using Bratalor.Central.Cloud.Domain.Customer.Models;
using Bratalor.Chargify.Domain.Customer;
using Bratalor.Chargify.Domain.Customer.Queries;
using Bratalor.Chargify.Domain.Metafield;
using Bratalor.Chargify.Domain.Metafield.Queries;
using Bratalor.Lucid.WebClient.Domain.ClientGroup;
using Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Infrastructure;
using ZettaVision.CloudCore.Domain.Infrastructure;
using Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Models;
using Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Queries;
using Bratalor.Central.Cloud.Domain.CachedAggregate.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Aggregate;
using Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Commands;
using DateFieldEnum = Bratalor.Chargify.Domain.Common.Models.DateFieldEnum;

namespace Bratalor.Central.Cloud.Domain.Customer.Queries;

/// <summary>
/// The handler keeps no mutable state of its own beyond the injected collaborators and the shared
/// cache. Changing how one query maps or fetches also changes every query composed from it. For
/// example, a change to CustomerGetByIdWithMetadataQuery reaches the partner, commission, client,
/// Excel and cached-aggregate paths.
/// </summary>
public class CustomerQueryHandler : ICustomerQueryHandler
{
    /// <summary>
    /// Shared by the medical credential list and the two id-to-customer dictionaries, each under
    /// its own fixed string key. A value built once is returned from here for as long as the cache
    /// holds that key.
    /// </summary>
    private readonly ICache cache;
    /// <summary>
    /// Answers both cached-aggregate queries directly.
    /// HandleAsync(CachedCustomerWithMetadataGetByIdQuery) relies on it throwing
    /// ObjectNotFoundException for an absent customer, which triggers a live fetch and an insert.
    /// </summary>
    private readonly ICachedCustomerWithMetadataReader cachedCustomerWithMetadataReader;
    /// <summary>
    /// Used only by CacheAndGetCustomerWithMetadataAsync, to insert a newly fetched customer
    /// aggregate after the reader reported it missing.
    /// </summary>
    private readonly ICachedCustomerWithMetadataRepository cachedCustomerWithMetadataRepository;
    private readonly Bratalor.Compass.WebClient.Domain.Client.IClientWebClient compassClientWebClient;
    /// <summary>
    /// Only GetLucidFileAsBytes is called, because CustomerGetClientsExcelFileQuery accepts no
    /// other target format.
    /// </summary>
    private readonly ICustomerClientExcelWriter customerClientExcelWriter;
    /// <summary>
    /// MapAsync and MapAllAsync turn raw customers into CustomerModel. MapAndFetchMetadataAsync
    /// also loads the metadata (partner id, account ids, legacy ids) that most composite queries
    /// branch on.
    /// </summary>
    private readonly CustomerMapper customerMapper;
    private readonly ICustomerWebClient customerWebClient;
    private readonly Bratalor.Insights.WebClient.Domain.Client.IClientWebClient insightsClientWebClient;
    private readonly IClientGroupWebClient lucidClientGroupWebClient;
    private readonly Bratalor.Lucid.WebClient.Domain.Client.IClientWebClient lucidClientWebClient;
    private readonly IMetafieldWebClient metafieldWebClient;
    private readonly Bratalor.Pro.WebClient.Domain.Client.IClientWebClient proClientWebClient;
    /// <summary>
    /// Reads the hourly JSON file of the legacy id dictionary. resourceRepository writes the same
    /// file name when no file exists yet for the current hour.
    /// </summary>
    private readonly IResourceReader resourceReader;
    /// <summary>
    /// Receives the serialized legacy id dictionary. An insert that finds the file already present
    /// is tolerated.
    /// </summary>
    private readonly INondestructiveBlobRepository resourceRepository;
    /// <summary>
    /// Looked up by customer id to find the account that links a customer to a partner when the
    /// metadata carries no partner id.
    /// </summary>
    private readonly IAccountWebClient salesforceAccountWebClient;
    /// <summary>
    /// Paged through by referring partner id to list commissions for
    /// CustomerGetByIdWithPartnerAndCommissionsQuery.
    /// </summary>
    private readonly ICommissionWebClient salesforceCommissionWebClient;
    /// <summary>
    /// Serves two kinds of lookup: a full partner by id, and a partner summary by account id.
    /// </summary>
    private readonly IPartnerWebClient salesforcePartnerWebClient;

    public CustomerQueryHandler(ICustomerWebClient customerWebClient,
        CustomerMapper customerMapper,
        IMetafieldWebClient metafieldWebClient,
        ICache cache,
        INondestructiveBlobRepository resourceRepository,
        IResourceReader resourceReader,
        IAccountWebClient salesforceAccountWebClient,
        ICommissionWebClient salesforceCommissionWebClient,
        IPartnerWebClient salesforcePartnerWebClient,
        ICustomerClientExcelWriter customerClientExcelWriter,
        Bratalor.Compass.WebClient.Domain.Client.IClientWebClient compassClientWebClient,
        Bratalor.Pro.WebClient.Domain.Client.IClientWebClient proClientWebClient,
        Bratalor.Insights.WebClient.Domain.Client.IClientWebClient insightsClientWebClient,
        Bratalor.Lucid.WebClient.Domain.Client.IClientWebClient lucidClientWebClient,
        IClientGroupWebClient lucidClientGroupWebClient,
        ICachedCustomerWithMetadataReader cachedCustomerWithMetadataReader,
        ICachedCustomerWithMetadataRepository cachedCustomerWithMetadataRepository)
    {
        this.customerWebClient = customerWebClient;
        this.customerMapper = customerMapper;
        this.metafieldWebClient = metafieldWebClient;
        this.cache = cache;
        this.resourceRepository = resourceRepository;
        this.resourceReader = resourceReader;
        this.salesforceAccountWebClient = salesforceAccountWebClient;
        this.salesforceCommissionWebClient = salesforceCommissionWebClient;
        this.salesforcePartnerWebClient = salesforcePartnerWebClient;
        this.customerClientExcelWriter = customerClientExcelWriter;
        this.compassClientWebClient = compassClientWebClient;
        this.proClientWebClient = proClientWebClient;
        this.insightsClientWebClient = insightsClientWebClient;
        this.lucidClientWebClient = lucidClientWebClient;
        this.lucidClientGroupWebClient = lucidClientGroupWebClient;
        this.cachedCustomerWithMetadataReader = cachedCustomerWithMetadataReader;
        this.cachedCustomerWithMetadataRepository = cachedCustomerWithMetadataRepository;
    }

    ///////////////////////////////////////////////
    // Public Methods
    ///////////////////////////////////////////////

    public static DateModel? Map(Bratalor.Insights.Cloud.Domain.Common.Models.DateModel? dateOfBirth)
    {
        // A null date passes through as null. Otherwise the source date's own ConvertToDateTime
        // supplies the value wrapped in DateModel.
        if (dateOfBirth == null) return null;
        return new DateModel(dateOfBirth.ConvertToDateTime());
    }

    /// <summary>
    /// Any value other than Male, Female or Other throws ObjectNotFoundException instead of
    /// returning null. One unexpected value on a single client therefore fails the whole client
    /// list built in CustomerGetClientsQuery.
    /// </summary>
    public static GenderEnum? Map(Bratalor.Insights.Cloud.Domain.Client.Models.ClientGenderEnum? gender)
    {
        if (gender == null) return null;
        return gender switch
        {
            Bratalor.Insights.Cloud.Domain.Client.Models.ClientGenderEnum.Male => GenderEnum.Male,
            Bratalor.Insights.Cloud.Domain.Client.Models.ClientGenderEnum.Female => GenderEnum.Female,
            Bratalor.Insights.Cloud.Domain.Client.Models.ClientGenderEnum.Other => GenderEnum.Other,
            _ => throw new ObjectNotFoundException($"Unknown Gender {gender.Value}"),
        };
    }

    public static DateModel? Map(Bratalor.Lucid.Cloud.Domain.Common.Models.DateModel? dateOfBirth)
    {
        if (dateOfBirth == null) return null;
        // The DateTime constructor throws ArgumentOutOfRangeException for impossible parts, such
        // as month 13 or day 30 in February, so a bad stored birth date fails the mapping instead
        // of being dropped.
        return new DateModel(new DateTime(dateOfBirth.Year, dateOfBirth.Month, dateOfBirth.Day));
    }

    public static GenderEnum? Map(Bratalor.Lucid.Cloud.Domain.Client.Models.ClientGenderEnum? gender)
    {
        if (gender == null) return null;
        // Only Male and Female are mapped here; any other value throws ObjectNotFoundException.
        return gender switch
        {
            Bratalor.Lucid.Cloud.Domain.Client.Models.ClientGenderEnum.Male => GenderEnum.Male,
            Bratalor.Lucid.Cloud.Domain.Client.Models.ClientGenderEnum.Female => GenderEnum.Female,
            _ => throw new ObjectNotFoundException($"Unknown Gender {gender.Value}"),
        };
    }

    ///////////////////////////////////////////////

    public async Task<CachedCustomerWithMetadataModel> HandleAsync(CachedCustomerWithMetadataGetByIdQuery query,
        CancellationToken cancellationToken = default)
    {
        // The reader answers from the cached aggregate store. ObjectNotFoundException is the
        // signal that the customer has not been cached yet.
        try
        {
            return await this.cachedCustomerWithMetadataReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }
        catch (ObjectNotFoundException)
        {
            // Fetches the customer live with metadata, inserts it as a cached aggregate and
            // returns the stored result, so the next call for the same id is answered by the
            // reader.
            return await CacheAndGetCustomerWithMetadataAsync(query.Id, cancellationToken).ConfigureAwait(false);
        }
    }

    public async Task<IEnumerable<CachedCustomerWithMetadataModel>> HandleAsync(CachedCustomerWithMetadataGetAllWithIdsQuery query, CancellationToken cancellationToken = default)
    {
        // A null or empty id list throws ArgumentException before any lookup starts.
        if (query.Ids == null || !query.Ids.Any()) throw new ArgumentException("Ids cannot be empty");

        // Reuses the unpaged GetAll path with only Ids set. That satisfies its rule of one id
        // property and collects every matching cached customer in one sequence.
        IEnumerable<CachedCustomerWithMetadataModel> customerModels = (await this.HandleAsync(new CachedCustomerWithMetadataGetAllQuery {
            Paged = false,
            Ids = query.Ids,
        }, cancellationToken).ConfigureAwait(false)).Items;

        // ToDictionary throws ArgumentException if two returned models share a customer id. A null
        // item sequence yields an empty dictionary, so every requested id then goes through the
        // fallback below.
        Dictionary<string, CachedCustomerWithMetadataModel> customerDictionary = customerModels?.ToDictionary(c => c.Model.Customer.Id) ??
            new Dictionary<string, CachedCustomerWithMetadataModel>();
        // For example, with Ids a, b, c where the store holds a and c, only b is fetched live,
        // cached and added. A repeated id in query.Ids is added once, because the key check sees
        // the first add.
        foreach (string customerId in query.Ids) {
            if (!customerDictionary.ContainsKey(customerId)) {
                CachedCustomerWithMetadataModel cachedCustomerWithMetadataModel = await this.CacheAndGetCustomerWithMetadataAsync(customerId, cancellationToken).ConfigureAwait(false);
                customerDictionary.Add(customerId, cachedCustomerWithMetadataModel);
            }
        }

        // The values come back in dictionary order, which need not match the order of query.Ids.
        return customerDictionary.Values;
    }

    public async Task<PagedResult<CachedCustomerWithMetadataModel>> HandleAsync(CachedCustomerWithMetadataGetAllQuery query,
        CancellationToken cancellationToken = default)
    {
        // A paged request is passed to the reader unchanged, so its continuation token reaches the
        // caller. Only the unpaged path below applies the single-id-property rule.
        if (query.Paged) return await cachedCustomerWithMetadataReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        else {
            // Collects the names of the id filters that hold at least one value, so the check
            // below can name them in its message.
            List<string> propertiesSet = new();
            if (query.Ids.IsNullOrEmpty() == false)                 propertiesSet.Add(nameof(query.Ids));
            if (query.CompassAccountIds.IsNullOrEmpty() == false)   propertiesSet.Add(nameof(query.CompassAccountIds));
            if (query.InsightsAccountIds.IsNullOrEmpty() == false)  propertiesSet.Add(nameof(query.InsightsAccountIds));
            if (query.LinkAccountIds.IsNullOrEmpty() == false)      propertiesSet.Add(nameof(query.LinkAccountIds));
            if (query.ProClinicIds.IsNullOrEmpty() == false)        propertiesSet.Add(nameof(query.ProClinicIds));

            // For example, Ids and ProClinicIds both set throws "You have 2 set: Ids,
            // ProClinicIds". No filter set and exactly one filter set each have their own path
            // below.
            if (propertiesSet.Count > 1) throw new InvalidOperationException($"If Paged is false only one Ids property can be set. You have {propertiesSet.Count} set: {string.Join(", ", propertiesSet)}");

            IEnumerable<CachedCustomerWithMetadataModel> items;
            // With no id filter, every page is read. The lambda stores each page's parameters on
            // the caller's query object, so that object is changed by this call.
            if (propertiesSet.Any() == false)
            {
                items = await Bratalor.Central.Cloud.Domain.Common.AggregateReaderIterator.GetAllAsync(
                    async (p) => {
                        query.PageParameters = p;
                        return await cachedCustomerWithMetadataReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
                    }).ConfigureAwait(false);
            }
            else
            {
                // Single succeeds here because the count check above allows at most one entry and
                // this branch runs only when there is at least one.
                string idsProperty = propertiesSet.Single();
                items = await Bratalor.Central.Cloud.Domain.Common.AggregateReaderIterator.GetAllWithIdsAsync(
                    async (p, ids) => {
                        // The iterator supplies page parameters and an id list on each call. The
                        // list goes into the chosen property and the other four are nulled, so the
                        // reader always sees exactly one filter.
                        query.Ids = idsProperty == nameof(query.Ids) ? ids : null;
                        query.ProClinicIds = idsProperty == nameof(query.ProClinicIds) ? ids : null;
                        query.CompassAccountIds = idsProperty == nameof(query.CompassAccountIds) ? ids : null;
                        query.LinkAccountIds = idsProperty == nameof(query.LinkAccountIds) ? ids : null;
                        query.InsightsAccountIds = idsProperty == nameof(query.InsightsAccountIds) ? ids : null;
                        query.PageParameters = p;
                        return await cachedCustomerWithMetadataReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
                    },
                    this.GetIds(query, idsProperty)
                ).ConfigureAwait(false);
            }

            // The continuation token is null because the iterator has already read every page.
            return new PagedResult<CachedCustomerWithMetadataModel> {
                Items = items,
                ContinuationToken = null
            };
        }
    }

    ///////////////////////////////////////////////

    public async Task<CustomerWithMetadataModel> HandleAsync(CustomerGetByIdWithMetadataQuery query,
        CancellationToken cancellationToken = default)
    {
        // The id must be a non-empty string. The long.Parse below also requires it to be numeric
        // within long range: "abc" throws FormatException and a 20-digit number throws
        // OverflowException.
        RequiredStringValidator.Validate(query.Id, nameof(query.Id));

        Bratalor.Chargify.Domain.Customer.Models.CustomerModel customer = await this.customerWebClient.HandleAsync(new Bratalor.Chargify.Domain.Customer.Queries.CustomerGetByIdQuery {
            Id = long.Parse(query.Id),
        }, cancellationToken).ConfigureAwait(false);

        // Maps the raw customer and loads its metadata in one step. The metadata fields drive the
        // partner, client and client-group branches elsewhere in this class.
        CustomerWithMetadataModel customerWithMetadata = await this.customerMapper.MapAndFetchMetadataAsync(customer).ConfigureAwait(false);

        return customerWithMetadata;
    }

    public async Task<CustomerWithPartnerAndMetadataModel> HandleAsync(CustomerGetByIdWithPartnerAndMetadataQuery query,
        CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.Id, nameof(query.Id));

        CustomerWithMetadataModel customerWithMetadataModel = await this.HandleAsync(new CustomerGetByIdWithMetadataQuery {
            Id = query.Id,
        }, cancellationToken).ConfigureAwait(false);

        // Customer and Metadata are copied by reference from the metadata result. Partner stays
        // null unless one of the lookups below succeeds.
        CustomerWithPartnerAndMetadataModel customerWithPartnerAndMetadata = new() {
            Customer = customerWithMetadataModel.Customer,
            Metadata = customerWithMetadataModel.Metadata,
        };

        // A partner id stored in the metadata allows a single direct lookup. Without it, the
        // partner is found through the chain customer id to account to partner summary to full
        // partner.
        if (!string.IsNullOrEmpty(customerWithMetadataModel.Metadata.SalesforcePartnerId)) {
            try {
                // ObjectNotFoundException from the partner lookup is swallowed, so a customer with
                // no partner still returns, with Partner left null. Other exceptions propagate.
                customerWithPartnerAndMetadata.Partner = await this.HandleAsync(new CustomerGetPartnerWithPartnerIdQuery {
                    PartnerId = customerWithMetadataModel.Metadata.SalesforcePartnerId,
                }, cancellationToken).ConfigureAwait(false);
            }
            catch (ObjectNotFoundException) {}
        }
        else {
            try {
                // Any missing link in the account-to-partner chain throws ObjectNotFoundException.
                // It is swallowed here too, leaving Partner null.
                customerWithPartnerAndMetadata.Partner = await this.GetPartnerFromSalesforceWithCustomerIdAsync(query.Id, cancellationToken).ConfigureAwait(false);
            }
            catch (ObjectNotFoundException) {}
        }

        return customerWithPartnerAndMetadata;
    }

    public async Task<CustomerWithPartnerModel> HandleAsync(CustomerGetByIdWithPartnerQuery query,
        CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.Id, nameof(query.Id));

        CustomerWithMetadataModel customerWithMetadataModel = await this.HandleAsync(new CustomerGetByIdWithMetadataQuery {
            Id = query.Id,
        }, cancellationToken).ConfigureAwait(false);

        // Same partner resolution as the metadata-and-partner query above, but the result carries
        // only the customer and partner, without the metadata.
        CustomerWithPartnerModel customerWithPartner = new() {
            Customer = customerWithMetadataModel.Customer,
        };

        if (!string.IsNullOrEmpty(customerWithMetadataModel.Metadata.SalesforcePartnerId)) {
            try {
                customerWithPartner.Partner = await this.HandleAsync(new CustomerGetPartnerWithPartnerIdQuery {
                    PartnerId = customerWithMetadataModel.Metadata.SalesforcePartnerId,
                }, cancellationToken).ConfigureAwait(false);
            }
            catch (ObjectNotFoundException) { }
        }
        else {
            try {
                customerWithPartner.Partner = await this.GetPartnerFromSalesforceWithCustomerIdAsync(query.Id, cancellationToken).ConfigureAwait(false);
            }
            catch (ObjectNotFoundException) { }
        }

        return customerWithPartner;
    }

    public async Task<CustomerWithPartnerAndCommissionsModel> HandleAsync(CustomerGetByIdWithPartnerAndCommissionsQuery query,
        CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.Id, nameof(query.Id));

        // Partner resolution is reused from CustomerGetByIdWithPartnerQuery, so a missing partner
        // has already become null by the time it reaches this point.
        CustomerWithPartnerModel customerWithPartnerModel = await this.HandleAsync(new CustomerGetByIdWithPartnerQuery {
            Id = query.Id,
        }, cancellationToken).ConfigureAwait(false);

        CustomerWithPartnerAndCommissionsModel customerWithPartnerAndCommissions = new() {
            Customer = customerWithPartnerModel.Customer,
            Partner = customerWithPartnerModel.Partner,
        };

        // Commissions are fetched only when a partner was found; otherwise Commissions keeps
        // whatever default the model gives it.
        if (customerWithPartnerAndCommissions.Partner != null) {
            customerWithPartnerAndCommissions.Commissions = await this.GetAllCommissionsForPartnerAsync(customerWithPartnerAndCommissions.Partner.Id, cancellationToken).ConfigureAwait(false);
        }

        return customerWithPartnerAndCommissions;
    }

    public async Task<CustomerPartnerModel> HandleAsync(CustomerGetPartnerWithPartnerIdQuery query,
        CancellationToken cancellationToken = default)
    {
        // The partner is looked up directly by id without validating the id string.
        // ObjectNotFoundException from the client is not caught here; the composite queries above
        // catch it.
        PartnerModel salesforcePartner = await this.salesforcePartnerWebClient.HandleAsync(new PartnerGetByIdQuery {
            Id = query.PartnerId,
        }, cancellationToken).ConfigureAwait(false);

        // Map returns null when the partner client returns null, so callers may receive a null
        // partner without an exception.
        return this.Map(salesforcePartner);
    }

    public async Task<CustomerPartnerModel> HandleAsync(CustomerGetPartnerWithCustomerIdQuery query,
        CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.CustomerId, nameof(query.CustomerId));

        CustomerWithMetadataModel customerWithMetadataModel = await this.HandleAsync(new CustomerGetByIdWithMetadataQuery {
            Id = query.CustomerId,
        }, cancellationToken).ConfigureAwait(false);

        // IsNullOrWhiteSpace is used here while the composite queries use IsNullOrEmpty. A
        // whitespace-only partner id takes the account chain here but the direct lookup there.
        if (!string.IsNullOrWhiteSpace(customerWithMetadataModel.Metadata.SalesforcePartnerId)) {
            return await this.HandleAsync(new CustomerGetPartnerWithPartnerIdQuery {
                PartnerId = customerWithMetadataModel.Metadata.SalesforcePartnerId,
            }, cancellationToken).ConfigureAwait(false);
        }
        else {
            // Unlike the composite queries, this handler lets ObjectNotFoundException propagate
            // when no account or partner is linked to the customer.
            return await this.GetPartnerFromSalesforceWithCustomerIdAsync(query.CustomerId, cancellationToken).ConfigureAwait(false);
        }
    }

    public async Task<AccountSummaryModel> HandleAsync(CustomerGetSalesforceAccountWithCustomerIdQuery query,
        CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.CustomerId, nameof(query.CustomerId));

        // Returns the single account summary whose customer id matches. When none matches, the
        // not-found exception carries the customer id in its data.
        return await this.GetSalesforceAccountWithCustomerIdAsync(query.CustomerId, cancellationToken).ConfigureAwait(false);
    }

    ///////////////////////////////////////////////

    public async Task<CustomerModel> HandleAsync(CustomerGetByIdQuery query,
        CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.Id, nameof(query.Id));

        // The same numeric id rule applies as for the metadata query. MapAsync skips the metadata
        // fetch, so this is the lighter single-customer lookup.
        Bratalor.Chargify.Domain.Customer.Models.CustomerModel customer = await this.customerWebClient.HandleAsync(new Bratalor.Chargify.Domain.Customer.Queries.CustomerGetByIdQuery {
            Id = long.Parse(query.Id),
        }, cancellationToken).ConfigureAwait(false);

        CustomerModel mappedCustomer = await this.customerMapper.MapAsync(customer).ConfigureAwait(false);

        return mappedCustomer;
    }

    public async Task<CustomerWithMetadataModel> HandleAsync(CustomerGetByUserIdWithMetadataQuery query,
        CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.UserId, nameof(query.UserId));

        // The user id is sent as the customer reference, so these lookups depend on the reference
        // field holding the user id.
        Bratalor.Chargify.Domain.Customer.Models.CustomerModel customer = await this.customerWebClient.HandleAsync(new CustomerGetByReferenceQuery {
            Reference = query.UserId,
        }, cancellationToken).ConfigureAwait(false);

        CustomerWithMetadataModel customerWithMetadata = await this.customerMapper.MapAndFetchMetadataAsync(customer).ConfigureAwait(false);

        return customerWithMetadata;
    }

    public async Task<CustomerWithMetadataModel> HandleAsync(CustomerGetByEmailWithMetadataQuery query,
        CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.Email, nameof(query.Email));

        Bratalor.Chargify.Domain.Customer.Models.CustomerModel customer = await this.customerWebClient.HandleAsync(new Bratalor.Chargify.Domain.Customer.Queries.CustomerGetByEmailQuery {
            Email = query.Email,
        }, cancellationToken).ConfigureAwait(false);

        CustomerWithMetadataModel customerWithMetadata = await this.customerMapper.MapAndFetchMetadataAsync(customer).ConfigureAwait(false);

        return customerWithMetadata;
    }

    public async Task<CustomerModel> HandleAsync(CustomerGetByUserIdQuery query,
        CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.UserId, nameof(query.UserId));

        Bratalor.Chargify.Domain.Customer.Models.CustomerModel customer = await this.customerWebClient.HandleAsync(new CustomerGetByReferenceQuery {
            Reference = query.UserId,
        }, cancellationToken).ConfigureAwait(false);

        CustomerModel mappedCustomer = await this.customerMapper.MapAsync(customer).ConfigureAwait(false);

        return mappedCustomer;
    }

    public async Task<CustomerModel> HandleAsync(CustomerGetByEmailQuery query,
        CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.Email, nameof(query.Email));

        Bratalor.Chargify.Domain.Customer.Models.CustomerModel customer = await this.customerWebClient.HandleAsync(new Bratalor.Chargify.Domain.Customer.Queries.CustomerGetByEmailQuery {
            Email = query.Email,
        }, cancellationToken).ConfigureAwait(false);

        CustomerModel mappedCustomer = await this.customerMapper.MapAsync(customer).ConfigureAwait(false);

        return mappedCustomer;
    }

    public async Task<string> HandleAsync(CustomerGetIdByInsightsAccountIdFromCacheQuery query,
        CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.InsightsAccountId, nameof(query.InsightsAccountId));

        // On a cache miss, every customer is paged through with metadata to build the whole
        // dictionary. Later calls reuse the cached dictionary, so an account added afterwards is
        // not found until this cache entry is replaced.
        Dictionary<string, string> dictionary = await this.cache.GetOrAddAsync("chargifyinsightsdistributors.insightsaccountidcustomeriddictionary", () =>
            this.GetInsightsAccountIdCustomerIdDictionaryAsync(cancellationToken)
        ).ConfigureAwait(false);

        // A missing key throws ObjectNotFoundException and does not rebuild the dictionary.
        if (!dictionary.ContainsKey(query.InsightsAccountId))
            throw new ObjectNotFoundException("Customer with InsightsAccountId " + query.InsightsAccountId + " not found");

        return dictionary[query.InsightsAccountId];
    }

    public async Task<string> HandleAsync(CustomerGetIdByLegacyNetSuiteCustomerIdFromCacheQuery query,
        CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.LegacyNetSuiteCustomerId, nameof(query.LegacyNetSuiteCustomerId));

        // On a cache miss, the hourly JSON file is tried before the full customer scan, so the
        // expensive scan runs at most once per hour across processes that share the blob store.
        Dictionary<string, string> dictionary = await this.cache.GetOrAddAsync("chargifyinsightsdistributors.legacynetsuitecustomeridcustomeriddictionary", () =>
            this.GetLegacyNetSuiteCustomerIdCustomerIdDictionaryAsync(cancellationToken)
        ).ConfigureAwait(false);

        if (!dictionary.ContainsKey(query.LegacyNetSuiteCustomerId))
            throw new ObjectNotFoundException("Customer with LegacyNetSuiteCustomerId " + query.LegacyNetSuiteCustomerId + " not found");

        return dictionary[query.LegacyNetSuiteCustomerId];
    }

    public async Task<PagedResult<CustomerModel>> HandleAsync(CustomerGetAllQuery query,
        CancellationToken cancellationToken = default)
    {
        // Both bounds are normalized before they go to the web client and before the results are
        // checked against them, so the check below uses the same values the search used.
        if (query.DateOnOrAfter.HasValue) query.DateOnOrAfter = ChargifyTimestampNormalizer.Normalize(query.DateOnOrAfter.Value);
        if (query.DateOnOrBefore.HasValue) query.DateOnOrBefore = ChargifyTimestampNormalizer.Normalize(query.DateOnOrBefore.Value);

        // CreatedAt ordering returns one page from the web client with its own continuation token.
        // UpdatedAt ordering instead pages by time windows, and its token is a timestamp.
        if (query.OrderBy == DateFieldEnum.CreatedAt)
        {
            PagedResult<Bratalor.Chargify.Domain.Customer.Models.CustomerModel> pagedResult = await this.customerWebClient.HandleAsync(new Bratalor.Chargify.Domain.Customer.Queries.CustomerGetAllQuery {
                PageParameters = query.PageParameters,
                DateField = query.DateField,
                SearchText = query.SearchText,
                Sort = ChargifySortMapper.Map(query.SortDirection),
                StartDateTime = query.DateOnOrAfter,
                EndDateTime = query.DateOnOrBefore,
            }, cancellationToken).ConfigureAwait(false);

            var customerModels = await this.customerMapper.MapAllAsync(pagedResult.Items).ConfigureAwait(false);

            // Throws InvalidOperationException if any returned customer's chosen date falls
            // outside the requested bounds, so a result that disagrees with the filter is never
            // returned.
            this.ValidateResultsAreWithinDateParameters(customerModels, query.DateField, query.DateOnOrAfter, query.DateOnOrBefore);

            return new PagedResult<CustomerModel>
            {
                Items = customerModels,
                ContinuationToken = pagedResult.ContinuationToken,
            };
        }
        else if (query.OrderBy == DateFieldEnum.UpdatedAt)
        {
            // The window paging below always sorts ascending, filters on UpdatedAt and sets its
            // own page size of 200, so any other choice is rejected instead of ignored.
            if (query.SortDirection != Common.Models.SortDirectionEnum.Asc) throw new InvalidOperationException("If OrderBy is UpdatedAt SortDirection must be Asc");
            if (query.DateField != DateFieldEnum.UpdatedAt) throw new InvalidOperationException("If OrderBy is UpdatedAt DateField must be UpdatedAt");
            if (query.PageParameters?.MaxItemCount != null) throw new InvalidOperationException("If OrderBy is UpdatedAt MaxItemCount cannot be set");

            // A non-empty token is parsed as a round-trip timestamp, the boundary plus one second
            // that GetCustomersAsync wrote with ToString("O"). Without a token, the query's lower
            // bound is used, or a fixed default start if there is none.
            DateTime modifiedOnOrAfter = !string.IsNullOrEmpty(query.PageParameters?.ContinuationToken) ?
                ChargifyTimestampNormalizer.Normalize(DateTime.Parse(query.PageParameters.ContinuationToken, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)) :
                (query.DateOnOrAfter ?? new DateTime(2020, 01, 01, 0, 0, 0, DateTimeKind.Utc));

            // Without an upper bound the window runs to the current UTC time, so repeated calls
            // with the same query can see later changes.
            DateTime modifiedOnOrBefore = query.DateOnOrBefore ?? DateTime.UtcNow;

            // Returns the earliest window that fits in one page, with a continuation token for the
            // rest, or the whole range with a null token when it all fits.
            var result = await this.GetCustomersAsync(modifiedOnOrAfter, modifiedOnOrBefore, query.SearchText, cancellationToken).ConfigureAwait(false);

            // Checks against the window actually searched, which on a continued call starts at the
            // token time instead of the caller's DateOnOrAfter.
            this.ValidateResultsAreWithinDateParameters(result.Items, query.DateField, modifiedOnOrAfter, modifiedOnOrBefore);

            return result;
        }
        else throw new InvalidOperationException($"{query.OrderBy} Unknown OrderBy");
    }

    public async Task<PagedResult<CustomerWithMetadataModel>> HandleAsync(CustomerGetAllWithMetadataQuery query,
        CancellationToken cancellationToken = default)
    {
        // A null query and a null inner Query both throw ArgumentNullException with the parameter
        // name "Query".
        if (query?.Query == null) throw new ArgumentNullException(nameof(query.Query));

        // Runs the plain listing first, including its date checks, then loads metadata for that
        // page's customers. The continuation token is passed through unchanged.
        PagedResult<CustomerModel> baseResult = await this.HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);
        IEnumerable<CustomerWithMetadataModel> customersWithMetadata = await this.customerMapper.MapAllWithMetadataAsync(baseResult.Items).ConfigureAwait(false);

        return new PagedResult<CustomerWithMetadataModel>()
        {
            Items = customersWithMetadata,
            ContinuationToken = baseResult.ContinuationToken,
        };
    }

    public async Task<IEnumerable<MedicalCredentialModel>> HandleAsync(CustomerGetAllMedicalCredentialsQuery query,
        CancellationToken cancellationToken = default)
    {
        // The credential list comes from the allowed values of the "Credentials" metafield on the
        // "customers" resource type.
        var metafield = await this.metafieldWebClient.HandleAsync(new MetafieldGetByNameQuery {
            Name = "Credentials",
            ResourceType = "customers",
        }, cancellationToken).ConfigureAwait(false);

        // For example, allowed values RN, None, MD, Other give MD then RN. A metafield with no
        // Enum list yields an empty list; sorting uses the default string comparer.
        return metafield.Enum?.Where(n => n != "None" && n != "Other")!.OrderBy(n => n)?.Select(e => new MedicalCredentialModel { Name = e })?.ToList() ??
            new List<MedicalCredentialModel>();
    }

    public async Task<IEnumerable<MedicalCredentialModel>> HandleAsync(CustomerGetAllMedicalCredentialsFromCacheQuery query,
        CancellationToken cancellationToken = default)
    {
        // Cached under a fixed key, so the metafield is read once and reused until the cache entry
        // is replaced.
        return await this.cache.GetOrAddAsync("registrations.medicalcredentials", () =>
            this.HandleAsync(new CustomerGetAllMedicalCredentialsQuery(), cancellationToken)
        ).ConfigureAwait(false);
    }

    public async Task<IEnumerable<Bratalor.Lucid.Cloud.Domain.ClientGroup.Models.ClientGroupSummaryModel>> HandleAsync(CustomerGetLucidClientGroupsQuery query,
        CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.Id, nameof(query.Id));

        CustomerWithMetadataModel customer = await this.HandleAsync(new CustomerGetByIdWithMetadataQuery {
            Id = query.Id,
        }, cancellationToken).ConfigureAwait(false);

        // Throws ObjectNotFoundException when the customer's metadata has no LinkAccountId, so an
        // unlinked customer is reported and not treated as having no groups.
        if (string.IsNullOrEmpty(customer.Metadata.LinkAccountId))
            throw new ObjectNotFoundException("Customer " + query.Id + " LinkAccountId not found");

        // The group query is unpaged, so all summaries for the account are returned in one result.
        var linkClientGroups = await this.lucidClientGroupWebClient.HandleAsync(new Bratalor.Lucid.Cloud.Domain.ClientGroup.Queries.ClientGroupGetAllSummariesQuery {
            Query = new Bratalor.Lucid.Cloud.Domain.ClientGroup.Queries.ClientGroupGetAllQuery {
                AccountId = customer.Metadata.LinkAccountId,
                Paged = false,
            }
        }, cancellationToken).ConfigureAwait(false);

        return linkClientGroups.Items;
    }

    public async Task<IEnumerable<CustomerClientModel>> HandleAsync(CustomerGetClientsQuery query,
        CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.Id, nameof(query.Id));

        CustomerWithMetadataModel customerModel = await this.HandleAsync(new CustomerGetByIdWithMetadataQuery {
            Id = query.Id,
        }, cancellationToken).ConfigureAwait(false);

        // These checks run after the customer fetch, so an unknown customer id reports not-found
        // before any of these usage errors. The scan-date and group filters are accepted only for
        // the lucid source.
        if (query.ScanBefore.HasValue && query.SourceSystemId != "lucid") throw new InvalidOperationException("ScanBefore can only be used if SourceSystemId = lucid");
        if (query.ScanOnOrAfter.HasValue && query.SourceSystemId != "lucid") throw new InvalidOperationException("ScanOnOrAfter can only be used if SourceSystemId = lucid");
        if (!string.IsNullOrEmpty(query.LucidClientGroupId) && query.SourceSystemId != "lucid") throw new InvalidOperationException("LucidClientGroupId can only be used if SourceSystemId = lucid");

        IEnumerable<CustomerClientModel>? customerClientModels;

        // An empty source id is not an error; it produces an empty list at the end.
        if (string.IsNullOrEmpty(query.SourceSystemId)) customerClientModels = null;
        else if (query.SourceSystemId == "pro")
        {
            // Each source needs its own account id from the metadata; a customer without the pro
            // clinic id gets ObjectNotFoundException.
            if (string.IsNullOrEmpty(customerModel.Metadata.ProClinicId))
                throw new ObjectNotFoundException("Customer " + query.Id + " ProClinic not found");

            var getAllQuery = new Bratalor.Pro.WebClient.Domain.Client.Queries.ClientGetAllQuery
            {
                ClinicId = customerModel.Metadata.ProClinicId,
            };

            // Every page of the clinic's clients is read. The lambda stores each page's parameters
            // on getAllQuery, so it must not be shared between concurrent calls.
            IEnumerable<Bratalor.Pro.WebClient.Domain.Client.Models.ClientResponse>? proClients = await Bratalor.Central.Cloud.Domain.Common.AggregateReaderIterator.GetAllAsync(
                async (p) => {
                    getAllQuery.PageParameters = p;
                    return await proClientWebClient.HandleAsync(getAllQuery, cancellationToken).ConfigureAwait(false);
                }).ConfigureAwait(false);

            // Archived clients are dropped here after all pages are fetched, because the pro query
            // sets no archived filter.
            customerClientModels = proClients?.Where(c => c.Archived == false)?.Select(c => this.Map(c))?.ToList();
        }
        else if (query.SourceSystemId == "compass")
        {
            if (string.IsNullOrEmpty(customerModel.Metadata.CompassAccountId))
                throw new ObjectNotFoundException("Customer " + query.Id + " CompassAccount not found");

            var getAllQuery = new Bratalor.Compass.WebClient.Domain.Client.Queries.ClientGetAllQuery
            {
                AccountId = customerModel.Metadata.CompassAccountId,
            };

            IEnumerable<Bratalor.Compass.WebClient.Domain.Client.Models.ClientResponse>? compassClients = await Bratalor.Central.Cloud.Domain.Common.AggregateReaderIterator.GetAllAsync(
                async (p) => {
                    getAllQuery.PageParameters = p;
                    return await compassClientWebClient.HandleAsync(getAllQuery, cancellationToken).ConfigureAwait(false);
                }).ConfigureAwait(false);

            // The compass branch filters archived clients on this side, the same way as the pro
            // branch, after reading every page.
            customerClientModels = compassClients?.Where(c => c.Archived == false)?.Select(c => this.Map(c))?.ToList();
        }
        else if (query.SourceSystemId == "insights")
        {
            if (string.IsNullOrEmpty(customerModel.Metadata.InsightsAccountId))
                throw new ObjectNotFoundException("Customer " + query.Id + " InsightsAccount not found");

            // The insights query asks the server for non-archived clients in a single unpaged
            // result, so no iterator is needed.
            var iq = new Bratalor.Insights.Cloud.Domain.Client.Queries.ClientGetAllQuery
            {
                Paged = false,
                Archived = false,
                AccountId = customerModel.Metadata.InsightsAccountId,
            };

            IEnumerable<Bratalor.Insights.Cloud.Domain.Client.Models.ClientModel> insightsClients = (await this.insightsClientWebClient.HandleAsync(iq, cancellationToken).ConfigureAwait(false)).Items;

            // Resolves parents within the returned set, so a child's email and phone are replaced
            // by its parent's email.
            customerClientModels = this.MapInsightsClients(insightsClients);
        }
        else if (query.SourceSystemId == "lucid")
        {
            if (string.IsNullOrEmpty(customerModel.Metadata.LinkAccountId))
                throw new ObjectNotFoundException("Customer " + query.Id + " LinkAccountId not found");

            // Scan-date and client-group filters are passed through to the server; they were
            // checked above to be used only with this source.
            var lq = new Bratalor.Lucid.Cloud.Domain.Client.Queries.ClientGetAllQuery
            {
                Paged = false,
                Archived = false,
                AccountId = customerModel.Metadata.LinkAccountId,
                ScanBefore = query.ScanBefore,
                ScanOnOrAfter = query.ScanOnOrAfter,
                ClientGroupId = query.LucidClientGroupId,
            };

            IEnumerable<Bratalor.Lucid.Cloud.Domain.Client.Models.ClientModel> lucidClients = (await this.lucidClientWebClient.HandleAsync(lq, cancellationToken).ConfigureAwait(false)).Items;

            customerClientModels = this.MapLucidClients(lucidClients);
        }
        else throw new ObjectNotFoundException(query.SourceSystemId + " is not a support SourceSystemId. The only supported values are pro, compass, and insights");

        // Null from any branch, including the empty-source case, becomes an empty list, so callers
        // never receive null.
        return customerClientModels ?? new List<CustomerClientModel>();
    }

    public async Task<byte[]> HandleAsync(CustomerGetClientsExcelFileQuery query,
        CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(query.Id, nameof(query.Id));
        RequiredStringValidator.Validate(query.TargetFormatSystemId, nameof(query.TargetFormatSystemId));
        // Only the lucid file layout exists, but the source system can still be any value accepted
        // by CustomerGetClientsQuery.
        if (query.TargetFormatSystemId != "lucid") throw new ObjectNotFoundException(query.TargetFormatSystemId + " is not a support TargetFormatSystemId. The only supported value is lucid");

        IEnumerable<CustomerClientModel> customerClientModels = await this.HandleAsync(new CustomerGetClientsQuery {
            Id = query.Id,
            SourceSystemId = query.SourceSystemId,
            ScanBefore = query.ScanBefore,
            ScanOnOrAfter = query.ScanOnOrAfter,
            LucidClientGroupId = query.LucidClientGroupId,
        }, cancellationToken).ConfigureAwait(false);

        // The writer turns the mapped clients into file bytes in the lucid layout; an empty client
        // list still produces a file.
        return this.customerClientExcelWriter.GetLucidFileAsBytes(customerClientModels);
    }

    ///////////////////////////////////////////////
    // Private Methods
    ///////////////////////////////////////////////

    private async Task<CachedCustomerWithMetadataModel> CacheAndGetCustomerWithMetadataAsync(string customerId, CancellationToken cancellationToken = default)
    {
        // The customer is fetched live with metadata, so a bad or unknown id fails here before
        // anything is inserted.
        var customer = await this.HandleAsync(new CustomerGetByIdWithMetadataQuery {
            Id = customerId,
        }, cancellationToken).ConfigureAwait(false);

        var request = new CachedAggregateAddRequest<CustomerWithMetadataModel>
        {
            Model = customer,
        };
        // The aggregate identifier comes from the mapped customer's id, not from the customerId
        // argument.
        var cachedCustomer = new CachedCustomerWithMetadataAggregate(new CachedCustomerWithMetadataIdentifier(customer.Customer.Id), request);

        try
        {
            // Insert returns the stored model, so the caller receives the same shape the reader
            // would have returned.
            return await this.cachedCustomerWithMetadataRepository.InsertAsync(cachedCustomer, cancellationToken: cancellationToken).ConfigureAwait(false);
        }
        catch (ObjectAlreadyExistsException)
        {
            // ObjectAlreadyExistsException means another call inserted this customer between the
            // failed read and this insert, so the stored copy is read back through the get-by-id
            // handler.
            return await this.HandleAsync(new CachedCustomerWithMetadataGetByIdQuery {
                Id = customerId,
            }, cancellationToken).ConfigureAwait(false);
        }
    }

    private async Task<IEnumerable<CustomerPartnerCommissionModel>> GetAllCommissionsForPartnerAsync(string partnerId,
        CancellationToken cancellationToken)
    {
        RequiredStringValidator.Validate(partnerId, nameof(partnerId));

        // Commissions created before the fixed cutoff are never requested, whatever the partner's
        // history.
        CommissionGetAllSummariesQuery query = new CommissionGetAllSummariesQuery
        {
            CreatedOnOrAfter = new DateTime(2023, 01, 01, 0, 0, 0, DateTimeKind.Utc),
            ReferredById = partnerId,
        };

        // Every page of commission summaries for the partner is read before mapping.
        var commissionSummaries = await Bratalor.Central.Cloud.Domain.Common.AggregateReaderIterator.GetAllAsync(
            async (p) => {
                query.PageParameters = p;
                return await this.salesforceCommissionWebClient.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            }).ConfigureAwait(false);

        // Summaries are mapped and ordered newest first by creation date. A null sequence from the
        // iterator gives an empty list.
        return commissionSummaries?.Select(this.Map)?.OrderByDescending(c => c.Date)?.ToList() ??
            new List<CustomerPartnerCommissionModel>();
    }

    private async Task<PagedResult<CustomerModel>> GetAllCustomersAsync(DateTime modifiedOnOrAfter,
        DateTime modifiedBefore,
        string? searchText,
        CancellationToken cancellationToken)
    {
        // The window is read with UpdatedAt filtering and ascending order through the public
        // listing handler, so the same normalization and date checks apply to every page.
        var query	= new Customer.Queries.CustomerGetAllQuery {
			DateOnOrAfter	 = modifiedOnOrAfter,
			DateOnOrBefore	 = modifiedBefore,
			SearchText	     = searchText,
			DateField	 	 = DateFieldEnum.UpdatedAt,
			SortDirection	 = Common.Models.SortDirectionEnum.Asc,
		};

        // Every page is read at 200 items per page, however many customers share the window, so a
        // busy short window still returns completely.
        var	results = await Bratalor.Central.Cloud.Domain.Common.AggregateReaderIterator.GetAllAsync(
			async (p) => {
                query.PageParameters = p;
				return await HandleAsync(query, cancellationToken).ConfigureAwait(false);
			}, maxItemCount: 200).ConfigureAwait(false);

		// The pages are merged and re-sorted by last modified date so the combined result is
		// ascending across page boundaries.
		results	= results.OrderBy(i => i.AggregateInfo.LastModifiedDate).ToList();

        // The token is null because the window was read to its end.
        return new PagedResult<CustomerModel>()
        {
            Items = results,
            ContinuationToken = null,
        };
    }

    /// <summary>
    /// Returns the earliest part of the range that fits within 200 customers, halving the range as
    /// needed. When only part was read, a timestamp token marks where the next call must start.
    /// </summary>
    private async Task<PagedResult<CustomerModel>> GetCustomersAsync(DateTime modifiedOnOrAfter,
        DateTime modifiedOnOrBefore,
        string? searchText,
        CancellationToken cancellationToken = default)
    {
        // Need to normalize these parameters for caching/manually scheduled statistics. Otherwise, the milliseconds come into play and cause extra rows to appear on edges
        modifiedOnOrAfter = ChargifyTimestampNormalizer.Normalize(modifiedOnOrAfter);
        // Both bounds go through the same normalizer as the listing handler, so recursion and
        // validation compare equal values.
        modifiedOnOrBefore = ChargifyTimestampNormalizer.Normalize(modifiedOnOrBefore);

        // for some cases proactively scheduled statistics will have modifiedOnOrAfter ahead of modifiedOnOrBefore.
        // can just stop processing since there is no data to be against in the incoming date range.
        if (modifiedOnOrAfter > modifiedOnOrBefore)
            return new PagedResult<CustomerModel> { Items = new List<CustomerModel>(), ContinuationToken = null };

        // Windows under 10 seconds are not split further; every page in them is read instead. This
        // stops the halving from recursing without end on many changes packed close together.
        if (modifiedOnOrBefore - modifiedOnOrAfter < TimeSpan.FromSeconds(10))
            return await this.GetAllCustomersAsync(modifiedOnOrAfter, modifiedOnOrBefore, searchText, cancellationToken).ConfigureAwait(false);

        // take a small subset then work our way deeper if 200 or more
        var firstResult = await this.HandleAsync(new CustomerGetAllQuery {
            SearchText = searchText,
            DateOnOrAfter = modifiedOnOrAfter,
            DateOnOrBefore = modifiedOnOrBefore,
            DateField = DateFieldEnum.UpdatedAt,
            SortDirection = Common.Models.SortDirectionEnum.Asc,
            PageParameters = new PageParametersModel {
                ContinuationToken = null,
                MaxItemCount = 200,
            }
        }, cancellationToken).ConfigureAwait(false);

        // The page with token "2" is probed. Any item there means the range holds more than one
        // page of 200, and the range is split.
        var secondResult = await this.HandleAsync(new CustomerGetAllQuery {
            SearchText = searchText,
            DateOnOrAfter = modifiedOnOrAfter,
            DateOnOrBefore = modifiedOnOrBefore,
            DateField = DateFieldEnum.UpdatedAt,
            SortDirection = Common.Models.SortDirectionEnum.Asc,
            PageParameters = new PageParametersModel {
                ContinuationToken = "2",
                MaxItemCount = 200,
            }
        }, cancellationToken).ConfigureAwait(false);

        // An empty probe means the first page already holds the whole range. It is sorted
        // ascending and returned with a null token, marking the range as finished.
        if (secondResult.Items == null || secondResult.Items.Any() == false)
        {
            // the whole date range fits in the first page
            firstResult.Items = firstResult.Items?.OrderBy(i => i.AggregateInfo.LastModifiedDate).ToList() ?? new List<CustomerModel>();
            firstResult.ContinuationToken = null;
            return firstResult;
        }

        // more than one page in the date range: split it in half and work on the earlier half first
        var newModifiedOnOrBefore = modifiedOnOrAfter + (modifiedOnOrBefore - modifiedOnOrAfter) / 2;

        // For a 100-second range starting at 0 s, the midpoint is 50 s. It is normalized so the
        // token built from it below lines up with the bounds used elsewhere.
        newModifiedOnOrBefore = ChargifyTimestampNormalizer.Normalize(newModifiedOnOrBefore);

        // Only the earlier half is read now; the later half is left for the caller's next call,
        // through the token set below.
        var recursiveResult = await this.GetCustomersAsync(modifiedOnOrAfter, newModifiedOnOrBefore, searchText, cancellationToken).ConfigureAwait(false);

        // A null token means the earlier half was read completely. In the 0 to 100 s example the
        // next call must start at 51 s. A non-null token came from a deeper split with a smaller
        // boundary and is passed up unchanged.
        if (recursiveResult.ContinuationToken == null)
        {
            var nextModifiedOnOrAfter = newModifiedOnOrBefore.AddSeconds(1);
            // Guards against the next start falling before this range's start, which would make
            // paging repeat earlier data.
            if (nextModifiedOnOrAfter < modifiedOnOrAfter)
                throw new InvalidOperationException($"nextModifiedOnOrAfter {nextModifiedOnOrAfter} cannot be less than modifiedOnOrAfter {modifiedOnOrAfter}");

            // The token is written in round-trip "O" format, the form the UpdatedAt branch of
            // HandleAsync(CustomerGetAllQuery) parses back into the next lower bound.
            recursiveResult.ContinuationToken = newModifiedOnOrBefore.AddSeconds(1).ToString("O");
            return recursiveResult;
        }
        else
        {
            return recursiveResult;
        }
    }

    /// <summary>
    /// Returns the list held by the property named in idsProperty. The names come from nameof on
    /// the same query, so an unknown name throws ObjectNotFoundException.
    /// </summary>
    private IEnumerable<string> GetIds(CachedCustomerWithMetadataGetAllQuery query, string idsProperty) {
        if (idsProperty == nameof(query.Ids)) return query.Ids;
        else if (idsProperty == nameof(query.ProClinicIds)) return query.ProClinicIds;
        else if (idsProperty == nameof(query.CompassAccountIds)) return query.CompassAccountIds;
        else if (idsProperty == nameof(query.LinkAccountIds)) return query.LinkAccountIds;
        else if (idsProperty == nameof(query.InsightsAccountIds)) return query.InsightsAccountIds;

        else throw new ObjectNotFoundException("idsProperty " + idsProperty + " not found");
    }

    /// <summary>
    /// Pages through every customer with metadata until the continuation token is null. Each call
    /// reads the whole customer list, so it is reached only on a cache miss.
    /// </summary>
    private async Task<Dictionary<string, string>> GetInsightsAccountIdCustomerIdDictionaryAsync(CancellationToken cancellationToken)
    {
        Dictionary<string, string> dictionary = new();
        string? continuationToken = null;
        do
        {
            var customers = await this.HandleAsync(new CustomerGetAllWithMetadataQuery {
                Query = new CustomerGetAllQuery {
                    PageParameters = new PageParametersModel {
                        ContinuationToken = continuationToken,
                    },
                }
            }, cancellationToken).ConfigureAwait(false);

            if (customers.Items != null && customers.Items.Any())
            {
                foreach (CustomerWithMetadataModel customer in customers.Items)
                {
                    // Customers without an insights account id are skipped. When two customers
                    // share one, the first one paged in keeps the entry.
                    if (!string.IsNullOrEmpty(customer.Metadata?.InsightsAccountId) && !dictionary.ContainsKey(customer.Metadata.InsightsAccountId)) {
                        dictionary[customer.Metadata.InsightsAccountId] = customer.Customer.Id;
                    }
                }
            }
            // The loop ends only when a page returns a null token, so a source that kept returning
            // tokens would keep this loop reading.
            continuationToken = customers.ContinuationToken;
        }
        while (continuationToken != null);

        return dictionary;
    }

    private async Task<Dictionary<string, string>> GetLegacyNetSuiteCustomerIdCustomerIdDictionaryAsync(CancellationToken cancellationToken)
    {
        // The name changes every UTC hour, so each saved dictionary is reused for at most that
        // hour. The parts are not zero-padded, so hour 9 appears as "9".
        DateTime now = DateTime.UtcNow;
        string fileName = $"LegacyNetSuiteCustomerIdCustomerIdDictionary-{now.Year}-{now.Month}-{now.Day}-{now.Hour}.json";

        // An existing file for this hour is deserialized and returned without scanning customers;
        // only ObjectNotFoundException falls through to rebuilding.
        try {
            return JsonSerializer.Deserialize<Dictionary<string, string>>(
                await this.resourceReader.GetAsStringAsync(fileName, cancellationToken).ConfigureAwait(false));
        }
        catch (ObjectNotFoundException) {
        }

        Dictionary<string, string> dictionary = new();
        string? continuationToken = null;
        do
        {
            var customers = await this.HandleAsync(new CustomerGetAllWithMetadataQuery {
                Query = new CustomerGetAllQuery {
                    PageParameters = new PageParametersModel {
                        ContinuationToken = continuationToken,
                    },
                }
            }, cancellationToken).ConfigureAwait(false);

            if (customers.Items != null && customers.Items.Any())
            {
                foreach (CustomerWithMetadataModel customer in customers.Items)
                {
                    // A customer can carry several legacy ids, and each one maps to that customer.
                    // When two customers claim the same legacy id, the first one paged in keeps
                    // it.
                    if (customer.Metadata?.LegacyNetSuiteCustomerIds != null && customer.Metadata.LegacyNetSuiteCustomerIds.Any()) {
                        foreach (string legacyNetSuiteCustomerId in customer.Metadata?.LegacyNetSuiteCustomerIds!)
                        {
                            if (!dictionary.ContainsKey(legacyNetSuiteCustomerId)) {
                                dictionary[legacyNetSuiteCustomerId] = customer.Customer.Id;
                            }
                        }
                    }
                }
            }
            // Paging stops when the listing returns a null continuation token.
            continuationToken = customers.ContinuationToken;
        }
        while (continuationToken != null);

        try
        {
            // The freshly built dictionary is saved under this hour's name so other calls within
            // the hour can read it instead of scanning.
            var json = JsonSerializer.Serialize(dictionary);
            var jsonBytes = Encoding.UTF8.GetBytes(json);
            // ObjectAlreadyExistsException means another writer saved this hour's file first. The
            // file is left as it is and the dictionary built here is still returned.
            await resourceRepository.InsertAsync(fileName, jsonBytes, cancellationToken: cancellationToken).ConfigureAwait(false);
        }
        catch (ObjectAlreadyExistsException) {
            // this is fine
        }

        return dictionary;
    }

    /// <summary>
    /// Resolves the partner through three calls: account by customer id, partner summary by account
    /// id, then the full partner by summary id. A missing account or partner throws
    /// ObjectNotFoundException, with the id attached in the exception's data.
    /// </summary>
    private async Task<CustomerPartnerModel> GetPartnerFromSalesforceWithCustomerIdAsync(string customerId,
        CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(customerId, nameof(customerId));

        AccountSummaryModel salesforceAccountSummary = await this.GetSalesforceAccountWithCustomerIdAsync(customerId, cancellationToken).ConfigureAwait(false);
        PartnerSummaryModel salesforcePartnerSummary = await this.GetSalesforcePartnerWithAccountIdAsync(salesforceAccountSummary.Id, cancellationToken).ConfigureAwait(false);

        PartnerModel salesforcePartner = await this.salesforcePartnerWebClient.HandleAsync(new PartnerGetByIdQuery {
            Id = salesforcePartnerSummary.Id,
        }, cancellationToken).ConfigureAwait(false);

        return this.Map(salesforcePartner);
    }

    private CustomerPartnerPaymentMethodEnum? GetPartnerPaymentMethod(string paymentMethod)
    {
        if (string.IsNullOrEmpty(paymentMethod)) return null;

        // The comparison ignores case, so "ACH", "ach" and "PayPal" all match. An empty or
        // unrecognized value maps to null.
        if (paymentMethod.ToLowerInvariant() == "ach") return CustomerPartnerPaymentMethodEnum.Ach;
        else if (paymentMethod.ToLowerInvariant() == "paypal") return CustomerPartnerPaymentMethodEnum.PayPal;

        return null;
    }

    private async Task<AccountSummaryModel> GetSalesforceAccountWithCustomerIdAsync(string customerId,
        CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(customerId, nameof(customerId));

        // Accounts are filtered on the customer id stored against each account.
        AccountGetAllSummariesQuery getAllQuery = new AccountGetAllSummariesQuery
        {
            ChargifyCustomerId = customerId,
        };

        try
        {
            // Pages through the account summaries and expects exactly one match. The message text
            // is used when no account matches the customer id.
            return await Bratalor.Central.Cloud.Domain.Common.AggregateReaderIterator.GetSingleAsync(
                async (p) =>
                {
                    getAllQuery.PageParameters = p;
                    return await salesforceAccountWebClient.HandleAsync(getAllQuery, cancellationToken).ConfigureAwait(false);
                }, "Salesforce Account with CustomerId " + customerId + " not found").ConfigureAwait(false);
        }
        catch (ObjectNotFoundException ex)
        {
            // The customer id is added to the exception's data under a fixed key before
            // rethrowing, so callers can tell which link in the partner chain was missing.
            throw ex.AddToData("NoSalesforceAccountForCustomer", customerId);
        }
    }

    private async Task<PartnerSummaryModel> GetSalesforcePartnerWithAccountIdAsync(string accountId,
        CancellationToken cancellationToken = default)
    {
        RequiredStringValidator.Validate(accountId, nameof(accountId));

        // Partner summaries are filtered by the account id returned from the account lookup.
        PartnerGetAllSummariesQuery getAllQuery = new PartnerGetAllSummariesQuery {
            AccountId = accountId,
        };

        try
        {
            return await Bratalor.Central.Cloud.Domain.Common.AggregateReaderIterator.GetSingleAsync(
                async (p) =>
                {
                    getAllQuery.PageParameters = p;
                    return await salesforcePartnerWebClient.HandleAsync(getAllQuery, cancellationToken).ConfigureAwait(false);
                }, "Salesforce Partner with salesforce accountId " + accountId + " not found").ConfigureAwait(false);
        }
        catch (ObjectNotFoundException ex)
        {
            // Same pattern as the account lookup: the account id is attached under its own key
            // before rethrowing.
            throw ex.AddToData("NoSalesforcePartnerForAccount", accountId);
        }
    }

    /// <summary>
    /// Null maps to null. Dates are converted to UTC, and an amount, when present, is always
    /// labeled USD; there is no currency field to read from the summary.
    /// </summary>
    private CustomerPartnerCommissionModel? Map(CommissionSummaryModel? commissionSummary)
    {
        if (commissionSummary == null) return null;

        return new CustomerPartnerCommissionModel
        {
            Date = commissionSummary.CreatedDate.UtcDateTime,
            ReferralName = commissionSummary.ReferralName,
            ProductName = commissionSummary.ProductName,
            Status = commissionSummary.Status,
            Amount = commissionSummary.Amount.HasValue ? new CurrencyPriceModel { Amount = commissionSummary.Amount.Value, Currency = "USD" } : null,
            PaidDate = commissionSummary.DatePaid?.UtcDateTime,
        };
    }

    //NOTE:  Only supports email address for Paypal and ACH bank account numbers for ACH
    private CustomerPartnerModel? Map(PartnerModel? salesforcePartner)
    {
        // A null partner maps to null, which the direct partner lookups pass on to their callers.
        if (salesforcePartner == null) return null;

        CustomerPartnerModel partnerModel = new CustomerPartnerModel
        {
            Id = salesforcePartner.Id,
            PaymentMethod = GetPartnerPaymentMethod(salesforcePartner.PaymentMethod),
            TaxId = salesforcePartner.TaxIdNumber,
        };

        // With no recognized payment method, only id and tax id are filled, and neither the PayPal
        // nor the ACH details are set.
        if (partnerModel.PaymentMethod == null) return partnerModel;

        // Exactly one of PayPal or Ach is filled, matching the payment method, so the other stays
        // null.
        if (partnerModel.PaymentMethod == CustomerPartnerPaymentMethodEnum.PayPal)
        {
            partnerModel.PayPal = new CustomerPartnerPayPalModel
            {
                Email = salesforcePartner.PaymentEmail,
            };
        }
        else if (partnerModel.PaymentMethod == CustomerPartnerPaymentMethodEnum.Ach)
        {
            partnerModel.Ach = new CustomerPartnerAchModel
            {
                BankName = salesforcePartner.AchBankName,
                AccountNumber = salesforcePartner.AchAccountNumber,
                RoutingNumber = salesforcePartner.AchRoutingNumber
            };
        }

        return partnerModel;
    }

    /// <summary>
    /// When the client has a parent in the same result set, the client's own email and phone are
    /// left null, and ParentEmail holds the parent's email. A client without a parent keeps its own
    /// contact details.
    /// </summary>
    private CustomerClientModel? Map(Bratalor.Insights.Cloud.Domain.Client.Models.ClientModel? client, Bratalor.Insights.Cloud.Domain.Client.Models.ClientModel? parent)
    {
        if (client == null) return null;

        return new CustomerClientModel {
            Email = parent != null ? null : client.ContactInfo?.Email,
            ParentEmail = parent == null ? null : parent.ContactInfo?.Email,
            Phone = parent != null ? null : client.ContactInfo?.Phone,
            FirstName = client.PersonInfo?.Name?.FirstName,
            LastName = client.PersonInfo?.Name?.LastName,
            Gender = Map(client.PersonInfo?.Gender),
            DateOfBirth = Map(client.PersonInfo?.DateOfBirth),
        };
    }

    /// <summary>
    /// Same parent rule as the insights mapping, using the lucid gender and date mappings, which
    /// accept only Male and Female.
    /// </summary>
    private CustomerClientModel? Map(Bratalor.Lucid.Cloud.Domain.Client.Models.ClientModel? client, Bratalor.Lucid.Cloud.Domain.Client.Models.ClientModel? parent)
    {
        if (client == null) return null;

        return new CustomerClientModel {
            Email = parent != null ? null : client.ContactInfo?.Email,
            ParentEmail = parent == null ? null : parent.ContactInfo?.Email,
            Phone = parent != null ? null : client.ContactInfo?.Phone,
            FirstName = client.PersonInfo?.Name?.FirstName,
            LastName = client.PersonInfo?.Name?.LastName,
            Gender = Map(client.PersonInfo?.Gender),
            DateOfBirth = Map(client.PersonInfo?.DateOfBirth),
        };
    }

    /// <summary>
    /// Pro clients have no parent handling; the email and first phone are taken directly from the
    /// client.
    /// </summary>
    private CustomerClientModel? Map(Bratalor.Pro.WebClient.Domain.Client.Models.ClientResponse? client)
    {
        if (client == null) return null;

        return new CustomerClientModel {
            Email = client.ContactInfo?.Email,
            FirstName = client.PersonInfo?.Name?.FirstName,
            LastName = client.PersonInfo?.Name?.LastName,
            Gender = Map(client.PersonInfo?.Gender),
            Phone = client.ContactInfo?.Phone1,
            DateOfBirth = Map(client.PersonInfo?.DateOfBirth),
        };
    }

    /// <summary>
    /// Unrecognized gender values throw ObjectNotFoundException, matching the other source
    /// mappings.
    /// </summary>
    private GenderEnum? Map(Bratalor.Pro.WebClient.Domain.Common.PersonInfoDtoGender? gender)
    {
        if (gender == null) return null;
        return gender switch
        {
            Bratalor.Pro.WebClient.Domain.Common.PersonInfoDtoGender.Male => GenderEnum.Male,
            Bratalor.Pro.WebClient.Domain.Common.PersonInfoDtoGender.Female => GenderEnum.Female,
            Bratalor.Pro.WebClient.Domain.Common.PersonInfoDtoGender.Other => GenderEnum.Other,
            _ => throw new ObjectNotFoundException($"Unknown Gender {gender.Value}"),
        };
    }

    /// <summary>
    /// Compass clients map like pro clients: own email and first phone, with no parent lookup.
    /// </summary>
    private CustomerClientModel? Map(Bratalor.Compass.WebClient.Domain.Client.Models.ClientResponse? client)
    {
        if (client == null) return null;

        return new CustomerClientModel {
            Email = client.ContactInfo?.Email,
            FirstName = client.PersonInfo?.Name?.FirstName,
            LastName = client.PersonInfo?.Name?.LastName,
            Gender = Map(client.PersonInfo?.Gender),
            Phone = client.ContactInfo?.Phone1,
            DateOfBirth = Map(client.PersonInfo?.DateOfBirth),
        };
    }

    /// <summary>
    /// DateTimeOffset.Date takes the calendar date in the value's own offset without converting to
    /// UTC, so the stored birth date is not shifted.
    /// </summary>
    private DateModel? Map(DateTimeOffset? dateOfBirth)
    {
        if (dateOfBirth == null) return null;
        return new DateModel(dateOfBirth.Value.Date);
    }

    /// <summary>
    /// Same three-value mapping as the pro gender enum, for the compass enum type.
    /// </summary>
    private GenderEnum? Map(Bratalor.Compass.WebClient.Domain.Common.PersonInfoDtoGender? gender)
    {
        if (gender == null) return null;
        return gender switch
        {
            Bratalor.Compass.WebClient.Domain.Common.PersonInfoDtoGender.Male => GenderEnum.Male,
            Bratalor.Compass.WebClient.Domain.Common.PersonInfoDtoGender.Female => GenderEnum.Female,
            Bratalor.Compass.WebClient.Domain.Common.PersonInfoDtoGender.Other => GenderEnum.Other,
            _ => throw new ObjectNotFoundException($"Unknown Gender {gender.Value}"),
        };
    }

    /// <summary>
    /// Builds an id lookup over the whole list so each client's parent can be found in the same
    /// result. ToDictionary throws ArgumentException if two clients share an id.
    /// </summary>
    private IEnumerable<CustomerClientModel> MapInsightsClients(IEnumerable<Bratalor.Insights.Cloud.Domain.Client.Models.ClientModel> clients)
    {
        List<CustomerClientModel> customerClients = new();

        if (clients == null || clients.Any() == false) return customerClients;

        Dictionary<string, Bratalor.Insights.Cloud.Domain.Client.Models.ClientModel> dictionary = clients.ToDictionary(c => c.Id);

        foreach (Bratalor.Insights.Cloud.Domain.Client.Models.ClientModel client in clients)
        {
            Bratalor.Insights.Cloud.Domain.Client.Models.ClientModel? parent = null;
            // A parent id that is not in the returned set is treated as no parent, so that client
            // keeps its own email and phone.
            if (client.ParentId != null && dictionary.ContainsKey(client.ParentId))
            {
                parent = dictionary[client.ParentId];
            }

            // Map returns null only for a null client, and clients come from the list being
            // walked, so the null-forgiving operator is used on the result.
            customerClients.Add(this.Map(client, parent)!);
        }

        return customerClients;
    }

    private IEnumerable<CustomerClientModel> MapLucidClients(IEnumerable<Bratalor.Lucid.Cloud.Domain.Client.Models.ClientModel> clients)
    {
        List<CustomerClientModel> customerClients = new();

        // A null or empty list gives an empty result before the dictionary is built.
        if (clients == null || clients.Any() == false) return customerClients;

        Dictionary<string, Bratalor.Lucid.Cloud.Domain.Client.Models.ClientModel> dictionary = clients.ToDictionary(c => c.Id);

        foreach (Bratalor.Lucid.Cloud.Domain.Client.Models.ClientModel client in clients)
        {
            Bratalor.Lucid.Cloud.Domain.Client.Models.ClientModel? parent = null;
            // The lucid mapping uses the same in-set parent rule as the insights mapping.
            if (client.ParentId != null && dictionary.ContainsKey(client.ParentId))
            {
                parent = dictionary[client.ParentId];
            }

            customerClients.Add(this.Map(client, parent)!);
        }

        return customerClients;
    }

    /// <summary>
    /// Throws on the first customer whose chosen date lies outside the bounds. For example, with
    /// UpdatedAt and bounds 10 s to 20 s, a customer last modified at 25 s throws "is after
    /// dateOnOrBefore". Empty items, or no date field, skip the check.
    /// </summary>
    private void ValidateResultsAreWithinDateParameters(IEnumerable<CustomerModel>? items,
        DateFieldEnum? dateField,
        DateTime? dateOnOrAfter,
        DateTime? dateOnOrBefore)
    {
        if (items == null || items.Any() == false) return;

        if (dateField == null) return;

        foreach (CustomerModel customer in items)
        {
            DateTime dateTime;
            // UpdatedAt checks LastModifiedDate; any other date field value checks CreatedDate.
            if (dateField == DateFieldEnum.UpdatedAt) dateTime = customer.AggregateInfo.LastModifiedDate;
            else dateTime = customer.AggregateInfo.CreatedDate;

            // Both bounds are inclusive; each is skipped when it has no value.
            if (dateOnOrAfter.HasValue && dateTime < dateOnOrAfter.Value) throw new InvalidOperationException($"dateTime {dateTime} is before dateOnOrAfter {dateOnOrAfter.Value}");
            if (dateOnOrBefore.HasValue && dateTime > dateOnOrBefore.Value) throw new InvalidOperationException($"dateTime {dateTime} is after dateOnOrBefore {dateOnOrBefore.Value}");
        }
    }
}
