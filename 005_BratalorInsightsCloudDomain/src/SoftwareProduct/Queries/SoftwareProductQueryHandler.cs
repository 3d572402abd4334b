/*
 * Answers software product queries from either a direct reader or a cache reader and localizes the
 * result. Each overload that returns products passes them through ApplyTranslationsAsync. For an
 * empty language or "en" it leaves the data untouched. Otherwise it queries the language by id,
 * derives text ids for DisplayName and Description with EnglishTextIdCalculator, fetches their
 * translations in one unpaged query, and overwrites only the fields that have one. Event history
 * queries go to the aggregate event reader, and the detailed variant hands those events to the
 * account reader along with the administrator reader.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Bratalor.Insights.Cloud.Domain.Account.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Administrator.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Common;
using Bratalor.Insights.Cloud.Domain.EnglishText;
using Bratalor.Insights.Cloud.Domain.Language.Queries;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Infrastructure;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Models;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Infrastructure;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;

namespace Bratalor.Insights.Cloud.Domain.SoftwareProduct.Queries
{
    public class SoftwareProductQueryHandler : ISoftwareProductQueryHandler
    {
        private readonly ISoftwareProductCacheReader softwareProductCacheReader;
        private readonly ISoftwareProductReader softwareProductReader;
        private readonly IAggregateEventReader aggregateEventReader;
        private readonly ITextTranslationQueryHandler textTranslationQueryHandler;
        private readonly ILanguageQueryHandler languageQueryHandler;
        private readonly IAccountReader accountReader;
        private readonly IAdministratorReader administratorReader;

        public SoftwareProductQueryHandler(
            ISoftwareProductReader softwareProductReader,
            IAggregateEventReader aggregateEventReader,
            ISoftwareProductCacheReader softwareProductCacheReader,
            ITextTranslationQueryHandler textTranslationQueryHandler,
            ILanguageQueryHandler languageQueryHandler,
            IAccountReader accountReader,
            IAdministratorReader administratorReader
            )
        {
            this.softwareProductCacheReader = softwareProductCacheReader;
            this.softwareProductReader = softwareProductReader;
            this.aggregateEventReader = aggregateEventReader;
            this.textTranslationQueryHandler = textTranslationQueryHandler;
            this.languageQueryHandler = languageQueryHandler;
            this.accountReader = accountReader;
            this.administratorReader = administratorReader;
        }

        /// <summary>
        /// Reads the product directly and localizes it for query.Language; a null product is
        /// returned as null.
        /// </summary>
        public async Task<SoftwareProductModel> HandleAsync(SoftwareProductGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            var softwareProduct = await this.softwareProductReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

            return await this.ApplyTranslationsAsync(
                                    softwareProduct,
                                    query.Language,
                                    cancellationToken)
                                    .ConfigureAwait(false);
        }

        /// <summary>
        /// Localizes the whole page at once, so one translation query serves every product on it,
        /// and the same paged result object, continuation token included, is returned.
        /// </summary>
        public async Task<PagedResult<SoftwareProductModel>> HandleAsync(SoftwareProductGetAllQuery query, CancellationToken cancellationToken = default)
        {
            var softwareProducts = await this.softwareProductReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

            return await this.ApplyTranslationsAsync(
                                        softwareProducts,
                                        query.Language,
                                        cancellationToken)
                                        .ConfigureAwait(false);
        }

        /// <summary>
        /// The event reader gets a callback rather than a product. The callback builds a fresh
        /// get-by-id query carrying only the Id and calls the reader directly, so no translation is
        /// applied to the product it loads.
        /// </summary>
        public async Task<PagedResult<AggregateEventModel>> HandleAsync(SoftwareProductGetAllEventsQuery query, CancellationToken cancellationToken = default)
            => await this.aggregateEventReader.GetAllAsync(
                                    () => this.softwareProductReader.HandleAsync(new SoftwareProductGetByIdQuery { Id = query.Id }, cancellationToken),
                                    query,
                                    query.OrderReversed,
                                    query.PageParameters,
                                    cancellationToken)
                                    .ConfigureAwait(false);

        /// <summary>
        /// Runs the inner events query through the overload above, then lets the account reader add
        /// details to the resulting page using the administrator reader.
        /// </summary>
        public async Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(SoftwareProductGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default)
        {
            var events = await this.HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);

            return await this.accountReader
                            .GetAllWithDetailsAsync(administratorReader, events, cancellationToken)
                            .ConfigureAwait(false);
        }

        public async Task<SoftwareProductModel> HandleAsync(SoftwareProductGetByIdWithCacheQuery query, CancellationToken cancellationToken = default)
        {
            // Serializing the cached result and deserializing it as SoftwareProductModel yields a
            // new instance. The translation step below therefore writes DisplayName and
            // Description into that instance rather than into the object the cache reader
            // returned.
            var softwareProduct = JsonConvert.DeserializeObject<SoftwareProductModel>(JsonConvert.SerializeObject(await this.softwareProductCacheReader.HandleAsync(query, cancellationToken).ConfigureAwait(false)));

            return await this.ApplyTranslationsAsync(
                                    softwareProduct,
                                    query.Language,
                                    cancellationToken)
                                    .ConfigureAwait(false);
        }

        public async Task<IEnumerable<SoftwareProductModel>> HandleAsync(SoftwareProductGetAllWithCacheQuery query, CancellationToken cancellationToken = default)
        {
            // The cached list is copied the same way, then wrapped in a PagedResult holding just
            // these items so the paged translation overload can be reused; only its Items are
            // returned.
            var softwareProducts = JsonConvert.DeserializeObject<IEnumerable<SoftwareProductModel>>(JsonConvert.SerializeObject(await this.softwareProductCacheReader.HandleAsync(query, cancellationToken).ConfigureAwait(false)));

            return (await this.ApplyTranslationsAsync(
                                            new PagedResult<SoftwareProductModel> { Items = softwareProducts },
                                            query.Language,
                                            cancellationToken)
                                            .ConfigureAwait(false)).Items;
        }

        private async Task<SoftwareProductModel> ApplyTranslationsAsync(SoftwareProductModel softwareProduct, string language, CancellationToken cancellationToken = default)
        {
            // The "en" check is exact and case-sensitive, so a language of "EN" goes through the
            // lookup below.
            if (softwareProduct == null || string.IsNullOrEmpty(language) || language == "en")
            {
                return softwareProduct;
            }

            // The returned language is not used. The call is awaited so that whatever it does with
            // the requested id, including any exception, happens before translations are read.
            await this.languageQueryHandler.HandleAsync(new LanguageGetByIdQuery { Id = language }, cancellationToken).ConfigureAwait(false);

            var displayNameKey = EnglishTextIdCalculator.GetSoftwareProductDisplayNameId(softwareProduct);
            var descriptionKey = EnglishTextIdCalculator.GetSoftwareProductDescriptionId(softwareProduct);

            var ids = new List<string> { displayNameKey, descriptionKey };

            // ToDictionary throws ArgumentException if the translation result contains the same Id
            // twice.
            var translations = (await this.GetTranslationsAsync(ids, language, cancellationToken).ConfigureAwait(false))
                                .ToDictionary(t => t.Id, t => t.Text);

            // A field with no translation keeps its stored text.
            if (translations.ContainsKey(displayNameKey))
            {
                softwareProduct.DisplayName = translations[displayNameKey];
            }

            if (translations.ContainsKey(descriptionKey))
            {
                softwareProduct.Description = translations[descriptionKey];
            }

            return softwareProduct;
        }

        private async Task<PagedResult<SoftwareProductModel>> ApplyTranslationsAsync(PagedResult<SoftwareProductModel> softwareProductPagedResult, string language, CancellationToken cancellationToken = default)
        {
            if (softwareProductPagedResult.Items == null || !softwareProductPagedResult.Items.Any() || string.IsNullOrEmpty(language) || language == "en")
            {
                return softwareProductPagedResult;
            }

            await this.languageQueryHandler.HandleAsync(new LanguageGetByIdQuery { Id = language }, cancellationToken).ConfigureAwait(false);

            // Two ids per product go into one list, so a page of three products requests six ids
            // in a single translation query.
            var ids = new List<string>();

            foreach (var softwareProduct in softwareProductPagedResult.Items)
            {
                ids.Add(EnglishTextIdCalculator.GetSoftwareProductDisplayNameId(softwareProduct));
                ids.Add(EnglishTextIdCalculator.GetSoftwareProductDescriptionId(softwareProduct));
            }

            var translations = (await this.GetTranslationsAsync(ids, language, cancellationToken).ConfigureAwait(false))
                                .ToDictionary(t => t.Id, t => t.Text);

            // Keys are computed again for each product rather than kept from the first loop. Both
            // loops make the same calculator calls, so the keys match the ids that were requested.
            foreach (var softwareProduct in softwareProductPagedResult.Items)
            {
                var displayNameKey = EnglishTextIdCalculator.GetSoftwareProductDisplayNameId(softwareProduct);
                var descriptionKey = EnglishTextIdCalculator.GetSoftwareProductDescriptionId(softwareProduct);

                if (translations.ContainsKey(displayNameKey))
                {
                    softwareProduct.DisplayName = translations[displayNameKey];
                }

                if (translations.ContainsKey(descriptionKey))
                {
                    softwareProduct.Description = translations[descriptionKey];
                }
            }

            return softwareProductPagedResult;
        }

        /// <summary>
        /// Paged = false asks for all requested ids in one response; only its Items are returned,
        /// and the rest of the paged response is dropped.
        /// </summary>
        private async Task<IEnumerable<TextTranslation.Models.TextTranslationModel>> GetTranslationsAsync(List<string> translationIds, string language, CancellationToken cancellationToken = default)
        {
            var query = new TextTranslationGetAllQuery
            {
                Language = language,
                Ids = translationIds,
                Paged = false
            };

            var pagedResponse = await this.textTranslationQueryHandler.HandleAsync(query, cancellationToken).ConfigureAwait(false);

            return pagedResponse.Items;
        }
    }
}
