/*
 * Handles the commands of a text translation export run: creating a run after checking its
 * language and distributor ids, rewinding or terminating it, and processing the export. Processing
 * loads English texts filtered by type and distributor and loads the target language's existing
 * translations. It can machine-translate and store translations for texts that lack one, then
 * builds one XLIFF entry per English text, writes the file as bytes and stores it under the run
 * id. Machine translation has to finish before the entries are built, so the new translations
 * appear in the file marked for review. A progress model collects the counts along the way.
 */
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.TextTranslationExportOrchestration.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.TextTranslationExportOrchestration.Models;
using Bratalor.Lucid.Cloud.Domain.TextTranslationExportOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.TextTranslationExportOrchestration.Queries;
using Bratalor.Lucid.Cloud.Domain.Language.Queries;
using Bratalor.Lucid.Cloud.Domain.EnglishText.Queries;
using Bratalor.Lucid.Cloud.Domain.EnglishText.Models;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Queries;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Commands;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Models;
using Bratalor.Lucid.Cloud.Domain.Distributor.Queries;
using Bratalor.Lucid.Cloud.Domain.Common.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Common.Models;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.EnglishText;


namespace Bratalor.Lucid.Cloud.Domain.TextTranslationExportOrchestration.Commands;

public class TextTranslationExportOrchestrationCommandHandler :
    ITextTranslationExportOrchestrationCommandHandler
{
        private readonly ITextTranslationExportOrchestrationRepository textTranslationExportOrchestrationRepository;
        private readonly ITextTranslationExportOrchestrationQueryHandler textTranslationExportOrchestrationQueryHandler;
        private readonly ILanguageQueryHandler languageQueryHandler;
        private readonly ITextTranslationExportOrchestrationLocalizationFileRepository textTranslationExportOrchestrationLocalizationFileRepository;
        private readonly IXliffWriter xliffWriter;
        private readonly IEnglishTextQueryHandler englishTextQueryHandler;
        private readonly ITextTranslationQueryHandler textTranslationQueryHandler;
        private readonly ITextTranslationCommandHandler textTranslationCommandHandler;
        private readonly IDistributorQueryHandler distributorQueryHandler;
        private readonly IMachineTranslator machineTranslator;

        public TextTranslationExportOrchestrationCommandHandler(
            ITextTranslationExportOrchestrationRepository textTranslationExportOrchestrationRepository,
            ITextTranslationExportOrchestrationQueryHandler textTranslationExportOrchestrationQueryHandler,
            ILanguageQueryHandler languageQueryHandler,
            ITextTranslationExportOrchestrationLocalizationFileRepository textTranslationExportOrchestrationLocalizationFileRepository,
            IXliffWriter xliffWriter,
            IEnglishTextQueryHandler englishTextQueryHandler,
            ITextTranslationQueryHandler textTranslationQueryHandler,
            ITextTranslationCommandHandler textTranslationCommandHandler,
            IDistributorQueryHandler distributorQueryHandler,
            IMachineTranslator machineTranslator)
        {
            this.textTranslationExportOrchestrationRepository = textTranslationExportOrchestrationRepository;
            this.textTranslationExportOrchestrationQueryHandler = textTranslationExportOrchestrationQueryHandler;
            this.languageQueryHandler = languageQueryHandler;
            this.textTranslationExportOrchestrationLocalizationFileRepository = textTranslationExportOrchestrationLocalizationFileRepository;
            this.xliffWriter = xliffWriter;
            this.englishTextQueryHandler = englishTextQueryHandler;
            this.textTranslationQueryHandler = textTranslationQueryHandler;
            this.textTranslationCommandHandler = textTranslationCommandHandler;
            this.distributorQueryHandler = distributorQueryHandler;
            this.machineTranslator = machineTranslator;
        }
        public async Task<TextTranslationExportOrchestrationModel> HandleAsync(TextTranslationExportOrchestrationCommand<OrchestrationCreateRequest<TextTranslationExportOrchestrationInputModel>> command, CancellationToken cancellationToken = default)
        {
            // The required-string check runs before lowercasing, so a missing language is rejected
            // before ToLowerInvariant could be called on null. Lowercasing stores the id in one
            // form, so "FR" becomes "fr" for both the lookup and the created run.
            RequiredStringValidator.Validate(command.Request.Input.Language, "Language");
            command.Request.Input.Language = command.Request.Input.Language.ToLowerInvariant();
            // The returned language is discarded. The call matters only for any exception it
            // raises, which stops the run from being created.
            await languageQueryHandler.HandleAsync(new LanguageGetByIdQuery
            {
                Id = command.Request.Input.Language,
            }, cancellationToken).ConfigureAwait(false);

            // Distributor ids are checked before the repository call, so a run is never stored
            // with a distributor the query cannot find.
            await ValidateDistributorIdsAsync(command.Request.Input.DistributorIds).ConfigureAwait(false);

            return await textTranslationExportOrchestrationRepository.CreateAsync(command.Request.Input, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Rewind and terminate pass the run identifier and the caller's reason straight to the
        /// repository, with no validation here.
        /// </summary>
        public async Task<TextTranslationExportOrchestrationModel> HandleAsync(TextTranslationExportOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default)
        {
            return await textTranslationExportOrchestrationRepository.RewindAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
        }

        public async Task<TextTranslationExportOrchestrationModel> HandleAsync(TextTranslationExportOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default)
        {
            return await textTranslationExportOrchestrationRepository.TerminateAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// A null or empty list means no distributor restriction, so nothing is queried. Otherwise
        /// all requested distributors are fetched unpaged, and the first requested id missing from
        /// the result throws. For example, a request for "a" and "b" that finds only "a" throws
        /// "Distributor b not found". Duplicate requested ids pass if the id exists.
        /// </summary>
        private async Task ValidateDistributorIdsAsync(IEnumerable<string> distributorIds)
        {
            if (distributorIds == null || !distributorIds.Any())
            {
                return;
            }
            var distributors = (await distributorQueryHandler.HandleAsync(new DistributorGetAllQuery
            {
                Ids = distributorIds,
                Paged = false,
            }).ConfigureAwait(false)).Items;
            // If the query returns null or no items, the set stays empty and the first requested
            // id fails the check.
            var distributorIdsSet = new HashSet<string>();
            if (distributors != null && distributors.Any())
            {
                distributorIdsSet.UnionWith(
                    distributors.Select(d => d.Id)
                );
            }
            foreach (var distributorId in distributorIds)
            {
                if (!distributorIdsSet.Contains(distributorId))
                {
                    throw new ObjectNotFoundException($"Distributor {distributorId} not found");
                }
            }
        }

        public async Task<TextTranslationExportOrchestrationProgressModel> HandleAsync(TextTranslationExportOrchestrationCommand<TextTranslationExportOrchestrationProcessExportRequest> command, CancellationToken cancellationToken = default)
        {
            var processResult = new TextTranslationExportOrchestrationProgressModel();
            // A null Request and a null Input both end in the same ArgumentNullException.
            var input = command.Request?.Input;

            if (input == null)
            {
                throw new global::System.ArgumentNullException("Input");
            }

            // The source language is always "en", and the target is the run's language as stored
            // at creation.
            var translationModel = new XliffFileModel()
            {
                SourceLanguage = "en",
                TargetLanguage = input.Language,
                Translations = new List<XliffFileTranslationModel>(),
            };

            // The query filters only by type, without paging. The distributor restriction is
            // applied afterwards in memory by FetchEnglishTextsAsync.
            var englishTextQuery = new EnglishTextGetAllQuery{ Paged = false, Types = input.Types};
            var englishTexts = await FetchEnglishTextsAsync(englishTextQuery, input.DistributorIds, cancellationToken).ConfigureAwait(false);
            // When no English texts come back, the id list is null and is passed on to the
            // translation query as null.
            var englishTextIdList = englishTexts?.Select(x => x.Id).ToList();
            var textTranslations = await FetchTextTranslationsByLanguageAsync(input.Language, englishTextIdList, cancellationToken).ConfigureAwait(false);
            // Only when the run asks for it, texts without a translation get machine translations.
            // These are stored as real translations, and the merged list replaces the fetched one.
            if (input.AddMachineTranslations)
            {
                textTranslations = await AddMissingTextTranslationsWithMachineTranslationsAsync(command.Identifier.Id, englishTexts, textTranslations, input.Language, processResult, cancellationToken).ConfigureAwait(false);
            }
            // Entries follow the English texts, so a translation whose id matches no English text
            // is left out of the file.
            translationModel.Translations = XliffFileModelCreationWithEnglishTextAndTextTranslations(englishTexts, textTranslations);
            // The file is written from the full model and stored under the run id, and the counts
            // below are computed from the same entries.
            var translationFileAsBytesArray = xliffWriter.WriteAsBytesArray(translationModel);
            await textTranslationExportOrchestrationLocalizationFileRepository.InsertAsync(command.Identifier.Id, translationFileAsBytesArray, cancellationToken).ConfigureAwait(false);
            // Total is one per English text. Needed counts entries with no state, New or
            // NeedsReview. For example, 10 texts with 6 up-to-date translations, 3 machine
            // translations and 1 untranslated text give Total 10 and Needed 4.
            processResult.Total = translationModel.Translations?.Count() ?? 0;
            processResult.Needed = translationModel.Translations?.Where(x => !x.TargetState.HasValue || x.TargetState == XliffFileTranslationStateEnum.NeedsReview || x.TargetState == XliffFileTranslationStateEnum.New).Count() ?? 0;
            return processResult;
        }

        /// <summary>
        /// Returns true for every type, so the type filter in
        /// AddMissingTextTranslationsWithMachineTranslationsAsync currently excludes nothing.
        /// </summary>
        public static bool TypeAllowsMachineTranslations(EnglishTextTypeEnum type)
        {
                return true;
        }

        /// <summary>
        /// Returns the existing translations followed by new machine translations for the English
        /// texts that have none. HTML texts are translated and appended before plain ones.
        /// </summary>
        private async Task<IEnumerable<TextTranslationModel>> AddMissingTextTranslationsWithMachineTranslationsAsync(string textTranslationExportRunId, IEnumerable<EnglishTextModel> englishTexts, IEnumerable<TextTranslationModel> textTranslations, string language, TextTranslationExportOrchestrationProgressModel processResult, CancellationToken cancellationToken)
        {
            var resultTextTranslations = new List<TextTranslationModel>();

            if (textTranslations != null)
            {
                resultTextTranslations.AddRange(textTranslations);
            }

            if (englishTexts == null || !englishTexts.Any())
            {
                return resultTextTranslations;
            }
            // A translation is matched to an English text by equal Id, the same key the XLIFF
            // builder uses.
            var existingTranslationIds = new HashSet<string>(resultTextTranslations.Select(t => t.Id));
            // The filtered sequence is lazy and is evaluated again by Any and by each of the two
            // splits below.
            var englishTextsWithoutTranslation = englishTexts
                .Where(e => !existingTranslationIds.Contains(e.Id) && TypeAllowsMachineTranslations(e.Type));
            
            if (!englishTextsWithoutTranslation.Any())
            {
                return resultTextTranslations;
            }

            // HTML and plain texts go to the translator in separate calls because the isHtml flag
            // applies to a whole call.
            var htmlEnglishTextsWithoutTranslation = englishTextsWithoutTranslation.Where(e => e.Type.IsTypeHtml()).ToList();
            var plainEnglishTextsWithoutTranslation = englishTextsWithoutTranslation.Where(e => !e.Type.IsTypeHtml()).ToList();

            var htmlTranslationsWithMachineTranslations = await AddMachineTranslationsAsync(textTranslationExportRunId, htmlEnglishTextsWithoutTranslation, language, true, processResult, cancellationToken).ConfigureAwait(false);
            resultTextTranslations.AddRange(htmlTranslationsWithMachineTranslations);

            var plainTranslationsWithMachineTranslations = await AddMachineTranslationsAsync(textTranslationExportRunId, plainEnglishTextsWithoutTranslation, language, false, processResult, cancellationToken).ConfigureAwait(false);
            resultTextTranslations.AddRange(plainTranslationsWithMachineTranslations);

            return resultTextTranslations;
        }

        /// <summary>
        /// Translates texts in chunks of 100 and stores each result as a machine translation marked
        /// for review. For example, 250 texts make three translator calls of 100, 100 and 50.
        /// processResult is shared between the HTML and plain calls, so MachineTranslations adds up
        /// across both.
        /// </summary>
        private async Task<IEnumerable<TextTranslationModel>> AddMachineTranslationsAsync(string textTranslationExportRunId, IEnumerable<EnglishTextModel> englishTexts, string language, bool isHtml, TextTranslationExportOrchestrationProgressModel processResult, CancellationToken cancellationToken = default)
        {
            var textTranslations = new List<TextTranslationModel>();

            if (englishTexts == null || !englishTexts.Any())
            {
                return textTranslations;
            }

            var chunkedEnglishTexts = englishTexts.ChunkBy(100);
            foreach (var chunk in chunkedEnglishTexts)
            {
                var translatedTexts = await machineTranslator.TranslateAllAsync(language, chunk.Select(e => e.Text), isHtml, cancellationToken).ConfigureAwait(false);
                // Results are paired with texts by position, so a count mismatch throws.
                // Translations already stored for earlier chunks stay stored.
                if (translatedTexts.Count() != chunk.Count())
                {
                    throw new global::System.InvalidOperationException("Translations count does not match english text count");
                }
                var  translatedTextsAsArray = translatedTexts.ToArray<string>();
                var englishTextIndex = 0;
                foreach (var englishText in chunk)
                {
                    var machineTranslation = translatedTextsAsArray[englishTextIndex];
                    // The translation is keyed by the run language and the English text id, which
                    // is what lets the XLIFF builder match it later.
                    var textTranslation = await textTranslationCommandHandler.HandleAsync(new TextTranslationCommand<TextTranslationAddRequest>(
                        identifier: new TextTranslationIdentifier(
                        language: language,
                        id: englishText.Id),
                        request: new TextTranslationAddRequest
                        {
                            Text = machineTranslation,
                            IsMachineTranslation = true,
                            NeedsReview = true
                        }), cancellationToken).ConfigureAwait(false);
                    textTranslations.Add(textTranslation);
                    englishTextIndex++;
                }
                // The count is added only after a whole chunk is stored, so a failure mid-chunk
                // leaves that chunk uncounted.
                processResult.MachineTranslations = chunk.Count() + processResult.MachineTranslations;
            }

            return textTranslations;
        }

        /// <summary>
        /// Builds one entry per English text, in order, with the existing translation's text and a
        /// state. An entry with no translation has no target and is marked New.
        /// </summary>
        private IEnumerable<XliffFileTranslationModel> XliffFileModelCreationWithEnglishTextAndTextTranslations(IEnumerable<EnglishTextModel> englishTexts, IEnumerable<TextTranslationModel> textTranslations)
        {
            var resultList = new List<XliffFileTranslationModel>();
            // ToDictionary throws if two translations share an Id.
            var textTranslationsById =
                textTranslations?.ToDictionary(i => i.Id)
                ?? new Dictionary<string, TextTranslationModel>();

            if (englishTexts == null || !englishTexts.Any())
            {
                return resultList;
            }

            foreach (var item in englishTexts)
            {
                var xliffItem = new XliffFileTranslationModel()
                {
                    Id = item.Id,
                    Source = item.Text,
                    Translate = true,
                };
                
                var textTranslation = textTranslationsById.ContainsKey(item.Id) ? textTranslationsById[item.Id] : null;
                if (textTranslation != null)
                {
                    // Translate starts as true and is replaced by the translation's own flag when
                    // a translation exists.
                    xliffItem.Translate = textTranslation.Translate;
                    xliffItem.Target = textTranslation.Text;
                    xliffItem.IsMachineTranslation = textTranslation.IsMachineTranslation;
                    // A translation needs review if the English text changed after it, if it came
                    // from the machine translator, or if it is flagged. For example, English
                    // modified on day 5 against a translation from day 3 gives NeedsReview even
                    // for a reviewed human translation.
                    if (item.TextLastModifiedDate > textTranslation.TextLastModifiedDate
                        || textTranslation.IsMachineTranslation
                        || textTranslation.NeedsReview)
                    {
                        xliffItem.TargetState = XliffFileTranslationStateEnum.NeedsReview;
                    }
                    else
                    {
                        xliffItem.TargetState = XliffFileTranslationStateEnum.Translated;
                    }
                }
                else
                {
                    xliffItem.TargetState = XliffFileTranslationStateEnum.New;
                }

                resultList.Add(xliffItem);
            }

            return resultList;
        }

        /// <summary>
        /// Fetches all translations for one language without paging, limited to the given ids.
        /// Returns null when the query result is null.
        /// </summary>
        private async Task<IEnumerable<TextTranslationModel>> FetchTextTranslationsByLanguageAsync(string language, IEnumerable<string> ids = null, CancellationToken cancellationToken = default)
        {
            var translations = await textTranslationQueryHandler.HandleAsync(new TextTranslationGetAllQuery
            {
                Language = language,
                Paged = false,
                Ids = ids,
            }, cancellationToken).ConfigureAwait(false);

            return translations?.Items;
        }
        /// <summary>
        /// Returns the query's items with the distributor filter applied. The filter is skipped
        /// when there are no items, and null is returned when the result is null.
        /// </summary>
        private async Task<IEnumerable<EnglishTextModel>> FetchEnglishTextsAsync(
            EnglishTextGetAllQuery query, 
            IEnumerable<string> distributorIds,
            CancellationToken cancellationToken = default
            )
        {
            var result = await englishTextQueryHandler.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            if (result?.Items != null && result.Items.Any() )
            {
                result.Items = FilterWithDistributorIds(result.Items, distributorIds);
            }
            return result?.Items;
        }

        /// <summary>
        /// Only distributor-specific text types are checked. All other types are kept whatever
        /// distributors are given. An empty or null distributor list keeps everything.
        /// </summary>
        private IEnumerable<EnglishTextModel> FilterWithDistributorIds(IEnumerable<EnglishTextModel> items, IEnumerable<string> distributorIds)
        {
            if (items == null || !items.Any())
            {
                return items;
            }
            if (distributorIds == null || !distributorIds.Any())
            {
                return items;
            }
            var distributorIdsSet = new HashSet<string>(distributorIds);
            var filteredList = new List<EnglishTextModel>();
            var typesRequiringDistributorIdValidation = new HashSet<EnglishTextTypeEnum>
            {
                EnglishTextTypeEnum.DistributorProductDescription,
                EnglishTextTypeEnum.DistributorProductDescriptionSection,
                EnglishTextTypeEnum.DistributorProductName,
                EnglishTextTypeEnum.DistributorCategoryName,
                EnglishTextTypeEnum.DistributorRegionName,
            };

            foreach (var item in items)
            {
                if (typesRequiringDistributorIdValidation.Contains(item.Type))
                {
                    // For these types the distributor id is the second dot-separated segment of
                    // the text Id. For example, "x.d42.y" is kept only if "d42" is among the
                    // requested distributors.
                    var distributorId = item.Id.Split('.')[1];
                    if (!distributorIdsSet.Contains(distributorId))
                    {
                        continue;
                    }
                }
                filteredList.Add(item);
            }
            return filteredList;
        }
    }
