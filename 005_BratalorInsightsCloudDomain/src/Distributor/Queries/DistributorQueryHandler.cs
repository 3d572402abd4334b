/*
 * Answers distributor read queries on top of a distributor reader: lookup by Id, get-all (either
 * one page or every page drained), lookup by abbreviation, summaries, and event history with or
 * without account details. When the language is neither empty nor "en", category and region names
 * are replaced in place by stored translations. After that, a property calculator adds derived
 * properties to each distributor. The abbreviation, summary and detailed-event queries are built
 * on the get-all and events handlers in this class, not on the reader directly. The language
 * lookups discard their result, so they matter only for any exception they raise before
 * translation starts.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Infrastructure;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.Account.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Administrator.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Common;
using Bratalor.Insights.Cloud.Domain.Distributor.CalculatedProperties;
using Bratalor.Insights.Cloud.Domain.Distributor.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Distributor.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Queries;
using Bratalor.Insights.Cloud.Domain.EnglishText;
using Bratalor.Insights.Cloud.Domain.Language.Queries;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Models;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Queries;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Queries
{
    public class DistributorQueryHandler : IDistributorQueryHandler
    {
        private readonly ITextTranslationQueryHandler textTranslationQueryHandler;
        private readonly ILanguageQueryHandler languageQueryHandler;
        private readonly IAccountReader accountReader;
        private readonly IAdministratorReader administratorReader;
        private readonly IDistributorReader distributorReader;
        private readonly IAggregateEventReader aggregateEventReader;
        /// <summary>
        /// Created in the constructor, not injected, and shared by every handler that adds
        /// calculated properties after translation.
        /// </summary>
        private readonly DistributorPropertyCalculator distributorPropertyCalculator;

        /// <summary>
        /// The description-section option query handler is not kept as a field; it is only passed
        /// to the property calculator.
        /// </summary>
        public DistributorQueryHandler(IDistributorReader distributorReader, IAggregateEventReader aggregateEventReader,
            ITextTranslationQueryHandler textTranslationQueryHandler, ILanguageQueryHandler languageQueryHandler,
            IAccountReader accountReader, IAdministratorReader administratorReader,
            IDistributorProductDescriptionSectionOptionQueryHandler distributorProductDescriptionSectionOptionQueryHandler)
        {
            this.textTranslationQueryHandler = textTranslationQueryHandler;
            this.languageQueryHandler = languageQueryHandler;
            this.accountReader = accountReader;
            this.administratorReader = administratorReader;
            this.distributorReader = distributorReader;
            this.aggregateEventReader = aggregateEventReader;
            this.distributorPropertyCalculator = new DistributorPropertyCalculator(distributorProductDescriptionSectionOptionQueryHandler);
        }

        /// <summary>
        /// Loads one distributor by Id. For an empty language or "en", the reader's names are kept
        /// and properties are calculated with a null language. For any other language, the language
        /// is looked up first, then names are translated, and then properties are calculated in
        /// that language.
        /// </summary>
        public async Task<DistributorModel> HandleAsync(DistributorGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            var result = await this.distributorReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            
            if (string.IsNullOrEmpty(query.Language) || query.Language == "en")
            {
                await this.distributorPropertyCalculator.AddPropertiesAsync(result, null, cancellationToken).ConfigureAwait(false);
                return result;
            }
            
            // The result is discarded; any failure raised by this lookup stops the query before
            // any translation work.
            _ = await this.languageQueryHandler.HandleAsync(new LanguageGetByIdQuery {Id = query.Language}, cancellationToken).ConfigureAwait(false);
            await this.ApplyTranslationsAsync(result, query.Language, cancellationToken).ConfigureAwait(false);
            // Runs after translation, so the calculator receives the model with its names already
            // replaced.
            await this.distributorPropertyCalculator.AddPropertiesAsync(result, query.Language, cancellationToken).ConfigureAwait(false);

            return result;
        }

        /// <summary>
        /// When Paged is set, one page comes straight from the reader together with its
        /// continuation token. Otherwise GetAllAsync drains every page and the items are returned
        /// as one result with a null token.
        /// </summary>
        public async Task<PagedResult<DistributorModel>> HandleAsync(DistributorGetAllQuery query, CancellationToken cancellationToken = default)
        {
            PagedResult<DistributorModel> result;
            if (query.Paged)
            {
                result = await this.distributorReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                // GetAllAsync sets Paged to true and replaces PageParameters on this same query
                // object.
                var items = await this.GetAllAsync(query, cancellationToken).ConfigureAwait(false);
                // A null item list becomes an empty list here. The paged branch can still return
                // null Items, which is why the check below remains.
                result = new PagedResult<DistributorModel>
                {
                    ContinuationToken = null,
                    Items = items ?? new List<DistributorModel>()
                };
            }

            // The paged-result overload checks the language itself and returns early for empty or
            // "en", so no guard is needed here.
            await this.ApplyTranslationsAsync(result, query.Language, cancellationToken).ConfigureAwait(false);

            // An empty page skips property calculation, but the result is returned with its
            // continuation token intact.
            if (result.Items == null || !result.Items.Any())
            {
                return result;
            }

            // Properties are added to one distributor at a time, and each call is awaited before
            // the next starts.
            foreach (var distributor in result.Items)
            {
                await this.distributorPropertyCalculator.AddPropertiesAsync(distributor, query.Language, cancellationToken).ConfigureAwait(false);
            }

            return result;
        }

        /// <summary>
        /// Pages through get-all results filtered by abbreviation, asking for one item per page. It
        /// stops when a page yields a distributor or when no continuation token remains. For
        /// example, if the first page is empty with token T and the second page holds distributor
        /// D, two calls are made and D is returned.
        /// </summary>
        public async Task<DistributorModel> HandleAsync(DistributorGetByAbbreviationQuery query, CancellationToken cancellationToken = default)
        {
            // The validator's return value is discarded; the call is made only for its check on a
            // missing abbreviation.
            _ = RequiredStringValidator.Validate(query.Abbreviation, nameof(query.Abbreviation));

            string? continuationToken = null;
            DistributorModel? distributor;
            do
            {
                // This goes through the public get-all handler rather than the reader, so the item
                // found passes through translation and property calculation.
                var queryResult = await HandleAsync(new DistributorGetAllQuery
                {
                    Abbreviation = query.Abbreviation,
                    PageParameters = new PageParametersModel { MaxItemCount = 1, ContinuationToken = continuationToken }
                }, cancellationToken).ConfigureAwait(false);

                distributor = queryResult.Items?.FirstOrDefault();
                continuationToken = queryResult.ContinuationToken;
            } while (distributor == null && continuationToken != null);
            
            if (distributor == null)
            {
                // Reached only when every page was empty, including the case where the first page
                // returns no token.
                throw new ObjectNotFoundException($"Distributor with Abbreviation {query.Abbreviation} not found");
            }

            return distributor;
        }

        /// <summary>
        /// Runs the wrapped get-all query, then projects each distributor to Id, Name and
        /// Published. The continuation token is kept so callers can request the next page. A null
        /// item list stays null.
        /// </summary>
        public async Task<PagedResult<DistributorSummaryModel>> HandleAsync(DistributorGetAllSummariesQuery query, CancellationToken cancellationToken = default)
        {
            var distributorsResult = await this.HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);

            return new PagedResult<DistributorSummaryModel>
            {
                Items = distributorsResult.Items?.Select(i => new DistributorSummaryModel
                {
                    Id = i.Id,
                    Name = i.Name,
                    Published = i.Published
                }).ToList(),
                ContinuationToken = distributorsResult.ContinuationToken
            };
        }

        /// <summary>
        /// Delegates to the aggregate event reader. The delegate it passes loads the distributor
        /// through the reader directly, so that load skips translation and calculated properties.
        /// </summary>
        public async Task<PagedResult<AggregateEventModel>> HandleAsync(DistributorGetAllEventsQuery query, CancellationToken cancellationToken = default)
        {
            return await this.aggregateEventReader.GetAllAsync(
                    () => this.distributorReader.HandleAsync(new DistributorGetByIdQuery { Id = query.Id }, cancellationToken),
                    query, query.OrderReversed, query.PageParameters, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Fetches the event page through the events handler above, then has the account reader add
        /// details using the administrator reader.
        /// </summary>
        public async Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(DistributorGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default)
        {
            var result = await this.HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);

            return await this.accountReader.GetAllWithDetailsAsync(this.administratorReader, result, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Collects a text id for every category name and region name, fetches all translations in
        /// one query, and overwrites each Name whose id has a translation; names without one stay
        /// in English. Unlike the paged overload, it does not look up the language and does not
        /// remove duplicate ids.
        /// </summary>
        private async Task ApplyTranslationsAsync(DistributorModel? result, string? language, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrEmpty(language) || language == "en")
            {
                return;
            }

            // A null model, or one with no categories and no regions, has no ids to look up, so
            // the translation query is skipped.
            if (result == null || ((result.Categories == null || !result.Categories.Any())
                                   && (result.Regions == null || !result.Regions.Any())))
            {
                return; //nothing to translate
            }

            var translationIds = new List<string>();

            if (result.Categories != null && result.Categories.Any())
            {
                // Each id is derived from the category and its owning distributor's Id by the
                // English-text id calculator.
                translationIds.AddRange(result.Categories.Select(category =>
                    EnglishTextIdCalculator.GetDistributorCategoryNameId(category, result.Id)).ToList());
            }

            if (result.Regions != null && result.Regions.Any())
            {
                translationIds.AddRange(result.Regions.Select(region =>
                    EnglishTextIdCalculator.GetDistributorRegionNameId(region, result.Id)).ToList());
            }

            var translationsResult = await this.GetTranslationsAsync(translationIds, language, cancellationToken).ConfigureAwait(false);
            // ToDictionary throws if the translation reply holds two items with the same Id.
            var translations = translationsResult.ToDictionary(t => t.Id, t => t.Text);

            if (result.Categories != null && result.Categories.Any())
            {
                foreach (var category in result.Categories)
                {
                    // The id is recomputed with the same calculator used during collection, so it
                    // matches the dictionary keys.
                    var keyId = EnglishTextIdCalculator.GetDistributorCategoryNameId(category, result.Id);

                    if (translations.ContainsKey(keyId))
                    {
                        // This mutates the category object itself, so the caller's model sees the
                        // translated name.
                        category.Name = translations[keyId];
                    }
                }
            }

            if (result.Regions != null && result.Regions.Any())
            {
                foreach (var region in result.Regions)
                {
                    var keyId = EnglishTextIdCalculator.GetDistributorRegionNameId(region, result.Id);
                    if (translations.ContainsKey(keyId))
                    {
                        region.Name = translations[keyId];
                    }
                }
            }
        }

        /// <summary>
        /// Gathers ids across every distributor on the page, removes duplicates, fetches them in
        /// one query and writes translated names back in place. It returns early on a null or empty
        /// page, or on an empty or "en" language, and all of these checks happen before the
        /// language lookup.
        /// </summary>
        private async Task ApplyTranslationsAsync(PagedResult<DistributorModel> result, string? language, CancellationToken cancellationToken = default)
        {
            if (result.Items == null || !result.Items.Any() || string.IsNullOrEmpty(language) || language == "en")
            {
                return;
            }

            // Reached only when there is something to translate; the lookup result is discarded.
            _ = await this.languageQueryHandler.HandleAsync(new LanguageGetByIdQuery {Id = language}, cancellationToken).ConfigureAwait(false);

            var translationIds = new List<string>();

            foreach (var distributor in result.Items)
            {
                if (distributor.Categories != null && distributor.Categories.Any())
                {
                    translationIds.AddRange(distributor.Categories.Select(category =>
                        EnglishTextIdCalculator.GetDistributorCategoryNameId(category, distributor.Id)).ToList());
                }


                if (distributor.Regions != null && distributor.Regions.Any())
                {
                    translationIds.AddRange(distributor.Regions.Select(region =>
                        EnglishTextIdCalculator.GetDistributorRegionNameId(region, distributor.Id)).ToList());
                }
            }

            // Removes repeated ids before the query so each one is requested once. For example,
            // the ids [a, b, a] become [a, b].
            var translationIdsDistinct = translationIds.Distinct().ToList();

            var translationsResult = await this.GetTranslationsAsync(translationIdsDistinct, language, cancellationToken).ConfigureAwait(false);
            var translations = translationsResult.ToDictionary(t => t.Id, t => t.Text);

            // Second pass that writes names back; a distributor with no categories or regions
            // passes through unchanged.
            foreach (var distributor in result.Items)
            {
                if (distributor.Categories != null && distributor.Categories.Any())
                {
                    foreach (var category in distributor.Categories)
                    {
                        var keyId = EnglishTextIdCalculator.GetDistributorCategoryNameId(category, distributor.Id);
                        if (translations.ContainsKey(keyId))
                        {
                            category.Name = translations[keyId];
                        }
                    }
                }

                if (distributor.Regions != null && distributor.Regions.Any())
                {
                    foreach (var region in distributor.Regions)
                    {
                        var keyId = EnglishTextIdCalculator.GetDistributorRegionNameId(region, distributor.Id);
                        if (translations.ContainsKey(keyId))
                        {
                            region.Name = translations[keyId];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Drains the reader in pages of at most 1000 until the continuation token is null,
        /// appending each page's items. For example, tokens T1, then T2, then null mean three
        /// reader calls. If no page has items, an empty list is returned. The caller's query object
        /// is changed and is left with Paged set and the last page parameters.
        /// </summary>
        private async Task<IEnumerable<DistributorModel>?> GetAllAsync(DistributorGetAllQuery query, CancellationToken cancellationToken = default)
        {
            query.Paged = true;

            var result = new List<DistributorModel>();
            string? continuationToken = null;
            do
            {
                query.PageParameters = new PageParametersModel
                {
                    ContinuationToken = continuationToken,
                    MaxItemCount = 1000
                };

                var queryResult = await this.distributorReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
                // A null or empty page adds nothing, but the loop still follows its token.
                if (queryResult.Items != null && queryResult.Items.Any())
                {
                    result.AddRange(queryResult.Items);
                }
                
                continuationToken = queryResult.ContinuationToken;
            } while (continuationToken != null);

            return result;
        }

        /// <summary>
        /// Requests every given id for the language in one non-paged text translation query and
        /// returns its items. Callers then look up each id and keep the English name when the id is
        /// absent from the reply.
        /// </summary>
        private async Task<IEnumerable<TextTranslationModel>> GetTranslationsAsync(List<string> translationIds, string language, CancellationToken cancellationToken = default)
        {
            var queryResult = await this.textTranslationQueryHandler.HandleAsync(new TextTranslationGetAllQuery
            {
                Language = language,
                Ids = translationIds,
                Paged = false
            }, cancellationToken).ConfigureAwait(false);

            return queryResult.Items;
        }
    }
}
