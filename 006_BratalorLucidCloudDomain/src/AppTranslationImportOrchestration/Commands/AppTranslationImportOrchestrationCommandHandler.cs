/*
 * Handles import orchestration commands: storing an uploaded .resx file, creating, rewinding and
 * terminating orchestrations, and applying a stored file to App-type English text records.
 * Creation stores the file stream under a newly generated id first and then creates the
 * orchestration with that id as its input, so the processing command can later read the file back
 * as a key-to-text dictionary. Processing adds or changes one record per key, using the id
 * 'appresources.' plus the key, then removes App records whose ids match no key, counting each
 * outcome in the progress model it returns.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Lucid.Cloud.Domain.AppTranslationImportOrchestration.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.AppTranslationImportOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.AppTranslationImportOrchestration.Models;
using Bratalor.Lucid.Cloud.Domain.AppTranslationImportOrchestration.Queries;
using Bratalor.Lucid.Cloud.Domain.EnglishText.Commands;
using Bratalor.Lucid.Cloud.Domain.EnglishText.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.EnglishText.Models;
using Bratalor.Lucid.Cloud.Domain.EnglishText.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.AppTranslationImportOrchestration.Commands
{
	public class AppTranslationImportOrchestrationCommandHandler : IAppTranslationImportOrchestrationCommandHandler
	{
        private readonly IAppTranslationImportOrchestrationRepository appTranslationImportOrchestrationRepository;
        private readonly IAppTranslationImportOrchestrationQueryHandler appTranslationImportOrchestrationQueryHandler;
        private readonly IAppTranslationImportOrchestrationFileRepository appTranslationImportOrchestrationFileRepository;

        /// <summary>
        /// The English text query and command handlers are used only by the processing path, to
        /// read, add, change and remove records.
        /// </summary>
        private readonly IEnglishTextQueryHandler englishTextQueryHandler;
        private readonly IEnglishTextCommandHandler englishTextCommandHandler;
        private readonly IAppTranslationImportOrchestrationFileReader appTranslationImportOrchestrationFileReader;

        public AppTranslationImportOrchestrationCommandHandler(
            IAppTranslationImportOrchestrationRepository appTranslationImportOrchestrationRepository,
            IAppTranslationImportOrchestrationQueryHandler appTranslationImportOrchestrationQueryHandler,
            IAppTranslationImportOrchestrationFileRepository appTranslationImportOrchestrationFileRepository,
            IEnglishTextQueryHandler englishTextQueryHandler,
            IEnglishTextCommandHandler englishTextCommandHandler,
			IAppTranslationImportOrchestrationFileReader appTranslationImportOrchestrationFileReader)
        {
            this.appTranslationImportOrchestrationRepository = appTranslationImportOrchestrationRepository;
            this.appTranslationImportOrchestrationQueryHandler = appTranslationImportOrchestrationQueryHandler;
            this.appTranslationImportOrchestrationFileRepository = appTranslationImportOrchestrationFileRepository;
            this.englishTextQueryHandler = englishTextQueryHandler;
            this.englishTextCommandHandler = englishTextCommandHandler;
            this.appTranslationImportOrchestrationFileReader = appTranslationImportOrchestrationFileReader;
        }

        public async Task<AppTranslationImportOrchestrationModel> HandleAsync(AppTranslationImportOrchestrationCommand<OrchestrationCreateRequest<AppTranslationImportOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default)
        {
            // A null request or null input both throw here; the null-conditional keeps a null
            // request from being dereferenced before the check.
            _ = command.Request?.Input ?? throw new global::System.ArgumentNullException(nameof(command.Request.Input));
            _ = command.Request.Input.File ?? throw new global::System.ArgumentNullException("File");

            // Lower-casing makes the check case-insensitive, so 'Strings.RESX' passes and
            // 'Strings.txt' throws; a null FileName skips the check entirely.
            if (command.Request.Input.File.FileName != null && !command.Request.Input.File.FileName.ToLowerInvariant().EndsWith(".resx"))
			{
                throw new global::System.AggregateException("File Name must end in .resx");
			}

            // The fresh file id is the orchestration's only input, linking the run to the stored
            // file.
            var customInput = new AppTranslationImportOrchestrationInputModel
            {
                FileId = GuidId.GetNewId(),
            };

            // The file is stored before the orchestration is created, so if the insert throws, no
            // orchestration is created for it.
            await appTranslationImportOrchestrationFileRepository.InsertAsync(
                 customInput.FileId,
                 command.Request.Input.File.Stream,
                 cancellationToken)
                 .ConfigureAwait(false);

            //
            //	Create a new AppTranslationImportOrchestration
            //
            var result = await appTranslationImportOrchestrationRepository
                .CreateAsync(
                    input: customInput,
                    cancellationToken)
                .ConfigureAwait(false);

            return result;
        }

        /// <summary>
        /// Rewind here and terminate below pass the identifier and reason straight to the
        /// repository and return the updated orchestration.
        /// </summary>
        public async Task<AppTranslationImportOrchestrationModel> HandleAsync(AppTranslationImportOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default)
        {
            return await appTranslationImportOrchestrationRepository.RewindAsync(
                command.Identifier,
                command.Request.Reason,
                cancellationToken)
            .ConfigureAwait(false);
        }

        public async Task<AppTranslationImportOrchestrationModel> HandleAsync(AppTranslationImportOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default)
        {
            return await appTranslationImportOrchestrationRepository.TerminateAsync(
                 command.Identifier,
                 command.Request.Reason,
                 cancellationToken)
             .ConfigureAwait(false);
        }

        /// <summary>
        /// Loads the stored file's entries as a key-to-text dictionary, syncs English text from
        /// them and returns the counts; the single progress model created here is the one every
        /// helper increments.
        /// </summary>
        public async Task<AppTranslationImportOrchestrationProgressModel> HandleAsync(AppTranslationImportOrchestrationCommand<AppTranslationImportOrchestrationProcessImportRequest> command, CancellationToken cancellationToken = default)
        {
            var result = new AppTranslationImportOrchestrationProgressModel();

            var dictionary = await appTranslationImportOrchestrationFileReader.GetAsync(command.Request.Input.FileId, cancellationToken).ConfigureAwait(false);

            await SyncEnglishTextForAppResourcesAsync(command.Request.Input, dictionary, result, cancellationToken).ConfigureAwait(false);

            return result;
        }

        private async Task SyncEnglishTextForAppResourcesAsync(AppTranslationImportOrchestrationInputModel input, Dictionary<string, string> dictionary, AppTranslationImportOrchestrationProgressModel result, CancellationToken cancellationToken = default)
        {
            // Add/update runs first, then removal; removal keeps exactly the ids built from the
            // same dictionary keys, so records written in this step survive the next one.
            await AddOrUpdateEnglishTextForAppResourcesAsync(dictionary, result, cancellationToken).ConfigureAwait(false);

            await RemoveEnglishTextForAppResourcesAsync(dictionary, result, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Pages through all App-type English text records, 1000 per page, and removes each one
        /// whose id is not 'appresources.' plus a dictionary key, adding 1 to Removed each time;
        /// e.g. keys {Save, Cancel} keep appresources.Save and appresources.Cancel but remove
        /// appresources.Delete. An empty dictionary leaves the set empty, so every App record is
        /// removed.
        /// </summary>
        private async Task RemoveEnglishTextForAppResourcesAsync(Dictionary<string, string> dictionary, AppTranslationImportOrchestrationProgressModel stats, CancellationToken cancellationToken = default)
		{
            // A HashSet gives constant-time membership checks for each record on every page.
            var ids = new HashSet<string>(dictionary.Keys.Select(k => $"appresources.{k}"));

            string? continuationToken = null;

            do
            {
                var result = await englishTextQueryHandler
                    .HandleAsync(
                        new EnglishTextGetAllQuery
                        {
                            Types = new EnglishTextTypeEnum[]
                            {
                                EnglishTextTypeEnum.App
                            },
                            PageParameters = new PageParametersModel
                            {
                                ContinuationToken = continuationToken,
                                MaxItemCount = 1000
                            }
                        },
                        cancellationToken)
                    .ConfigureAwait(false);

                // A page with no items still moves to the next token; the loop ends only when the
                // query returns a null continuation token.
                if (result.Items != null && result.Items.Any())
                {
                    foreach (var englishText in result.Items)
                        if (!ids.Contains(englishText.Id))
                        {
                            await englishTextCommandHandler.HandleAsync(
                                    new EnglishTextCommand<EnglishTextRemoveRequest>(
                                        new EnglishTextIdentifier(englishText.Id),
                                        new EnglishTextRemoveRequest()),
                                    cancellationToken)
                                .ConfigureAwait(false);

                            stats.Removed++;
                        }
                }

                continuationToken = result.ContinuationToken;

            } while (continuationToken != null);
        }

        private async Task AddOrUpdateEnglishTextForAppResourcesAsync(Dictionary<string, string> dictionary, AppTranslationImportOrchestrationProgressModel stats, CancellationToken cancellationToken = default)
		{
            // Returns without querying or writing when the dictionary is null or empty.
            if (dictionary == null || !dictionary.Any())
                return;

            // Keys are processed in the groups ChunkBy(100) produces, so each group's existing
            // records are fetched in one batch instead of one read per key; with groups of 100,
            // 250 keys mean three batch lookups.
            var keysChunks = dictionary.Keys.ToList().ChunkBy(100);

            foreach (var chunk in keysChunks)
            {
                // Existing records for this group are indexed by Id so each key below is matched
                // with one dictionary lookup; a null result becomes an empty dictionary, making
                // every key in the group count as new.
                var englishTextDictionary = (await GetAllEnglishTextAsync(chunk.Select(k => $"appresources.{k}"), cancellationToken).ConfigureAwait(false))
                    ?.ToDictionary(e => e.Id)
                    ?? new Dictionary<string, EnglishTextModel>();

                foreach (var key in chunk)
                {
                    var id = $"appresources.{key}";
                    var text = dictionary[key];

                    // An id with no existing record yields null, which makes the next call add
                    // instead of change.
                    var englishText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];

                    await AddOrChangeEnglishTextAsync(id, text, englishText, stats, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Decides per key: no current record means an add with type App (Added + 1), different
        /// text means a change sent with the record's current ETag (Updated + 1), identical text
        /// means no call at all (Skipped + 1). The text is validated first, so an invalid value
        /// throws before any write and the exception stops processing of the remaining keys.
        /// </summary>
        private async Task AddOrChangeEnglishTextAsync(string id, string text, EnglishTextModel currentEnglishText, AppTranslationImportOrchestrationProgressModel result, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(text, nameof(text));

            // Need to add as doesn't exist
            if (currentEnglishText == null)
			{
                await englishTextCommandHandler.HandleAsync(
                    new EnglishTextCommand<EnglishTextAddRequest>(
                        new EnglishTextIdentifier(id),
                        new EnglishTextAddRequest
                        {
                            Text = text,
                            Type = EnglishTextTypeEnum.App
                        }),
					cancellationToken)
                    .ConfigureAwait(false);

                result.Added++;
            }
            else if (currentEnglishText.Text != text)
            {
                await englishTextCommandHandler.HandleAsync(
                    new EnglishTextCommand<EnglishTextChangeRequest>(
                        new EnglishTextIdentifier(id, currentEnglishText.ETag),
                        new EnglishTextChangeRequest
                        {
                            Text = text,
                        }),
                    cancellationToken)
                .ConfigureAwait(false);

                result.Updated++;
            }
            else
            {
                result.Skipped++;
            }
        }

        /// <summary>
        /// Collects the records matching the given ids, querying one group of up to 100 ids at a
        /// time and following each group's continuation tokens until null; returns an empty list
        /// without querying when ids is null or empty.
        /// </summary>
        private async Task<IEnumerable<EnglishTextModel>> GetAllEnglishTextAsync(IEnumerable<string> ids, CancellationToken cancellationToken = default)
        {
            var cards = new List<EnglishTextModel>();

            if (ids == null || !ids.Any())
                return cards;

            var idChuncks = ids.ChunkBy(100);

            foreach (var chunk in idChuncks)
            {
                string? continuationToken = null;
                do
                {
                    var result = await englishTextQueryHandler.HandleAsync(
                                        new EnglishTextGetAllQuery
                                        {
                                            Ids = chunk,
                                            PageParameters = new PageParametersModel
                                            {
                                                ContinuationToken = continuationToken,
                                            }
                                        },
                                    cancellationToken)
                                 .ConfigureAwait(false);

                    // Pages with no items add nothing, but their continuation token is still
                    // followed.
                    if (result.Items != null && result.Items.Any())
                        cards.AddRange(result.Items);

                    continuationToken = result.ContinuationToken;

                } while (continuationToken != null);
            }

            return cards;
        }
    }
}
