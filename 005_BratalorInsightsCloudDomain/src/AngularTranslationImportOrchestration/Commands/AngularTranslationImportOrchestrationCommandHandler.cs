/*
 * Handles the commands of an Angular translation import orchestration. Create checks the uploaded
 * zip and program id, stores the file under a new file id, then creates the orchestration whose
 * input carries that id; rewind and terminate go straight to the repository. Process import reads
 * the stored file as a key-to-text dictionary and syncs it into English text records. Keys are
 * first added or changed, then records of the program that are absent from the file are removed.
 * One progress model is passed through the private steps and collects the Added, Updated, Skipped
 * and Removed counts. Record ids take the form angularprograms.<program id>.<key>.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.AngularTranslationImportOrchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AngularTranslationImportOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AngularTranslationImportOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.AngularTranslationImportOrchestration.Queries;
using Bratalor.Insights.Cloud.Domain.Common.Validators;
using Bratalor.Insights.Cloud.Domain.EnglishText.Commands;
using Bratalor.Insights.Cloud.Domain.EnglishText.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.EnglishText.Models;
using Bratalor.Insights.Cloud.Domain.EnglishText.Queries;
using Bratalor.Insights.Cloud.Domain.Orchestration.Commands.Requests;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.AngularTranslationImportOrchestration.Commands
{
    public class AngularTranslationImportOrchestrationCommandHandler : IAngularTranslationImportOrchestrationCommandHandler
    {
        /// <summary>
        /// Orchestration store used by create, rewind and terminate.
        /// </summary>
        private readonly IAngularTranslationImportOrchestrationRepository angularTranslationImportOrchestrationRepository;
        private readonly IAngularTranslationImportOrchestrationQueryHandler angularTranslationImportOrchestrationQueryHandler;
        /// <summary>
        /// Stores each uploaded zip stream under the generated file id, which the file reader later
        /// uses to load it during process import.
        /// </summary>
        private readonly IAngularTranslationImportOrchestrationFileRepository angularTranslationImportOrchestrationFileRepository;
        /// <summary>
        /// The English text query and command handlers carry out the lookups, adds, changes and
        /// removals of the sync.
        /// </summary>
        private readonly IEnglishTextQueryHandler englishTextQueryHandler;
        private readonly IEnglishTextCommandHandler englishTextCommandHandler;
        private readonly IAngularTranslationImportOrchestrationFileReader angularTranslationImportOrchestrationFileReader;

        public AngularTranslationImportOrchestrationCommandHandler
        (
           IAngularTranslationImportOrchestrationRepository angularTranslationImportOrchestrationRepository,
           IAngularTranslationImportOrchestrationQueryHandler angularTranslationImportOrchestrationQueryHandler,
           IAngularTranslationImportOrchestrationFileRepository angularTranslationImportOrchestrationFileRepository,
           IEnglishTextQueryHandler englishTextQueryHandler,
           IEnglishTextCommandHandler englishTextCommandHandler,
           IAngularTranslationImportOrchestrationFileReader angularTranslationImportOrchestrationFileReader
        )
        {
            this.angularTranslationImportOrchestrationRepository = angularTranslationImportOrchestrationRepository;
            this.angularTranslationImportOrchestrationQueryHandler = angularTranslationImportOrchestrationQueryHandler;
            this.angularTranslationImportOrchestrationFileRepository = angularTranslationImportOrchestrationFileRepository;
            this.englishTextQueryHandler = englishTextQueryHandler;
            this.englishTextCommandHandler = englishTextCommandHandler;
            this.angularTranslationImportOrchestrationFileReader = angularTranslationImportOrchestrationFileReader;
        }

        /// <summary>
        /// Starts an import from an uploaded file and returns the created orchestration model.
        /// </summary>
        public async Task<AngularTranslationImportOrchestrationModel> HandleAsync(
            AngularTranslationImportOrchestrationCommand<OrchestrationCreateRequest<AngularTranslationImportOrchestrationCreateInputModel>> command
            , CancellationToken cancellationToken = default)
        {
            // Request, input and file must all be present; because of the null-conditional check,
            // a null Request also throws here.
            if (command.Request?.Input == null) throw new ArgumentNullException(nameof(command.Request.Input));
            if (command.Request.Input.File == null) throw new ArgumentNullException(nameof(command.Request.Input.File));
            // The extension check runs only when a file name is given, and it lower-cases the name
            // first, so Texts.ZIP passes while texts.json throws.
            if (command.Request.Input.File.FileName != null)
            {
                if (!command.Request.Input.File.FileName.ToLowerInvariant().EndsWith(".zip"))
                {
                    throw new AggregateException("File Name must end in .zip");
                }
            }

            IdValidator.Validate(command.Request.Input.AngularProgramId, nameof(command.Request.Input.AngularProgramId));
            // Only customerportal is accepted as a program id, so any other value throws
            // ObjectNotFoundException, even one that passed IdValidator.
            if (command.Request.Input.AngularProgramId != "customerportal")
            {
                throw new ObjectNotFoundException(command.Request.Input.AngularProgramId + " not found in valid Angular Program Ids. Current valid Angular Program Ids include: customerportal");
            }

            // The orchestration input keeps only the program id and a new file id; the file
            // content itself goes to the file repository.
            var customInput = new AngularTranslationImportOrchestrationInputModel
            {
                AngularProgramId = command.Request.Input.AngularProgramId,
                FileId = GuidId.GetNewId()
            };

            // The file is stored before the orchestration is created, so by the time the record
            // exists its FileId already points at stored content.
            await this.angularTranslationImportOrchestrationFileRepository
                .InsertAsync
                (
                    customInput.FileId
                    , command.Request.Input.File.Stream
                    , cancellationToken
                )
                .ConfigureAwait(false);

            return await this.angularTranslationImportOrchestrationRepository
                .CreateAsync
                (
                    customInput
                    , cancellationToken
                )
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Rewinds the orchestration named by the command identifier and hands the request's reason
        /// to the repository.
        /// </summary>
        public async Task<AngularTranslationImportOrchestrationModel> HandleAsync(
            AngularTranslationImportOrchestrationCommand<OrchestrationRewindRequest> command
            , CancellationToken cancellationToken = default)
        {
            return await this.angularTranslationImportOrchestrationRepository
                .RewindAsync
                (
                    command.Identifier
                    , command.Request.Reason
                    , cancellationToken
                )
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Terminates the orchestration named by the command identifier with the request's reason
        /// and returns the repository's model.
        /// </summary>
        public async Task<AngularTranslationImportOrchestrationModel> HandleAsync(
            AngularTranslationImportOrchestrationCommand<OrchestrationTerminateRequest> command
            , CancellationToken cancellationToken = default)
        {
            return await this.angularTranslationImportOrchestrationRepository
                .TerminateAsync
                (
                    command.Identifier
                    , command.Request.Reason
                    , cancellationToken
                )
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Runs the import step. It loads the stored file by FileId as a key-to-text dictionary,
        /// syncs it and returns the counts gathered in a fresh progress model.
        /// </summary>
        public async Task<AngularTranslationImportOrchestrationProgressModel> HandleAsync(
            AngularTranslationImportOrchestrationCommand<AngularTranslationImportOrchestrationProcessImportRequest> command
            , CancellationToken cancellationToken = default)
        {
            var result = new AngularTranslationImportOrchestrationProgressModel();
            var dictionary = await this.angularTranslationImportOrchestrationFileReader.GetAsync(command.Request.Input.FileId, cancellationToken).ConfigureAwait(false);

            await SyncEnglishTextForAngularProgramAsync(command.Request.Input, dictionary, result, cancellationToken).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// Adds and changes run before removals; every key just written is in the removal pass's id
        /// set, so that pass keeps those records.
        /// </summary>
        private async Task SyncEnglishTextForAngularProgramAsync(AngularTranslationImportOrchestrationInputModel input,
           Dictionary<string, string> dictionary, AngularTranslationImportOrchestrationProgressModel result, CancellationToken cancellationToken = default)
        {
            await AddOrUpdateEnglishTextForAngularProgramAsync(input, dictionary, result, cancellationToken).ConfigureAwait(false);
            await RemoveEnglishTextForAngularProgramAsync(input, dictionary, result, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Deletes this program's Angular English texts whose ids match no key of the file. Records
        /// are read in pages of up to 1000, following continuation tokens until none is returned.
        /// With an empty dictionary the id set is empty, so every matching record of the program is
        /// removed.
        /// </summary>
        private async Task RemoveEnglishTextForAngularProgramAsync(
            AngularTranslationImportOrchestrationInputModel angularTranslationImportRun,
           Dictionary<string, string> dictionary, AngularTranslationImportOrchestrationProgressModel stats, CancellationToken cancellationToken = default)
        {
            // Keys get the same prefix as in the add pass: for program customerportal, key a.b.c.d
            // becomes angularprograms.customerportal.a.b.c.d for the comparison.
            var dictionaryKeys = new HashSet<string>(dictionary.Keys.Select(k => "angularprograms." + angularTranslationImportRun.AngularProgramId + "." + k));
            string continuationToken = null;
            do
            {
                var englishTextGetAllQueryResult = await this.englishTextQueryHandler.HandleAsync(
                    new EnglishTextGetAllQuery
                    {
                        Types = new[] { EnglishTextTypeEnum.Angular },
                        AngularProgramId = angularTranslationImportRun.AngularProgramId,
                        PageParameters = new PageParametersModel
                        {
                            ContinuationToken = continuationToken,
                            MaxItemCount = 1000
                        }
                    }
                    , cancellationToken
                ).ConfigureAwait(false);
                if (englishTextGetAllQueryResult.Items != null && englishTextGetAllQueryResult.Items.Any())
                {
                    foreach (var englishTextModel in englishTextGetAllQueryResult.Items)
                    {
                        // The program id is read again from each record id, and records of another
                        // program are skipped, so only this program's texts can be removed; an id
                        // that is not in the expected form throws and ends the pass.
                        var englishTextModelAngularProgramId = GetAngularProgramIdFromEnglishTextId(englishTextModel.Id);
                        if (englishTextModelAngularProgramId != angularTranslationImportRun.AngularProgramId) continue;

                        if (!dictionaryKeys.Contains(englishTextModel.Id))
                        {
                            await this.englishTextCommandHandler.HandleAsync(
                                new EnglishTextCommand<EnglishTextRemoveRequest>(
                                    new EnglishTextIdentifier(englishTextModel.Id), new EnglishTextRemoveRequest())
                                , cancellationToken).ConfigureAwait(false);
                            stats.Removed++;
                        }
                    }
                }

                // A null continuation token marks the last page and ends the loop.
                if (englishTextGetAllQueryResult.ContinuationToken == null) break;
                continuationToken = englishTextGetAllQueryResult.ContinuationToken;
            } while (true);
        }

        /// <summary>
        /// Returns the second dot-separated part of an Angular English text id. Empty segments are
        /// dropped, and the id must then have exactly six parts and start with angularprograms,
        /// otherwise ArgumentException is thrown. For example,
        /// angularprograms.customerportal.a.b.c.d yields customerportal.
        /// </summary>
        private string GetAngularProgramIdFromEnglishTextId(string englishTextId)
        {
            RequiredStringValidator.Validate(englishTextId, nameof(englishTextId));
            var allParts = englishTextId.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            if (allParts.Length != 6)
            {
                throw new ArgumentException("English Text Id for Angular must have 6 parts seperated by .");
            }
            if (allParts[0] != "angularprograms")
            {
                throw new ArgumentException("English Text Id for Angular must start with angularprograms.");
            }
            return allParts[1];
        }

        /// <summary>
        /// Adds new English texts and changes existing ones from the dictionary. It works through
        /// the keys in ChunkBy(100) batches, so each batch needs only one bulk lookup of current
        /// records. A null or empty dictionary does nothing.
        /// </summary>
        private async Task AddOrUpdateEnglishTextForAngularProgramAsync(
           AngularTranslationImportOrchestrationInputModel angularTranslationImportRun,
           Dictionary<string, string> dictionary, AngularTranslationImportOrchestrationProgressModel stats, CancellationToken cancellationToken = default)
        {
            if (dictionary == null || !dictionary.Any()) return;

            var chunkedKeys = new List<string>(dictionary.Keys).ChunkBy(100);
            foreach (var chunk in chunkedKeys)
            {
                var englishTextModels =
                    await this.GetAllEnglishTextAsync(
                            chunk.Select(k => "angularprograms." + angularTranslationImportRun.AngularProgramId + "." + k),
                            cancellationToken)
                        .ConfigureAwait(false);
                // Current records are indexed by Id for lookup. ToDictionary throws if the lookup
                // returns the same Id twice, and a null result becomes an empty index, so every
                // key of the batch counts as new.
                var englishTextDictionary = englishTextModels?.ToDictionary(e => e.Id) ??
                                            new Dictionary<string, EnglishTextModel>();

                foreach (var des in chunk)
                {
                    // The id must be built exactly as in the lookup above, otherwise an existing
                    // record would not be found and an add would be attempted instead.
                    var id = "angularprograms." + angularTranslationImportRun.AngularProgramId + "." + des;
                    var text = dictionary[des];

                    EnglishTextModel englishTextModel = !englishTextDictionary.ContainsKey(id)
                        ? null
                        : englishTextDictionary[id];
                    await AddOrChangeEnglishTextAsync(id, text, englishTextModel, stats, cancellationToken)
                        .ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Chooses one action per key and increments the matching counter: add with type Angular
        /// when no record exists, change when the stored text differs, and skip when the texts are
        /// equal.
        /// </summary>
        private async Task AddOrChangeEnglishTextAsync(string id, string text, EnglishTextModel currentEnglishText,
           AngularTranslationImportOrchestrationProgressModel result, CancellationToken cancellationToken = default)
        {
            // The text is validated before any command, so an invalid value for a key stops the
            // import before that key is written.
            RequiredStringValidator.Validate(text, nameof(text));
            if (currentEnglishText == null)
            {
                await this.englishTextCommandHandler.HandleAsync(
                    new EnglishTextCommand<EnglishTextAddRequest>(new EnglishTextIdentifier(id),
                        new EnglishTextAddRequest { Text = text, Type = EnglishTextTypeEnum.Angular })
                    , cancellationToken).ConfigureAwait(false);
                result.Added++;
            }
            else if (currentEnglishText.Text != text)
            {
                // The change carries the ETag read in this run, which ties the update to the
                // version that was just compared.
                await this.englishTextCommandHandler.HandleAsync(
                    new EnglishTextCommand<EnglishTextChangeRequest>(
                        new EnglishTextIdentifier(id, currentEnglishText.ETag), new EnglishTextChangeRequest { Text = text })
                    , cancellationToken).ConfigureAwait(false);
                result.Updated++;
            }
            else
            {
                result.Skipped++;
            }
        }
        /// <summary>
        /// Collects every English text whose id is in the given list. It queries in ChunkBy(100)
        /// batches and follows each batch's continuation tokens until a page returns none. Null or
        /// empty input returns an empty list without any query.
        /// </summary>
        private async Task<IEnumerable<EnglishTextModel>> GetAllEnglishTextAsync(IEnumerable<string> ids, CancellationToken cancellationToken = default)
        {
            var result = new List<EnglishTextModel>();
            if (ids == null || !ids.Any()) return result;

            var englishTextIdChunks = ids.ChunkBy(100);
            foreach (var chunk in englishTextIdChunks)
            {
                string continuationToken = null;
                do
                {
                    var englishTextGetAllQueryResult = await this.englishTextQueryHandler.HandleAsync(
                        new EnglishTextGetAllQuery
                        {
                            Ids = chunk,
                            PageParameters = new PageParametersModel
                            {
                                ContinuationToken = continuationToken
                            }
                        }
                        , cancellationToken
                    ).ConfigureAwait(false);
                    // A page with null or empty Items adds nothing, but paging still continues
                    // while a token is returned.
                    if (englishTextGetAllQueryResult.Items != null && englishTextGetAllQueryResult.Items.Any())
                    {
                        result.AddRange(englishTextGetAllQueryResult.Items);
                    }

                    if (englishTextGetAllQueryResult.ContinuationToken == null) break;
                    continuationToken = englishTextGetAllQueryResult.ContinuationToken;
                } while (true);
            }
            return result;
        }
    }
}
