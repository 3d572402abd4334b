/*
 * Answers import queries. Get-by-id and paged get-all read from the import reader and then fill
 * the derived lock and duration fields through the property calculator. The primary-contact lookup
 * is served from one cached dictionary of all contacts, which is built from the contact reader.
 * Each lookup tests that dictionary instead of querying the reader for the id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.CalculatedProperties;
using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Infrastructure;
using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Queries
{
    public class LegacyNetSuiteCustomerImportQueryHandler : ILegacyNetSuiteCustomerImportQueryHandler
    {
        private readonly ILegacyNetSuiteCustomerImportReader reader;
        private readonly ICache cache;
        private readonly ILegacyNetSuiteCustomerPrimaryContactReader legacyNetSuiteCustomerPrimaryContactReader;

        public LegacyNetSuiteCustomerImportQueryHandler(ILegacyNetSuiteCustomerImportReader reader, ICache cache, ILegacyNetSuiteCustomerPrimaryContactReader legacyNetSuiteCustomerPrimaryContactReader)
        {
            this.reader = reader;
            this.cache = cache;
            this.legacyNetSuiteCustomerPrimaryContactReader = legacyNetSuiteCustomerPrimaryContactReader;
        }

        public async Task<LegacyNetSuiteCustomerImportModel> HandleAsync(LegacyNetSuiteCustomerImportGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            var item = await this.reader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            // Each read computes the derived fields from the current clock, so Locked can change
            // between two reads of unchanged data.
            LegacyNetSuiteCustomerImportPropertyCalculator.AddProperties(item);
            return item;
        }

        public async Task<PagedResult<LegacyNetSuiteCustomerImportModel>> HandleAsync(LegacyNetSuiteCustomerImportGetAllQuery query, CancellationToken cancellationToken = default)
        {
            var result = await this.reader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

            // A null or empty Items list is returned as is, with nothing calculated.
            if (result.Items != null && result.Items.Any())
            {
                foreach (var item in result.Items)
                {
                    LegacyNetSuiteCustomerImportPropertyCalculator.AddProperties(item);
                }
            }

            return result;
        }

        public async Task<LegacyNetSuiteCustomerPrimaryContactModel> HandleAsync(LegacyNetSuiteCustomerImportGetIdByPrimaryContactFromCacheQuery query, CancellationToken cancellationToken = default)
        {
            // The id is validated before the cache is touched.
            RequiredStringValidator.Validate(query.LegacyNetSuiteCustomerId, nameof(query.LegacyNetSuiteCustomerId));

            // One cache key covers all contacts, so a single dictionary serves every customer
            // instead of one entry per id.
            var cacheName = "legacynetsuitecustomerimport.primarycontactdictionary";
            // The loader is passed as a delegate, so the contact reader runs only if the cache
            // invokes it. The token it uses is the one from the call that triggers the load.
            var primaryContactDictionary = await this.cache.GetOrAddAsync(cacheName, () => this.GetLegacyNetSuiteCustomerPrimaryContactDictionaryAsync(cancellationToken)).ConfigureAwait(false);

            // ToDictionary uses the default string comparer, which is ordinal and case-sensitive,
            // so an id that differs only in case is not found and raises ObjectNotFoundException.
            if (!primaryContactDictionary.ContainsKey(query.LegacyNetSuiteCustomerId))
            {
                throw new ObjectNotFoundException($"Primary Contact with LegacyNetSuiteCustomerId {query.LegacyNetSuiteCustomerId} not found");
            }

            var primaryContact = primaryContactDictionary[query.LegacyNetSuiteCustomerId];

            return primaryContact;
        }

        private async Task<Dictionary<string, LegacyNetSuiteCustomerPrimaryContactModel>> GetLegacyNetSuiteCustomerPrimaryContactDictionaryAsync(CancellationToken cancellationToken)
        {
            var primaryContacts = await this.legacyNetSuiteCustomerPrimaryContactReader.GetAllAsync(cancellationToken).ConfigureAwait(false);
            // ToDictionary throws if two contacts share an Id, so one duplicate fails the whole
            // load.
            var primaryContactDictionary = primaryContacts.ToDictionary(p => p.Id);
            return primaryContactDictionary;
        }
    }
}
