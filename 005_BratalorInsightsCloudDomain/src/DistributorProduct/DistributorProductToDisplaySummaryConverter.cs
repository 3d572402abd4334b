/*
 * Turns distributor product models into display summaries, replacing each dosage option's type and
 * interval IDs with names and times-per-day taken from per-language lookup tables. Both public
 * convert methods default the language to "en", load the interval and type tables once, and pass
 * them to the private per-model conversion, so a whole batch shares one pair of tables. Each table
 * is requested from the cache under a key built from the language, with a factory that runs an
 * unpaged query through the matching query handler, and the result is keyed by Id. Options whose
 * type or interval is not found in its table are left out of the summary.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;
using Bratalor.Insights.Cloud.Domain.DosageInterval.Models;
using Bratalor.Insights.Cloud.Domain.DosageInterval.Queries;
using Bratalor.Insights.Cloud.Domain.DosageType.Models;
using Bratalor.Insights.Cloud.Domain.DosageType.Queries;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct
{
    public class DistributorProductToDisplaySummaryConverter
    {
        private readonly ICache cache;
        private readonly IDosageTypeQueryHandler dosageTypeQueryHandler;
        private readonly IDosageIntervalQueryHandler dosageIntervalQueryHandler;

        public DistributorProductToDisplaySummaryConverter(
            ICache cache, 
            IDosageTypeQueryHandler dosageTypeQueryHandler, 
            IDosageIntervalQueryHandler dosageIntervalQueryHandler
        )
        {
            this.cache = cache;
            this.dosageTypeQueryHandler = dosageTypeQueryHandler;
            this.dosageIntervalQueryHandler = dosageIntervalQueryHandler;
        }

        /// <summary>
        /// Returns a materialized list with one summary per input model, in input order; a null
        /// element inside models yields a null entry in the result.
        /// </summary>
        public async Task<IEnumerable<DistributorProductDisplaySummaryModel>> ConvertAllToDisplaySummaryAsync(IEnumerable<DistributorProductModel> models, string language = null)
        {
            // Null or empty input gives null rather than an empty list, so callers must check for
            // null.
            if (models == null || !models.Any())
            {
                return null;
            }

            // A null or empty language falls back to "en", which also selects the cache keys
            // "dosagetypes?language=en" and "dosageintervals?language=en".
            if (string.IsNullOrEmpty(language))
            {
                language = "en";
            }

            // The two tables are awaited one after the other and then reused for every model, so a
            // batch of 50 products costs two cache requests instead of 100.
            var dosageIntervalDictionary = await GetDosageIntervalDictionaryAsync(language).ConfigureAwait(false); 
            var dosageTypeDictionary = await GetDosageTypeDictionaryAsync(language).ConfigureAwait(false);

            return models
                .Select(m => ConvertToDisplaySummary(m, dosageTypeDictionary, dosageIntervalDictionary))
                .ToList();
        }

        /// <summary>
        /// Single-model variant of the batch method, with the same language default and table
        /// loading; a null model returns null before any table is fetched.
        /// </summary>
        public async Task<DistributorProductDisplaySummaryModel> ConvertToDisplaySummaryAsync(DistributorProductModel model, string language = null)
        {
            if (model == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(language))
            {
                language = "en";
            }

            var dosageIntervalDictionary = await GetDosageIntervalDictionaryAsync(language).ConfigureAwait(false);
            var dosageTypeDictionary = await GetDosageTypeDictionaryAsync(language).ConfigureAwait(false);

            return ConvertToDisplaySummary(model, dosageTypeDictionary, dosageIntervalDictionary);
        }

        /// <summary>
        /// Copies the product's own fields and adds the resolved dosage options, the stock state
        /// and a purchase-option flag; HasPurchaseOption is true exactly when PurchaseOptions is
        /// non-null and non-empty.
        /// </summary>
        private DistributorProductDisplaySummaryModel ConvertToDisplaySummary(
            DistributorProductModel model, 
            Dictionary<string, DosageTypeModel> dosageTypeDictionary, 
            Dictionary<string, DosageIntervalModel> dosageIntervalDictionary
        ) {
            if (model == null)
            {
                return null;
            }
            var dosageOptions = GetDosageOptionsWithDetails(model.DosageOptions, dosageTypeDictionary, dosageIntervalDictionary);

            return new DistributorProductDisplaySummaryModel()
            {
                DistributorId = model.DistributorId,
                Id = model.Id,
                Name = model.Name,
                Image = model.Image,
                Description = model.Description,
                DescriptionSections = model.DescriptionSections,
                DosageOptions = dosageOptions,
                InStock = GetInStock(model),
                HasPurchaseOption = model.PurchaseOptions != null && model.PurchaseOptions.Any()
            };
        }

        /// <summary>
        /// Three-state stock value: null when there are no purchase options, true when at least one
        /// option is in stock, false only when every option is explicitly out of stock. Example:
        /// options with InStock true and false give true; false and false give false.
        /// </summary>
        private bool? GetInStock(DistributorProductModel model)
        {
            if (model.PurchaseOptions == null || !model.PurchaseOptions.Any())
            {
                return null;
            }

            if (model.PurchaseOptions.Any(p => p.InStock == true))
            {
                return true;
            }

            if (model.PurchaseOptions.All(p => p.InStock == false))
            {
                return false;
            }
            // Reached only when no option is true and not all are false, which can happen only if
            // InStock values can be unset; the stock state is then reported as unknown.
            return null;
        }

        private IEnumerable<DistributorProductDosageOptionWithDetailsModel> GetDosageOptionsWithDetails(
            IEnumerable<DistributorProductDosageOptionModel> dosageOptions,
            Dictionary<string, DosageTypeModel> dosageTypeDictionary,
            Dictionary<string, DosageIntervalModel> dosageIntervalDictionary
        )
        {
            // Null or empty input gives null; if every option fails to resolve, the result is an
            // empty list instead.
            if (dosageOptions == null || !dosageOptions.Any())
            {
                return null;
            }

            // Options that GetDosageOptionWithDetails cannot resolve come back as null and are
            // filtered out, so the output can be shorter than the input.
            return dosageOptions
                .Select(o => GetDosageOptionWithDetails(o, dosageTypeDictionary, dosageIntervalDictionary))
                .Where(o => o != null)
                .ToList();
        }

        private DistributorProductDosageOptionWithDetailsModel GetDosageOptionWithDetails(
            DistributorProductDosageOptionModel dosageOption,
            Dictionary<string, DosageTypeModel> dosageTypeDictionary,
            Dictionary<string, DosageIntervalModel> dosageIntervalDictionary
        )
        {

            // A missing table counts as an unresolved lookup, so if either table failed to load,
            // every option is dropped.
            if (dosageIntervalDictionary == null || !dosageIntervalDictionary.ContainsKey(dosageOption.IntervalId))
            {
                return null;
            }

            if (dosageTypeDictionary == null || !dosageTypeDictionary.ContainsKey(dosageOption.TypeId))
            {
                return null;
            }

            // Both keys were checked above, so these indexers cannot throw KeyNotFoundException.
            var dosageInterval = dosageIntervalDictionary[dosageOption.IntervalId];
            var dosageType = dosageTypeDictionary[dosageOption.TypeId];

            return new DistributorProductDosageOptionWithDetailsModel()
            {
                DosageOption = dosageOption,
                TypeName = dosageType.Name,
                IntervalName = dosageInterval.Name,
                IntervalTimesPerDay = dosageInterval.TimesPerDay
            };
        }

        /// <summary>
        /// A null item list from the cache gives a null dictionary, which makes every option
        /// unresolvable; ToDictionary throws if two types share an Id.
        /// </summary>
        private async Task<Dictionary<string, DosageTypeModel>> GetDosageTypeDictionaryAsync(string language)
        {
            var dosageTypes = await cache.GetOrAddAsync($"dosagetypes?language={language}", () => GetAllDosageTypeAsync(language)).ConfigureAwait(false);

            return dosageTypes?.ToDictionary(o => o.Id);
        }

        /// <summary>
        /// Unlike the convert methods, this public method does not default the language, so a null
        /// language is used as-is in the cache key and the query.
        /// </summary>
        public async Task<Dictionary<string, DosageIntervalModel>> GetDosageIntervalDictionaryAsync(string language)
        {
            var dosageIntervals = await cache.GetOrAddAsync($"dosageintervals?language={language}", () => GetAllDosageIntervalAsync(language)).ConfigureAwait(false);

            return dosageIntervals?.ToDictionary(o => o.Id);
        }

        private async Task<IEnumerable<DosageTypeModel>> GetAllDosageTypeAsync(string language)
        {
            // Paged is false so that one call returns the whole set of types for the language,
            // which the dictionary needs for complete lookups.
            var query = new DosageTypeGetAllQuery() { Paged = false, Language = language };
            var result = await dosageTypeQueryHandler.HandleAsync(query).ConfigureAwait(false);
            return result.Items;
        }

        private async Task<IEnumerable<DosageIntervalModel>> GetAllDosageIntervalAsync(string language)
        {
            // Same unpaged full-set query as for types, here for dosage intervals.
            var query = new DosageIntervalGetAllQuery() { Paged = false, Language = language };
            var result = await dosageIntervalQueryHandler.HandleAsync(query).ConfigureAwait(false);
            return result.Items;
        }
    }
}
