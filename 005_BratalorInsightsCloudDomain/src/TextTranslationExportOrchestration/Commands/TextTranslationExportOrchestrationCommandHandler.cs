/*
 * Handles commands for a text translation export run: creating a run after checking its language
 * and distributor ids, rewinding or terminating it through the repository, and processing the
 * export itself. Processing loads English texts of the requested types, drops deprecated types and
 * texts of other distributors, then loads the target language's existing translations for those
 * texts. When requested, English texts that lack a translation and whose type permits it are
 * machine translated and saved, HTML and plain texts in separate passes. Each English text then
 * becomes an XLIFF unit with a review state and, for virtual item and distributor product texts, a
 * note holding a parent name. The written file is stored under the run id, and a progress model
 * reports total, needed and machine translated units.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.Distributor.Queries;
using Bratalor.Insights.Cloud.Domain.EnglishText;
using Bratalor.Insights.Cloud.Domain.EnglishText.Models;
using Bratalor.Insights.Cloud.Domain.EnglishText.Queries;
using Bratalor.Insights.Cloud.Domain.Language.Commands;
using Bratalor.Insights.Cloud.Domain.Language.Queries;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Commands;
using Bratalor.Insights.Cloud.Domain.TextTranslation.Queries;
using Bratalor.Insights.Cloud.Domain.TextTranslationExportOrchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.TextTranslationExportOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.TextTranslationExportOrchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.TextTranslationExportOrchestration.Commands
{
    /// <summary>
    /// Keeps no state between calls beyond the injected collaborators; the progress model is
    /// created fresh inside each export run.
    /// </summary>
    public class TextTranslationExportOrchestrationCommandHandler : ITextTranslationExportOrchestrationCommandHandler
    {
        private readonly ITextTranslationExportOrchestrationRepository textTranslationExportOrchestrationRepository;
        private readonly Queries.ITextTranslationExportOrchestrationQueryHandler textTranslationExportOrchestrationQueryHandler;
        private readonly ILanguageQueryHandler languageQueryHandler;
        private readonly IDistributorQueryHandler distributorQueryHandler;
        private readonly ITextTranslationExportOrchestrationLocalizationFileRepository textTranslationExportOrchestrationLocalizationFileRepository;
        private readonly IXliffWriter xliffWriter;
        private readonly IEnglishTextQueryHandler englishTextQueryHandler;
        private readonly TextTranslation.Queries.ITextTranslationQueryHandler textTranslationQueryHandler;
        private readonly TextTranslation.Commands.ITextTranslationCommandHandler textTranslationCommandHandler;
        /// <summary>
        /// Used only when the export input sets AddMachineTranslations; every result it returns is
        /// saved through textTranslationCommandHandler before it reaches the file.
        /// </summary>
        private readonly IMachineTranslator machineTranslator;


        /// <summary>
        /// Stores the collaborators without null checks, so a missing dependency only surfaces when
        /// a handler that uses it runs.
        /// </summary>
        public TextTranslationExportOrchestrationCommandHandler(
            ITextTranslationExportOrchestrationRepository textTranslationExportOrchestrationRepository,
            Queries.ITextTranslationExportOrchestrationQueryHandler textTranslationExportOrchestrationQueryHandler,
            ILanguageQueryHandler languageQueryHandler,
            IDistributorQueryHandler distributorQueryHandler,
            ITextTranslationExportOrchestrationLocalizationFileRepository textTranslationExportOrchestrationLocalizationFileRepository,
            IXliffWriter xliffWriter,
            IEnglishTextQueryHandler englishTextQueryHandler,
            TextTranslation.Queries.ITextTranslationQueryHandler textTranslationQueryHandler,
            TextTranslation.Commands.ITextTranslationCommandHandler textTranslationCommandHandler, IMachineTranslator machineTranslator)
        {
            this.textTranslationExportOrchestrationRepository = textTranslationExportOrchestrationRepository;
            this.textTranslationExportOrchestrationQueryHandler = textTranslationExportOrchestrationQueryHandler;
            this.languageQueryHandler = languageQueryHandler;
            this.distributorQueryHandler = distributorQueryHandler;
            this.textTranslationExportOrchestrationLocalizationFileRepository = textTranslationExportOrchestrationLocalizationFileRepository;
            this.xliffWriter = xliffWriter;
            this.englishTextQueryHandler = englishTextQueryHandler;
            this.textTranslationQueryHandler = textTranslationQueryHandler;
            this.textTranslationCommandHandler = textTranslationCommandHandler;
            this.machineTranslator = machineTranslator;
        }

        /// <summary>
        /// Creates a run only after the language and any distributor ids pass their checks; nothing
        /// is written if a check throws.
        /// </summary>
        public async Task<TextTranslationExportOrchestrationModel> HandleAsync(TextTranslationExportOrchestrationCommand<Orchestration.Commands.Requests.OrchestrationCreateRequest<TextTranslationExportOrchestrationInputModel>> command, CancellationToken cancellationToken = default)
        {
            // Rejects a missing language before ToLowerInvariant is called on it.
            RequiredStringValidator.Validate(command.Request.Input.Language, nameof(command.Request.Input.Language));
            // Mutates the request input, so the lookup and the stored run both use the lowercase
            // code, e.g. "FR" becomes "fr".
            command.Request.Input.Language = command.Request.Input.Language.ToLowerInvariant();

            // The returned language is not used; the call completes before any write takes place.
            await languageQueryHandler.HandleAsync(new LanguageGetByIdQuery { Id = command.Request.Input.Language }, cancellationToken).ConfigureAwait(false);

            // Distributor ids are checked after the language, so a bad language is reported first.
            await ValidateDistributorIdsAsync(command.Request.Input.DistributorIds).ConfigureAwait(false);

            return await textTranslationExportOrchestrationRepository.CreateAsync(command.Request.Input, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Delegates entirely to the repository with the run identifier and the caller's reason.
        /// </summary>
        public async Task<TextTranslationExportOrchestrationModel> HandleAsync(TextTranslationExportOrchestrationCommand<Orchestration.Commands.Requests.OrchestrationRewindRequest> command, CancellationToken cancellationToken = default)
        {
            return await textTranslationExportOrchestrationRepository.RewindAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Delegates entirely to the repository with the run identifier and the caller's reason.
        /// </summary>
        public async Task<TextTranslationExportOrchestrationModel> HandleAsync(TextTranslationExportOrchestrationCommand<Orchestration.Commands.Requests.OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default)
        {
            return await textTranslationExportOrchestrationRepository.TerminateAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Requires every requested distributor id to exist; a null or empty list means no
        /// distributor restriction and skips the query.
        /// </summary>
        private async Task ValidateDistributorIdsAsync(IEnumerable<string> distributorIds)
        {
            if (distributorIds == null || !distributorIds.Any())
            {
                return;
            }

            // One unpaged query covers all ids, instead of one lookup per id.
            var result = await distributorQueryHandler.HandleAsync(new DistributorGetAllQuery
                {
                    Ids = distributorIds,
                    Paged = false
                })
                .ConfigureAwait(false);

            // A null or empty result leaves this set empty, so every requested id then fails the
            // check below.
            var knownDistributorIds = new HashSet<string>();
            if (result.Items != null && result.Items.Any())
            {
                knownDistributorIds.UnionWith(result.Items.Select(d => d.Id));
            }

            // Throws on the first unknown id; e.g. requesting d1 and d2 when only d1 comes back
            // throws "Distributor d2 not found". Matching uses default ordinal, case-sensitive
            // string equality.
            foreach (var distributorId in distributorIds)
            {
                if (!knownDistributorIds.Contains(distributorId))
                {
                    throw new ObjectNotFoundException($"Distributor {distributorId} not found");
                }
            }
        }

        /// <summary>
        /// Runs the export: load texts, load translations, optionally machine translate the gaps,
        /// build units with notes, write and store the file, then count.
        /// </summary>
        public async Task<TextTranslationExportOrchestrationProgressModel> HandleAsync(TextTranslationExportOrchestrationCommand<TextTranslationExportOrchestrationProcessExportRequest> command, CancellationToken cancellationToken = default)
        {
            var processResult = new TextTranslationExportOrchestrationProgressModel();

            // Throws when either the request or its input is null.
            var input = command.Request?.Input ?? throw new ArgumentNullException(nameof(command.Request.Input));

            // Source is fixed to English; the Translations list is only a placeholder that is
            // replaced once units are built.
            var translationModel = new XliffFileModel
            {
                SourceLanguage = "en",
                TargetLanguage = input.Language,
                Translations = new List<XliffFileTranslationModel>()
            };

            // Unpaged so every text of the requested types comes back in one result before
            // distributor filtering.
            var englishTextGetAllQuery = new EnglishTextGetAllQuery
            {
                Paged = false,
                Types = input.Types
            };

            var englishTexts = await FetchEnglishTextsAsync(englishTextGetAllQuery, input.DistributorIds, cancellationToken).ConfigureAwait(false);

            // Only translations for the loaded English ids are requested; translations are later
            // matched to English texts by equal Id.
            var textTranslations = await FetchTextTranslationsByLanguageAsync(input.Language, englishTexts?.Select(x => x.Id).ToList(), cancellationToken).ConfigureAwait(false);

            // Machine translations are saved before the file is built, so they appear as targets
            // in this export.
            if (input.AddMachineTranslations)
            {
                textTranslations = await AddMissingTextTranslationsWithMachineTranslationsAsync(command.Identifier.Id, englishTexts, textTranslations, input.Language, processResult, cancellationToken).ConfigureAwait(false);
            }

            // Context notes are computed from the filtered English texts, independent of
            // translations.
            var contextDictionary = await GetContextDictionaryAsync(englishTexts).ConfigureAwait(false);

            translationModel.Translations = XliffFileModelCreationWithEnglishTextAndTextTranslations(englishTexts, textTranslations, contextDictionary);


            // The file is stored under the run id before the counts are computed, so the counts
            // describe exactly what was written.
            var byteArray = xliffWriter.WriteAsBytesArray(translationModel);
            await textTranslationExportOrchestrationLocalizationFileRepository.InsertAsync(command.Identifier.Id, byteArray, cancellationToken).ConfigureAwait(false);

            // Example: units in Translated, NeedsReview and New states give Total 3 and Needed 2,
            // since only Translated is excluded from Needed.
            processResult.Total = translationModel.Translations?.Count() ?? 0;
            processResult.Needed = translationModel.Translations?.Where(x => !x.TargetState.HasValue || x.TargetState == XliffFileTranslationStateEnum.NeedsReview || x.TargetState == XliffFileTranslationStateEnum.New).Count() ?? 0;

            return processResult;
        }

        /// <summary>
        /// Distributor product texts and email template bodies are never machine translated; every
        /// other type is.
        /// </summary>
        public static bool TypeAllowsMachineTranslations(EnglishTextTypeEnum type)
        {
            switch (type)
            {
                case EnglishTextTypeEnum.DistributorProductName:
                case EnglishTextTypeEnum.DistributorProductLongDescription:
                case EnglishTextTypeEnum.DistributorProductShortDescription:
                case EnglishTextTypeEnum.DistributorProductDescriptionSectionText:
                case EnglishTextTypeEnum.DistributorProductDescription:
                case EnglishTextTypeEnum.EmailTemplateBody:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Add text translations that are missing, also having the machine translations.
        /// </summary>
        private async Task<IEnumerable<TextTranslation.Models.TextTranslationModel>> AddMissingTextTranslationsWithMachineTranslationsAsync(
            string textTranslationExportRunId,
            IEnumerable<EnglishTextModel> englishTexts,
            IEnumerable<TextTranslation.Models.TextTranslationModel> textTranslations,
            string language,
            TextTranslationExportOrchestrationProgressModel processResult,
            CancellationToken cancellationToken)
        {
            // Copies into a new list so the caller's sequence is untouched; a null input counts as
            // no existing translations.
            var combinedTextTranslations = new List<TextTranslation.Models.TextTranslationModel>();
            if (textTranslations != null)
            {
                combinedTextTranslations.AddRange(textTranslations);
            }

            if (englishTexts == null || !englishTexts.Any())
            {
                return combinedTextTranslations;
            }

            // Holds translation ids, compared directly with English text ids to find texts that
            // have no translation yet.
            var existingTranslationIds = new HashSet<string>(combinedTextTranslations.Select(t => t.Id));

            // Filter english texts without any existing translation
            // Note english text could be not machine translatable
            var missingEnglishTexts = englishTexts.Where(e => !existingTranslationIds.Contains(e.Id) && TypeAllowsMachineTranslations(e.Type));

            // missingEnglishTexts is a lazy query evaluated again by each later call; it stays
            // consistent because existingTranslationIds is not changed afterwards.
            if (!missingEnglishTexts.Any())
            {
                return combinedTextTranslations;
            }

            // Split by IsTypeHtml so each translator call receives the correct isHtml flag;
            // results are appended HTML first, then plain, which does not affect the file because
            // units follow the English text order.
            var htmlEnglishTextsWithoutTranslation = missingEnglishTexts.Where(e => e.Type.IsTypeHtml()).ToList();
            var plainEnglishTextsWithoutTranslation = missingEnglishTexts.Where(e => !e.Type.IsTypeHtml()).ToList();

            var textTranslationHtml = await AddMachineTranslationsAsync(textTranslationExportRunId,
                htmlEnglishTextsWithoutTranslation,
                language,
                true,
                processResult,
                cancellationToken)
                .ConfigureAwait(false);

            combinedTextTranslations.AddRange(textTranslationHtml);

            // Both passes add into the same processResult counter.
            var textTranslationsPlain = await AddMachineTranslationsAsync(textTranslationExportRunId, plainEnglishTextsWithoutTranslation, language, false, processResult, cancellationToken).ConfigureAwait(false);
            combinedTextTranslations.AddRange(textTranslationsPlain);

            return combinedTextTranslations;
        }

        /// <summary>
        /// Translates the texts one group at a time, saves each result as a machine translation and
        /// returns the saved models.
        /// </summary>
        private async Task<IEnumerable<TextTranslation.Models.TextTranslationModel>> AddMachineTranslationsAsync(
            string textTranslationExportRunId,
            IEnumerable<EnglishTextModel> englishTexts,
            string language, 
            bool isHtml,
            TextTranslationExportOrchestrationProgressModel processResult,
            CancellationToken cancellationToken = default)
        {
            var textTranslations = new List<TextTranslation.Models.TextTranslationModel>();

            if (englishTexts == null || !englishTexts.Any())
            {
                return textTranslations;
            }

            // Groups come from ChunkBy with 100, giving one translator call per group.
            var chunks = englishTexts.ChunkBy(100);
            foreach (var chunk in chunks)
            {
                var translatedTexts = await machineTranslator.TranslateAllAsync(language, chunk.Select(e => e.Text), isHtml, cancellationToken).ConfigureAwait(false);
                // A count mismatch aborts the export; translations already saved from earlier
                // groups stay saved, since each is stored as soon as it is produced.
                if (translatedTexts.Count() != chunk.Count())
                {
                    throw new InvalidOperationException($"Translations count does not match english text count");
                }

                var translatedTextsAsArray = translatedTexts.ToArray();
                // Pairing is positional: the i-th translated text is stored against the i-th
                // English text of the same group.
                int englishTextIndex = 0;
                foreach (var englishText in chunk)
                {
                    var translatedText = translatedTextsAsArray[englishTextIndex];
                    // Stored under language and English text id with IsMachineTranslation set,
                    // which later makes its XLIFF unit NeedsReview.
                    var textTranslation = await textTranslationCommandHandler.HandleAsync(
                            new TextTranslation.Commands.TextTranslationCommand<TextTranslation.Commands.Requests.TextTranslationAddRequest>(
                                    new TextTranslation.Commands.TextTranslationIdentifier(language, englishText.Id),
                                    new TextTranslation.Commands.Requests.TextTranslationAddRequest
                                    {
                                        Text = translatedText,
                                        IsMachineTranslation = true
                                    }),
                            cancellationToken).ConfigureAwait(false);

                    textTranslations.Add(textTranslation);

                    englishTextIndex++;
                }

                // Grows by the group size only after every text in that group is saved; e.g. 3
                // HTML and 5 plain texts leave it at 8.
                processResult.MachineTranslations = chunk.Count() + processResult.MachineTranslations;
            }

            return textTranslations;
        }

        /// <summary>
        /// Builds one unit per English text, in English text order, with a target and state taken
        /// from the matching translation if any.
        /// </summary>
        private IEnumerable<XliffFileTranslationModel> XliffFileModelCreationWithEnglishTextAndTextTranslations(
            IEnumerable<EnglishTextModel> englishTexts,
            IEnumerable<TextTranslation.Models.TextTranslationModel> textTranslations,
            Dictionary<string, string> contextDictionary)
        {
            var result = new List<XliffFileTranslationModel>();
            // Keyed by Id; duplicate translation ids would make ToDictionary throw
            // ArgumentException.
            var textTranslationsDictionary = textTranslations?.ToDictionary(i => i.Id) ?? new Dictionary<string, TextTranslation.Models.TextTranslationModel>();

            if (englishTexts == null || !englishTexts.Any())
            {
                return result;
            }

            foreach (var englishText in englishTexts)
            {
                // The note stays null when the type has no context id or the context name was not
                // found.
                var contextId = GetContextId(englishText.Id, englishText.Type);
                string context = contextId == null || !contextDictionary.ContainsKey(contextId) ? null : contextDictionary[contextId];
                XliffFileTranslationModel xliffFileTranslation = new XliffFileTranslationModel
                {
                    Id = englishText.Id,
                    Source = englishText.Text,
                    Translate = true,
                    Note = context,
                };

                // Example: an English text edited after its translation, or a machine translation,
                // gives NeedsReview; an older English text with a human translation gives
                // Translated; no translation gives New.
                var textTranslation = textTranslationsDictionary.ContainsKey(englishText.Id) ? textTranslationsDictionary[englishText.Id] : null;
                if (textTranslation != null)
                {
                    xliffFileTranslation.Target = textTranslation.Text;
                    if (englishText.TextLastModifiedDate > textTranslation.TextLastModifiedDate || textTranslation.IsMachineTranslation)
                    {
                        xliffFileTranslation.TargetState = XliffFileTranslationStateEnum.NeedsReview;
                    }
                    else
                    {
                        xliffFileTranslation.TargetState = XliffFileTranslationStateEnum.Translated;
                    }
                }
                else
                {
                    xliffFileTranslation.TargetState = XliffFileTranslationStateEnum.New;
                }

                result.Add(xliffFileTranslation);
            }

            return result;
        }

        /// <summary>
        /// Maps context ids to parent name texts so units can carry them as notes, fetching names
        /// that are not already in the batch.
        /// </summary>
        private async Task<Dictionary<string, string>> GetContextDictionaryAsync(IEnumerable<EnglishTextModel> englishTexts)
        {
            var dictionary = new Dictionary<string, string>();

            if (englishTexts == null || !englishTexts.Any())
            {
                return dictionary;
            }

            // These two sets match the ones in GetContextId; only texts of these types can have a
            // context note.
            var virtualItemTypes = new HashSet<EnglishTextTypeEnum>
            {
                EnglishTextTypeEnum.VirtualItemLongDescription,
                EnglishTextTypeEnum.VirtualItemShortDescription,
                EnglishTextTypeEnum.VirtualItemDescription,
                EnglishTextTypeEnum.VirtualItemDescriptionSectionText,
                EnglishTextTypeEnum.VirtualItemName
            };

            var distributorProductTypes = new HashSet<EnglishTextTypeEnum>
            {
                EnglishTextTypeEnum.DistributorProductLongDescription,
                EnglishTextTypeEnum.DistributorProductShortDescription,
                EnglishTextTypeEnum.DistributorProductDescription,
                EnglishTextTypeEnum.DistributorProductDescriptionSectionText,
                EnglishTextTypeEnum.DistributorProductName
            };

            var texts = englishTexts.Where(e => virtualItemTypes.Contains(e.Type) || distributorProductTypes.Contains(e.Type));
            if (texts == null || !texts.Any())
            {
                return dictionary;
            }

            foreach (var text in texts)
            {
                // Seeds the dictionary with virtual item name texts already loaded, keyed by their
                // own id, so no query is needed when that id equals a computed context id.
                if (text.Type == EnglishTextTypeEnum.VirtualItemName || text.Type == EnglishTextTypeEnum.VirtualItemName)
                {
                    dictionary.Add(text.Id, text.Text);
                }
            }

            // The set removes repeats, so several texts under one parent request its name once.
            var missingIds = new HashSet<string>();
            foreach (var text in texts)
            {
                var contextId = GetContextId(text.Id, text.Type);
                if (contextId != null && !dictionary.ContainsKey(contextId))
                {
                    missingIds.Add(contextId);
                }
            }

            if (!missingIds.Any())
            {
                return dictionary;
            }

            // Missing names are fetched in unpaged groups made by ChunkBy with 100; ids the query
            // does not return simply get no note.
            var missingIdsChunks = missingIds.ChunkBy(100);
            foreach (var missingIdsChunk in missingIdsChunks)
            {
                var texts2Result = await englishTextQueryHandler.HandleAsync(new EnglishTextGetAllQuery
                        {
                            Paged = false,
                            Ids = missingIdsChunk
                        })
                    .ConfigureAwait(false);

                foreach (var text2 in texts2Result.Items)
                {
                    // Add throws if an id is already present; only ids absent from the dictionary
                    // were requested.
                    dictionary.Add(text2.Id, text2.Text);
                }
            }

            return dictionary;
        }

        /// <summary>
        /// Builds a parent name id from segments of the dot-separated id, e.g. a virtual item text
        /// whose second segment is 7 gives "virtualitems.7.name", and a distributor product text
        /// with segments a.4.b.9 gives "distributors.4.distributorproducts.9.name".
        /// </summary>
        private string GetContextId(string id, EnglishTextTypeEnum type)
        {
            // Both sets are rebuilt on every call, which happens once per English text.
            var virtualItemTypes = new HashSet<EnglishTextTypeEnum>
            {
                EnglishTextTypeEnum.VirtualItemLongDescription,
                EnglishTextTypeEnum.VirtualItemShortDescription,
                EnglishTextTypeEnum.VirtualItemDescription,
                EnglishTextTypeEnum.VirtualItemDescriptionSectionText,
                EnglishTextTypeEnum.VirtualItemName
            };

            var distributorProductTypes = new HashSet<EnglishTextTypeEnum>
            {
                EnglishTextTypeEnum.DistributorProductLongDescription,
                EnglishTextTypeEnum.DistributorProductShortDescription,
                EnglishTextTypeEnum.DistributorProductDescription,
                EnglishTextTypeEnum.DistributorProductDescriptionSectionText,
                EnglishTextTypeEnum.DistributorProductName
            };

            // Ids need at least two segments, or four for distributor products; shorter ids make
            // the indexing below throw IndexOutOfRangeException.
            RequiredStringValidator.Validate(id, "id");
            var ids = id.Split('.');

            if (virtualItemTypes.Contains(type))
            {
                return "virtualitems." + ids[1] + ".name";
            }
            else if (distributorProductTypes.Contains(type))
            {
                return "distributors." + ids[1] + ".distributorproducts." + ids[3] + ".name";
            }

            // All other types get no context and therefore no note.
            return null;
        }

        private async Task<IEnumerable<TextTranslation.Models.TextTranslationModel>> FetchTextTranslationsByLanguageAsync(string language,
            IEnumerable<string> ids = null,
            CancellationToken cancellationToken = default)
        {
            var textTranslationGetAllQuery = new TextTranslationGetAllQuery
            {
                Language = language,
                Ids = ids,
                Paged = false
            };

            var textTranslationsResult = await textTranslationQueryHandler.HandleAsync(textTranslationGetAllQuery, cancellationToken).ConfigureAwait(false);

            // Returns null when the query result is null; callers treat null as no translations.
            return textTranslationsResult?.Items;
        }

        /// <summary>
        /// Loads English texts, then removes deprecated types and texts belonging to distributors
        /// outside the requested list.
        /// </summary>
        private async Task<IEnumerable<EnglishTextModel>> FetchEnglishTextsAsync(EnglishTextGetAllQuery query, IEnumerable<string> distributorIds, CancellationToken cancellationToken = default)
        {
            var englishTextsResult = await englishTextQueryHandler.HandleAsync(query, cancellationToken).ConfigureAwait(false);

            // A null or empty result is returned unchanged, so callers must accept null.
            if (englishTextsResult?.Items == null || !englishTextsResult.Items.Any())
            {
                return englishTextsResult?.Items;
            }

            // Long and short description texts for both distributor products and virtual items are
            // never exported.
            var deprecatedTypes = new HashSet<EnglishTextTypeEnum>
            {
                EnglishTextTypeEnum.DistributorProductLongDescription,
                EnglishTextTypeEnum.DistributorProductShortDescription,
                EnglishTextTypeEnum.VirtualItemLongDescription,
                EnglishTextTypeEnum.VirtualItemShortDescription
            };

            // Items on the result object are replaced and then filtered again by distributor.
            englishTextsResult.Items = englishTextsResult.Items.Where(i => !deprecatedTypes.Contains(i.Type)).ToList();
            englishTextsResult.Items = FilterWithDistributorIds(englishTextsResult.Items, distributorIds);

            return englishTextsResult.Items;
        }

        /// <summary>
        /// Keeps non-distributor texts as they are; distributor-scoped texts survive only when
        /// their second id segment is a requested distributor id.
        /// </summary>
        private IEnumerable<EnglishTextModel> FilterWithDistributorIds(IEnumerable<EnglishTextModel> items, IEnumerable<string> distributorIds)
        {
            if (items == null || !items.Any())
            {
                return items;
            }

            // No requested distributor ids means no distributor filtering.
            if (distributorIds == null || !distributorIds.Any())
            {
                return items;
            }

            var lookup = new HashSet<string>(distributorIds);
            var result = new List<EnglishTextModel>();

            // Texts of any other type are always kept, whatever their id.
            var typesThatNeedFiltering = new HashSet<EnglishTextTypeEnum>
            {
                EnglishTextTypeEnum.DistributorProductLongDescription,
                EnglishTextTypeEnum.DistributorProductShortDescription,
                EnglishTextTypeEnum.DistributorProductDescription,
                EnglishTextTypeEnum.DistributorProductDescriptionSectionText,
                EnglishTextTypeEnum.DistributorProductName,
                EnglishTextTypeEnum.DistributorCategoryName,
                EnglishTextTypeEnum.DistributorRegionName
            };

            foreach (var item in items)
            {
                if (typesThatNeedFiltering.Contains(item.Type))
                {
                    // Example: with d1 requested, a product text whose second segment is d1 is
                    // kept and one with d2 is skipped; an id without a dot throws
                    // IndexOutOfRangeException.
                    var distributorIdOrOtherId = item.Id.Split('.')[1];
                    if (!lookup.Contains(distributorIdOrOtherId))
                    {
                        continue;
                    }
                }
                result.Add(item);
            }

            return result;
        }
    }
}
