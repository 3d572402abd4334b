/*
 * Keeps the stored English texts in step with the text fields of many kinds of domain record, and
 * also starts, rewinds and terminates the orchestration runs that do this work. Creating a run
 * builds an input whose cut-off date comes from the last successful run, unless a full scan is
 * requested, and hands it to the repository. Processing a run then walks each record kind page by
 * page through its query handler. For every text field it reads the current English texts in bulk
 * by computed id, then adds, changes, skips or removes each record's text through the English text
 * command handler. There is one change model per text type. Its counters build up across pages,
 * and the model is attached to the returned progress model, which refuses a second model of the
 * same type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Models;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Queries;
using Bratalor.Insights.Cloud.Domain.EnglishText;
using Bratalor.Insights.Cloud.Domain.EnglishText.Commands;
using Bratalor.Insights.Cloud.Domain.EnglishText.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.EnglishText.Models;
using Bratalor.Insights.Cloud.Domain.EnglishText.Queries;
using Bratalor.Insights.Cloud.Domain.EnglishTextSyncOrchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.EnglishTextSyncOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.EnglishTextSyncOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.EnglishTextSyncOrchestration.Queries;
using Bratalor.Insights.Cloud.Domain.Distributor.Models;
using Bratalor.Insights.Cloud.Domain.Distributor.Queries;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Queries;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Models;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Queries;
using Bratalor.Insights.Cloud.Domain.Program.Models;
using Bratalor.Insights.Cloud.Domain.Program.Queries;
using Bratalor.Insights.Cloud.Domain.Question.Models;
using Bratalor.Insights.Cloud.Domain.Question.Queries;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Models;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Queries;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Models;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Queries;
using Bratalor.Insights.Cloud.Domain.DosageInterval.Models;
using Bratalor.Insights.Cloud.Domain.DosageInterval.Queries;
using Bratalor.Insights.Cloud.Domain.DosageType.Models;
using Bratalor.Insights.Cloud.Domain.DosageType.Queries;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Models;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Queries;
using Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Models;
using Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Queries;
using Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Queries;
using Bratalor.Insights.Cloud.Domain.TextTemplate.Models;
using Bratalor.Insights.Cloud.Domain.TextTemplate.Queries;

namespace Bratalor.Insights.Cloud.Domain.EnglishTextSyncOrchestration.Commands
{
    /// <summary>
    /// Handles the three run lifecycle commands and the processing command. Nothing is kept between
    /// calls except the injected handlers, because each processing call builds its own change
    /// models and progress model.
    /// </summary>
    public class EnglishTextSyncOrchestrationCommandHandler : IEnglishTextSyncOrchestrationCommandHandler
    {
        /// <summary>
        /// The constructor stores each dependency once, and the class only reads them afterwards.
        /// The domain query handlers supply the source records. The English text query and command
        /// handlers read and write the target texts. The repository and the orchestration query
        /// handler manage the run records themselves.
        /// </summary>
        private readonly IEnglishTextSyncOrchestrationRepository englishTextSyncOrchestrationRepository;
        private readonly IEnglishTextSyncOrchestrationQueryHandler englishTextSyncOrchestrationQueryHandler;
        private readonly IEnglishTextQueryHandler englishTextQueryHandler;
        private readonly IEnglishTextCommandHandler englishTextCommandHandler;
        private readonly IEmailTemplateQueryHandler emailTemplateQueryHandler;
        private readonly IDistributorQueryHandler distributorQueryHandler;
        private readonly IDistributorProductQueryHandler distributorProductQueryHandler;
        private readonly IVirtualItemQueryHandler virtualItemQueryHandler;
        private readonly IProgramQueryHandler programQueryHandler;
        private readonly IQuestionQueryHandler questionQueryHandler;
        private readonly IQuestionOptionQueryHandler questionOptionQueryHandler;
        private readonly IQuestionnaireQueryHandler questionnaireQueryHandler;
        private readonly ISoftwareProductQueryHandler softwareProductQueryHandler;
        private readonly IVirtualItemDescriptionSectionOptionQueryHandler virtualItemDescriptionSectionOptionQueryHandler;
        private readonly IDistributorProductDescriptionSectionOptionQueryHandler distributorProductDescriptionSectionOptionQueryHandler;
        private readonly IDosageIntervalQueryHandler dosageIntervalQueryHandler;
        private readonly IDosageTypeQueryHandler dosageTypeQueryHandler;
        private readonly ITextTemplateQueryHandler textTemplateQueryHandler;

        /// <summary>
        /// Takes every collaborator by injection and does not check any of them. A null argument
        /// therefore only fails when the step that uses it runs, for example during run creation or
        /// inside one particular sync step.
        /// </summary>
        public EnglishTextSyncOrchestrationCommandHandler(
            IEnglishTextSyncOrchestrationRepository englishTextSyncOrchestrationRepository,
            IEnglishTextSyncOrchestrationQueryHandler englishTextSyncOrchestrationQueryHandler,
            IEnglishTextQueryHandler englishTextQueryHandler,
            IEnglishTextCommandHandler englishTextCommandHandler,
            IEmailTemplateQueryHandler emailTemplateQueryHandler,
            IDistributorQueryHandler distributorQueryHandler,
            IDistributorProductQueryHandler distributorProductQueryHandler,
            IVirtualItemQueryHandler virtualItemQueryHandler,
            IProgramQueryHandler programQueryHandler,
            IQuestionQueryHandler questionQueryHandler,
            IQuestionOptionQueryHandler questionOptionQueryHandler,
            IQuestionnaireQueryHandler questionnaireQueryHandler,
            ISoftwareProductQueryHandler softwareProductQueryHandler,
            IVirtualItemDescriptionSectionOptionQueryHandler virtualItemDescriptionSectionOptionQueryHandler,
            IDistributorProductDescriptionSectionOptionQueryHandler distributorProductDescriptionSectionOptionQueryHandler,
            IDosageIntervalQueryHandler dosageIntervalQueryHandler,
            IDosageTypeQueryHandler dosageTypeQueryHandler,
            ITextTemplateQueryHandler textTemplateQueryHandler)
        {
            this.englishTextSyncOrchestrationRepository = englishTextSyncOrchestrationRepository;
            this.englishTextSyncOrchestrationQueryHandler = englishTextSyncOrchestrationQueryHandler;
            this.englishTextQueryHandler = englishTextQueryHandler;
            this.englishTextCommandHandler = englishTextCommandHandler;
            this.emailTemplateQueryHandler = emailTemplateQueryHandler;
            this.distributorQueryHandler = distributorQueryHandler;
            this.distributorProductQueryHandler = distributorProductQueryHandler;
            this.virtualItemQueryHandler = virtualItemQueryHandler;
            this.programQueryHandler = programQueryHandler;
            this.questionQueryHandler = questionQueryHandler;
            this.questionOptionQueryHandler = questionOptionQueryHandler;
            this.questionnaireQueryHandler = questionnaireQueryHandler;
            this.softwareProductQueryHandler = softwareProductQueryHandler;
            this.virtualItemDescriptionSectionOptionQueryHandler = virtualItemDescriptionSectionOptionQueryHandler;
            this.distributorProductDescriptionSectionOptionQueryHandler = distributorProductDescriptionSectionOptionQueryHandler;
            this.dosageIntervalQueryHandler = dosageIntervalQueryHandler;
            this.dosageTypeQueryHandler = dosageTypeQueryHandler;
            this.textTemplateQueryHandler = textTemplateQueryHandler;
        }

        /// <summary>
        /// Builds the input for a new run, persists it through the repository and returns the model
        /// the repository creates. The cut-off date is the only field set on the input here.
        /// </summary>
        public async Task<EnglishTextSyncOrchestrationModel> HandleAsync(EnglishTextSyncOrchestrationCommand<Orchestration.Commands.Requests.OrchestrationCreateRequest<EnglishTextSyncOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default)
        {
            // A null cut-off is exactly what a full scan sends. Only the incremental branch below
            // can replace it.
            var input = new EnglishTextSyncOrchestrationInputModel
            {
                CutOffDate = null
            };

            // A request without input gets a fresh default input model before FullScan is read, so
            // that check cannot dereference null. The default is written back into the caller's
            // request object, not into a local copy.
            if (command.Request.Input == null)
            {
                command.Request.Input = new EnglishTextSyncOrchestrationCreateInputModel();
            }

            // An incremental run takes its cut-off from the last successful run. A full scan skips
            // that lookup and keeps the null cut-off.
            if (!command.Request.Input.FullScan)
            {
                await SetIncrementalFiltersAsync(input, cancellationToken).ConfigureAwait(false);
            }

            return await englishTextSyncOrchestrationRepository.CreateAsync(input, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Rewinding is left entirely to the repository. The run identifier and the caller's reason
        /// are passed through unchanged, and the repository's model is returned.
        /// </summary>
        public async Task<EnglishTextSyncOrchestrationModel> HandleAsync(EnglishTextSyncOrchestrationCommand<Orchestration.Commands.Requests.OrchestrationRewindRequest> command, CancellationToken cancellationToken = default)
        {
            return await englishTextSyncOrchestrationRepository.RewindAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Termination works the same way as rewinding: the repository receives the identifier and
        /// reason and returns the updated run model.
        /// </summary>
        public async Task<EnglishTextSyncOrchestrationModel> HandleAsync(EnglishTextSyncOrchestrationCommand<Orchestration.Commands.Requests.OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default)
        {
            return await englishTextSyncOrchestrationRepository.TerminateAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Chooses the cut-off date from the run returned by the last-successful query. If that
        /// run's status is Completed, its progress RunDate minus thirty minutes is used. If the
        /// status is anything else, that run's own input cut-off is copied forward, so the window
        /// does not move. If no run exists, the query throws ObjectNotFoundException and the input
        /// keeps null, which gives the same input as a full scan.
        /// </summary>
        private async Task SetIncrementalFiltersAsync(EnglishTextSyncOrchestrationInputModel inputModel, CancellationToken cancellationToken = default)
        {
            try
            {
                var result = await englishTextSyncOrchestrationQueryHandler.HandleAsync(new EnglishTextSyncOrchestrationGetLastSucessfulQuery(), cancellationToken).ConfigureAwait(false);
                // Example: a Completed run with RunDate 12:00 gives a cut-off of 11:30. A run in
                // any other status whose input cut-off was 08:00 gives 08:00 again.
                if (result.Status != Orchestration.Models.OrchestrationStatusEnum.Completed)
                {
                    // If the earlier run has no Input, or its cut-off was null, the new cut-off
                    // stays null.
                    inputModel.CutOffDate = result.Input?.CutOffDate;
                }
                else
                {
                    // Stepping back thirty minutes makes this window overlap the end of the
                    // previous run, so records modified just before RunDate are read again. When
                    // their text has not changed, re-reading them only adds to the skipped counts.
                    // A null Progress or RunDate makes the cut-off null.
                    inputModel.CutOffDate = result.Progress?.RunDate?.AddMinutes(-30);
                }
            }
            catch (ObjectNotFoundException)
            {
                return;
            }
        }

        /// <summary>
        /// Runs every sync step in sequence, each awaited before the next starts, against the
        /// cut-off stored in the run's input, and returns the progress model they filled. All steps
        /// share processResult, and each appends its change models only when it finishes. An
        /// exception in any step propagates out of this method, so no progress model is returned
        /// for that run. The order of the calls below is the order in which change models appear in
        /// Changes.
        /// </summary>
        public async Task<EnglishTextSyncOrchestrationProgressModel> HandleAsync(EnglishTextSyncOrchestrationCommand<EnglishTextSyncOrchestrationProcessRequest> command, CancellationToken cancellationToken = default)
        {
            // One progress model collects one change model per text type for the whole run.
            var processResult = new EnglishTextSyncOrchestrationProgressModel();

            // The request's Input must be present. Unlike the create handler, this handler does
            // not replace a null input, so the first dereference here would throw.
            await SyncEmailTemplatesAsync(command.Identifier.Id, command.Request.Input.CutOffDate, processResult, cancellationToken).ConfigureAwait(false);
            await SyncDistributorsAsync(command.Identifier.Id, command.Request.Input.CutOffDate, processResult, cancellationToken).ConfigureAwait(false);
            await SyncDistributorProductsAsync(command.Identifier.Id, command.Request.Input.CutOffDate, processResult, cancellationToken).ConfigureAwait(false);
            // The virtual item step takes no cut-off date. Names, descriptions and section texts
            // of translation-required items are therefore re-evaluated in full on every run,
            // whether incremental or not.
            await SyncVirtualItemsAsync(command.Identifier.Id, processResult, cancellationToken).ConfigureAwait(false);
            await SyncProgramsAsync(command.Identifier.Id, command.Request.Input.CutOffDate, processResult, cancellationToken).ConfigureAwait(false);
            await SyncQuestionsAsync(command.Identifier.Id, command.Request.Input.CutOffDate, processResult, cancellationToken).ConfigureAwait(false);
            await SyncQuestionOptionsAsync(command.Identifier.Id, command.Request.Input.CutOffDate, processResult, cancellationToken).ConfigureAwait(false);
            await SyncDosageTypesAsync(command.Identifier.Id, command.Request.Input.CutOffDate, processResult, cancellationToken).ConfigureAwait(false);
            await SyncDosageIntervalsAsync(command.Identifier.Id, command.Request.Input.CutOffDate, processResult, cancellationToken).ConfigureAwait(false);
            await SyncQuestionnairesAsync(command.Identifier.Id, command.Request.Input.CutOffDate, processResult, cancellationToken).ConfigureAwait(false);
            await SyncDistributorProductDescriptionSectionOptionsAsync(command.Identifier.Id, command.Request.Input.CutOffDate, processResult, cancellationToken).ConfigureAwait(false);
            await SyncVirtualItemDescriptionSectionOptionsAsync(command.Identifier.Id, command.Request.Input.CutOffDate, processResult, cancellationToken).ConfigureAwait(false);
            await SyncSoftwareProductsAsync(command.Identifier.Id, command.Request.Input.CutOffDate, processResult, cancellationToken).ConfigureAwait(false);
            await SyncTextTemplatesAsync(command.Identifier.Id, command.Request.Input.CutOffDate, processResult, cancellationToken).ConfigureAwait(false);

            return processResult;
        }

        /// <summary>
        /// Appends one finished change model to processResult.Changes and allows at most one model
        /// per text type within a run. The current list is copied, the model is added to the copy,
        /// and the copy is assigned back, so Changes is replaced rather than changed in place; a
        /// null Changes starts as empty. Example: if Changes holds EmailTemplateSubject and
        /// EmailTemplateBody, adding another EmailTemplateBody throws ObjectAlreadyExistsException
        /// naming the run id. The existing steps all use distinct types, so any new step must use a
        /// type not already used.
        /// </summary>
        private void EnglishTextSyncOrchestrationAddChangeAsync(string englishTextSyncOrchestrationId, EnglishTextSyncOrchestrationChangeModel change, EnglishTextSyncOrchestrationProgressModel processResult)
        {
            // Copying into a new list means a Changes list held elsewhere never changes underneath
            // its holder.
            var changes = processResult.Changes == null ? new List<EnglishTextSyncOrchestrationChangeModel>() : new List<EnglishTextSyncOrchestrationChangeModel>(processResult.Changes);

            if (changes.Any(c => c.Type == change.Type))
            {
                throw new ObjectAlreadyExistsException($"Type {change.Type} already exist in English Text Sync Run {englishTextSyncOrchestrationId}");
            }

            changes.Add(change);

            processResult.Changes = changes;
        }

        /// <summary>
        /// Pages through email templates whose blob was modified on or after the cut-off, 100 at a
        /// time, and syncs both the subject text and the body text for each page. The two change
        /// models persist across all pages so their counters add up. They are appended to the
        /// progress model only after the last page, so a failure part-way through records neither
        /// of them.
        /// </summary>
        private async Task SyncEmailTemplatesAsync(string englishTextSyncOrchestrationId, DateTime? cutOffDate, EnglishTextSyncOrchestrationProgressModel processResult, CancellationToken cancellationToken = default)
        {
            string continuationToken = null;
            var subjectChange = new EnglishTextSyncOrchestrationChangeModel
            {
                Type = EnglishTextTypeEnum.EmailTemplateSubject
            };
            var bodyChange = new EnglishTextSyncOrchestrationChangeModel
            {
                Type = EnglishTextTypeEnum.EmailTemplateBody
            };

            // The loop stops only when the query returns a null continuation token. An empty page
            // that still carries a token leads to another request.
            do
            {
                var result = await emailTemplateQueryHandler.HandleAsync(new EmailTemplateGetAllQuery
                {
                    BlobModifiedOnOrAfter = cutOffDate,
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 100
                    }
                }, cancellationToken).ConfigureAwait(false);

                // A null or empty page skips the updaters but still moves the token forward.
                if (result.Items != null && result.Items.Any())
                {
                    // Subject and body are separate English texts with their own ids and types.
                    // Each is looked up and written on its own for the same page of templates.
                    await UpdateEmailTemplateSubjectsAsync(subjectChange, result.Items, cancellationToken).ConfigureAwait(false);
                    await UpdateEmailTemplateBodiesAsync(bodyChange, result.Items, cancellationToken).ConfigureAwait(false);
                }

                if (result.ContinuationToken == null)
                {
                    break;
                }
                continuationToken = result.ContinuationToken;
            } while (true);

            // The subject change is appended before the body change, which fixes their order in
            // Changes.
            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, subjectChange, processResult);
            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, bodyChange, processResult);
        }

        /// <summary>
        /// Reconciles the subject text of one page of templates with the stored English texts. All
        /// ids for the page are computed first, so the current texts arrive in one batched lookup
        /// instead of one query per template. Each template is then matched to its text by id. An
        /// archived template, or one with a null or empty subject, has its text removed if a text
        /// exists; every other template has its text added or changed.
        /// </summary>
        private async Task UpdateEmailTemplateSubjectsAsync(EnglishTextSyncOrchestrationChangeModel change, IEnumerable<EmailTemplateModel> items, CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            // The same calculator is called again for each item below. Both calls must give the
            // same id for a template, or the dictionary lookup will miss and the text will be
            // treated as new.
            var ids = new List<string>(items.Select(EnglishTextIdCalculator.GetEmailTemplateSubjectId));

            var currentTexts = await GetAllEnglishTextAsync(ids, cancellationToken).ConfigureAwait(false);

            // ToDictionary throws ArgumentException if the lookup returns two texts with the same
            // id. A null result falls back to an empty dictionary, which makes every template look
            // new.
            var englishTextDictionary = currentTexts?.ToDictionary(e => e.Id) ?? new Dictionary<string, EnglishTextModel>();

            foreach (var item in items)
            {
                var id = EnglishTextIdCalculator.GetEmailTemplateSubjectId(item);
                var text = item.Subject;
                // A missing key gives null. AddOrChangeEnglishTextAsync treats null as an add, and
                // RemoveEnglishTextAsync treats it as a skip.
                var currentText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];

                // The archived flag takes priority over the text. An archived template that still
                // has a subject loses its English text.
                if (item.Archived || string.IsNullOrEmpty(text))
                {
                    await RemoveEnglishTextAsync(id, currentText, change, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await AddOrChangeEnglishTextAsync(id, text, currentText, change, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Does the same reconciliation as the subject updater, but uses the body id calculator and
        /// reads Body. A template's subject and body texts therefore change independently: a
        /// template with a subject and an empty body keeps its subject text and has any body text
        /// removed.
        /// </summary>
        private async Task UpdateEmailTemplateBodiesAsync(EnglishTextSyncOrchestrationChangeModel change, IEnumerable<EmailTemplateModel> items, CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            var ids = new List<string>(items.Select(EnglishTextIdCalculator.GetEmailTemplateBodyId));

            var currentTexts = await GetAllEnglishTextAsync(ids, cancellationToken).ConfigureAwait(false);

            var englishTextDictionary = currentTexts?.ToDictionary(e => e.Id) ?? new Dictionary<string, EnglishTextModel>();

            foreach (var item in items)
            {
                var id = EnglishTextIdCalculator.GetEmailTemplateBodyId(item);
                var text = item.Body;
                var currentText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];

                if (item.Archived || string.IsNullOrEmpty(text))
                {
                    await RemoveEnglishTextAsync(id, currentText, change, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await AddOrChangeEnglishTextAsync(id, text, currentText, change, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Syncs distributor product names, descriptions and description section texts. It walks
        /// every distributor and, for each one, pages through that distributor's products modified
        /// on or after the cut-off. The cut-off applies only at product level, so a distributor
        /// that has not changed still has its recently modified products processed. The three
        /// change models are shared across all distributors and pages, and each is appended once at
        /// the end.
        /// </summary>
        private async Task SyncDistributorProductsAsync(string englishTextSyncOrchestrationId, DateTime? cutOffDate, EnglishTextSyncOrchestrationProgressModel processResult, CancellationToken cancellationToken = default)
        {
            string continuationToken = null;
            var productName = new EnglishTextSyncOrchestrationChangeModel
            {
                Type = EnglishTextTypeEnum.DistributorProductName
            };
            var description = new EnglishTextSyncOrchestrationChangeModel
            {
                Type = EnglishTextTypeEnum.DistributorProductDescription
            };
            var descriptionSectionText = new EnglishTextSyncOrchestrationChangeModel
            {
                Type = EnglishTextTypeEnum.DistributorProductDescriptionSectionText
            };

            do
            {
                // This query has no ModifiedOnOrAfter filter, so every distributor is listed, 100
                // per page.
                var result = await distributorQueryHandler.HandleAsync(new DistributorGetAllQuery
                {
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 100
                    }
                }, cancellationToken).ConfigureAwait(false);

                if (result.Items != null && result.Items.Any())
                {
                    foreach (var item in result.Items)
                    {
                        // Distributors are handled one at a time. Each call pages through that
                        // distributor's products completely before the next distributor starts.
                        await SyncDistributorProductsForDistributorsAsync(item.Id, cutOffDate, productName, description, descriptionSectionText, cancellationToken).ConfigureAwait(false);
                    }
                }

                if (result.ContinuationToken == null)
                {
                    break;
                }
                continuationToken = result.ContinuationToken;
            } while (true);

            // Name, description and section text changes are appended in that order, after every
            // distributor has been walked.
            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, productName, processResult);
            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, description, processResult);
            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, descriptionSectionText, processResult);
        }

        /// <summary>
        /// Reconciles product names for one page of a single distributor's products, using one
        /// batched lookup by name id. An archived product or one with an empty name has its name
        /// text removed; any other product gets its name added or changed.
        /// </summary>
        private async Task UpdateDistributorProductNameAsync(EnglishTextSyncOrchestrationChangeModel change, IEnumerable<DistributorProductModel> items, CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            var ids = new List<string>(items.Select(EnglishTextIdCalculator.GetDistributorProductNameId));

            var currentTexts = await GetAllEnglishTextAsync(ids, cancellationToken).ConfigureAwait(false);

            var englishTextDictionary = currentTexts?.ToDictionary(e => e.Id) ?? new Dictionary<string, EnglishTextModel>();

            foreach (var item in items)
            {
                var id = EnglishTextIdCalculator.GetDistributorProductNameId(item);
                var text = item.Name;
                var currentText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];

                if (item.Archived || string.IsNullOrEmpty(text))
                {
                    await RemoveEnglishTextAsync(id, currentText, change, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await AddOrChangeEnglishTextAsync(id, text, currentText, change, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Applies the same pattern to the product Description field under the description id,
        /// independently of the name. A product with a name but no description keeps its name text
        /// while any description text is removed.
        /// </summary>
        private async Task UpdateDistributorProductDescriptionAsync(EnglishTextSyncOrchestrationChangeModel change, IEnumerable<DistributorProductModel> items, CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            var ids = new List<string>(items.Select(EnglishTextIdCalculator.GetDistributorProductDescriptionId));

            var currentTexts = await GetAllEnglishTextAsync(ids, cancellationToken).ConfigureAwait(false);

            var englishTextDictionary = currentTexts?.ToDictionary(e => e.Id) ?? new Dictionary<string, EnglishTextModel>();

            foreach (var item in items)
            {
                var id = EnglishTextIdCalculator.GetDistributorProductDescriptionId(item);
                var text = item.Description;
                var currentText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];

                if (item.Archived || string.IsNullOrEmpty(text))
                {
                    await RemoveEnglishTextAsync(id, currentText, change, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await AddOrChangeEnglishTextAsync(id, text, currentText, change, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Processes items one at a time, because each item's section texts are fetched by that
        /// item's own id rather than through a precomputed id list.
        /// </summary>
        private async Task UpdateVirtualItemDescriptionSectionTextAsync(EnglishTextSyncOrchestrationChangeModel change, IEnumerable<VirtualItemModel> items, CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            foreach (var item in items)
            {
                await UpdateVirtualItemDescriptionSectionTextAsync(change, item, cancellationToken).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Makes one virtual item's stored section texts match its current sections exactly. All
        /// stored section texts for the item are loaded unpaged, filtered by type and
        /// VirtualItemId. Any text whose id is not produced by a section with non-empty text is
        /// removed, and then every section with text is added or changed. Example: with section A
        /// (has text), section B (empty) and stored texts for A, B and an old C, the texts for B
        /// and C are removed, and A is changed or skipped depending on whether its text differs.
        /// </summary>
        private async Task UpdateVirtualItemDescriptionSectionTextAsync(EnglishTextSyncOrchestrationChangeModel change, VirtualItemModel item, CancellationToken cancellationToken = default)
        {
            var englishTextItr = await englishTextQueryHandler.HandleAsync(new EnglishTextGetAllQuery
            {
                Types = new List<EnglishTextTypeEnum> { EnglishTextTypeEnum.VirtualItemDescriptionSectionText },
                Paged = false,
                VirtualItemId = item.Id
            }, cancellationToken).ConfigureAwait(false);

            // A null result or null Items gives an empty dictionary. In that case nothing is
            // removed and every section with text is added.
            var englishTextDictionary = englishTextItr?.Items?.ToDictionary(t => t.Id) ??
                        new Dictionary<string, EnglishTextModel>();

            // Sections with empty text are left out of the kept ids. A section whose text has
            // become empty therefore has its stored text deleted in the removal pass below.
            var sectionIds = item.DescriptionSections != null && item.DescriptionSections.Any() ? item.DescriptionSections.Where(s => !string.IsNullOrEmpty(s.Text)).Select(s => s.Id).Select(id => EnglishTextIdCalculator.GetVirtualItemDescriptionSectionTextId(item, id)).ToList() : new List<string>();
            var sectionIdsHashSet = new HashSet<string>(sectionIds);
            if (englishTextDictionary.Any())
            {

                // Removal runs before any add. It only touches texts outside sectionIdsHashSet, so
                // it never deletes a text that the second pass is about to add or change.
                foreach (var englishText in englishTextDictionary.Values)
                {
                    if (sectionIdsHashSet.Contains(englishText.Id))
                    {
                        continue;
                    }
                    await RemoveEnglishTextAsync(englishText.Id, englishText, change, cancellationToken).ConfigureAwait(false);
                }
            }

            if (item.DescriptionSections != null && item.DescriptionSections.Any())
            {
                foreach (var itemDescriptionSection in item.DescriptionSections)
                {
                    // An empty section is skipped here because any stored text it had was already
                    // removed above.
                    if (string.IsNullOrEmpty(itemDescriptionSection.Text))
                    {
                        continue;
                    }
                    var id = EnglishTextIdCalculator.GetVirtualItemDescriptionSectionTextId(item, itemDescriptionSection.Id);
                    var currentEnglishText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];
                    // Every section reaching this line has non-empty text, which satisfies the
                    // text validation inside AddOrChangeEnglishTextAsync.
                    await AddOrChangeEnglishTextAsync(id, itemDescriptionSection.Text, currentEnglishText, change, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Processes distributor products one at a time, because each product's section texts are
        /// queried by its own distributor and product ids.
        /// </summary>
        private async Task UpdateDistributorProductDescriptionSectionTextAsync(EnglishTextSyncOrchestrationChangeModel change, IEnumerable<DistributorProductModel> items, CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            foreach (var item in items)
            {
                await UpdateDistributorProductDescriptionSectionTextAsync(change, item, cancellationToken).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Performs the same two-pass reconciliation as for virtual item sections, but the stored
        /// section texts are filtered by both DistributorId and DistributorProductId. Example: a
        /// product whose DescriptionSections is null or empty has every stored section text removed
        /// and nothing added.
        /// </summary>
        private async Task UpdateDistributorProductDescriptionSectionTextAsync(EnglishTextSyncOrchestrationChangeModel change, DistributorProductModel item, CancellationToken cancellationToken = default)
        {
            var englishTextItr = await englishTextQueryHandler.HandleAsync(new EnglishTextGetAllQuery
            {
                Types = new List<EnglishTextTypeEnum> { EnglishTextTypeEnum.DistributorProductDescriptionSectionText },
                Paged = false,
                DistributorId = item.DistributorId,
                DistributorProductId = item.Id
            }, cancellationToken).ConfigureAwait(false);

            var englishTextDictionary = englishTextItr?.Items?.ToDictionary(t => t.Id) ??
                new Dictionary<string, EnglishTextModel>();

            // Only sections with text contribute ids, so an emptied section's stored text falls
            // outside the kept set and is removed first.
            var sectionIds = item.DescriptionSections != null && item.DescriptionSections.Any() ? item.DescriptionSections.Where(s => !string.IsNullOrEmpty(s.Text)).Select(s => s.Id).Select(id => EnglishTextIdCalculator.GetDistributorProductDescriptionSectionTextId(item, id)).ToList() : new List<string>();
            var sectionIdsHashSet = new HashSet<string>(sectionIds);
            if (englishTextDictionary.Any())
            {

                foreach (var englishText in englishTextDictionary.Values)
                {
                    if (sectionIdsHashSet.Contains(englishText.Id))
                    {
                        continue;
                    }
                    await RemoveEnglishTextAsync(englishText.Id, englishText, change, cancellationToken).ConfigureAwait(false);
                }
            }

            // The add-or-change pass covers only sections that still have text. Their current
            // texts come from the same unpaged lookup used for removal.
            if (item.DescriptionSections != null && item.DescriptionSections.Any())
            {
                foreach (var itemDescriptionSection in item.DescriptionSections)
                {
                    if (string.IsNullOrEmpty(itemDescriptionSection.Text))
                    {
                        continue;
                    }
                    var id = EnglishTextIdCalculator.GetDistributorProductDescriptionSectionTextId(item, itemDescriptionSection.Id);
                    var currentEnglishText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];
                    await AddOrChangeEnglishTextAsync(id, itemDescriptionSection.Text, currentEnglishText, change, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Syncs each distributor's category names and region names, paging through distributors
        /// modified on or after the cut-off. Unlike the product step, a distributor must itself
        /// have changed for its categories and regions to be revisited.
        /// </summary>
        private async Task SyncDistributorsAsync(string englishTextSyncOrchestrationId, DateTime? cutOffDate, EnglishTextSyncOrchestrationProgressModel processResult, CancellationToken cancellationToken = default)
        {
            string continuationToken = null;
            var categoryName = new EnglishTextSyncOrchestrationChangeModel
            {
                Type = EnglishTextTypeEnum.DistributorCategoryName
            };
            var regionName = new EnglishTextSyncOrchestrationChangeModel
            {
                Type = EnglishTextTypeEnum.DistributorRegionName
            };

            do
            {
                var result = await distributorQueryHandler.HandleAsync(new DistributorGetAllQuery
                {
                    ModifiedOnOrAfter = cutOffDate,
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 100
                    }
                }, cancellationToken).ConfigureAwait(false);

                if (result.Items != null && result.Items.Any())
                {
                    // Category and region texts are nested under each distributor, so both
                    // updaters iterate over the distributors and make their own lookups.
                    await UpdateDistributorCategoryNameAsync(categoryName, result.Items, cancellationToken).ConfigureAwait(false);
                    await UpdateDistributorRegionNameAsync(regionName, result.Items, cancellationToken).ConfigureAwait(false);
                }

                if (result.ContinuationToken == null)
                {
                    break;
                }
                continuationToken = result.ContinuationToken;
            } while (true);

            // Category changes are appended before region changes, once every page has been
            // handled.
            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, categoryName, processResult);
            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, regionName, processResult);
        }

        /// <summary>
        /// For each distributor that has categories, computes one id per category from the category
        /// and the distributor id. It looks up the current texts for just those ids, then adds,
        /// changes or removes each category's name. Lookups happen per distributor, so a page of
        /// 100 distributors can mean up to 100 lookups. Only categories still in the list are
        /// considered: an archived category or one with an empty name loses its text, while a
        /// category no longer listed is not looked up at all.
        /// </summary>
        private async Task UpdateDistributorCategoryNameAsync(EnglishTextSyncOrchestrationChangeModel change, IEnumerable<DistributorModel> items, CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            foreach (var item in items)
            {
                // A distributor with a null or empty category list is skipped without any query.
                if (item.Categories == null || !item.Categories.Any())
                {
                    continue;
                }

                // The distributor id is passed to the calculator together with each category, both
                // here and in the loop below, so both places produce identical ids.
                var ids = new List<string>(item.Categories.Select(x => EnglishTextIdCalculator.GetDistributorCategoryNameId(x, item.Id)));

                var currentTexts = await GetAllEnglishTextAsync(ids, cancellationToken).ConfigureAwait(false);

                var englishTextDictionary = currentTexts?.ToDictionary(e => e.Id) ?? new Dictionary<string, EnglishTextModel>();

                foreach (var category in item.Categories)
                {
                    var id = EnglishTextIdCalculator.GetDistributorCategoryNameId(category, item.Id);
                    var text = category.Name;
                    var currentText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];

                    // Archived categories are removed even if they still have a name. A removal
                    // with no stored text only counts as a skip.
                    if (category.Archived || string.IsNullOrEmpty(text))
                    {
                        await RemoveEnglishTextAsync(id, currentText, change, cancellationToken).ConfigureAwait(false);
                    }
                    else
                    {
                        await AddOrChangeEnglishTextAsync(id, text, currentText, change, cancellationToken).ConfigureAwait(false);
                    }
                }
            }
        }

        /// <summary>
        /// Performs the same per-distributor reconciliation as for categories, applied to Regions
        /// with the region name id. An archived region or one with an empty name has its text
        /// removed; a distributor without regions is skipped without querying.
        /// </summary>
        private async Task UpdateDistributorRegionNameAsync(EnglishTextSyncOrchestrationChangeModel change, IEnumerable<DistributorModel> items, CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            foreach (var item in items)
            {
                if (item.Regions == null || !item.Regions.Any())
                {
                    continue;
                }

                var ids = new List<string>(item.Regions.Select(x => EnglishTextIdCalculator.GetDistributorRegionNameId(x, item.Id)));

                var currentTexts = await GetAllEnglishTextAsync(ids, cancellationToken).ConfigureAwait(false);

                var englishTextDictionary = currentTexts?.ToDictionary(e => e.Id) ?? new Dictionary<string, EnglishTextModel>();

                foreach (var region in item.Regions)
                {
                    var id = EnglishTextIdCalculator.GetDistributorRegionNameId(region, item.Id);
                    var text = region.Name;
                    var currentText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];

                    if (region.Archived || string.IsNullOrEmpty(text))
                    {
                        await RemoveEnglishTextAsync(id, currentText, change, cancellationToken).ConfigureAwait(false);
                    }
                    else
                    {
                        await AddOrChangeEnglishTextAsync(id, text, currentText, change, cancellationToken).ConfigureAwait(false);
                    }
                }
            }
        }

        /// <summary>
        /// Syncs virtual item names, descriptions and description section texts across the whole
        /// catalogue, with no cut-off. The first pass gives a name to every non-archived item
        /// flagged TranslationRequired, and gives description and section texts to those also
        /// flagged TranslationDescriptionRequired. The second and third passes fetch non-archived
        /// items whose collection id is among the ids gathered in the first pass, and give any item
        /// not yet handled the same name or description treatment. Finally, texts for items outside
        /// the gathered sets are removed, and the three change models are appended.
        /// </summary>
        private async Task SyncVirtualItemsAsync(string englishTextSyncOrchestrationId, EnglishTextSyncOrchestrationProgressModel processResult, CancellationToken cancellationToken = default)
        {
            var name = new EnglishTextSyncOrchestrationChangeModel
            {
                Type = EnglishTextTypeEnum.VirtualItemName
            };
            var description = new EnglishTextSyncOrchestrationChangeModel
            {
                Type = EnglishTextTypeEnum.VirtualItemDescription
            };
            var descriptionSectionText = new EnglishTextSyncOrchestrationChangeModel
            {
                Type = EnglishTextTypeEnum.VirtualItemDescriptionSectionText
            };

            // translationRequiredVirtualItemIds grows through the passes and is the set whose name
            // texts survive the final removal. The collection-id sets are fixed once the first
            // pass ends and drive the collection queries.
            var translationRequiredVirtualItemIds = new HashSet<string>();
            var translationRequiredVirtualItemCollectionIds = new HashSet<string>();
            // translationDescriptionRequiredVirtualItemIds grows in the first and third passes and
            // decides which description and section texts survive the final removal.
            var translationDescriptionRequiredVirtualItemIds = new HashSet<string>();
            var translationDescriptionRequiredVirtualItemCollectionIds = new HashSet<string>();

            string continuationToken = null;
            do
            {
                // Only items with TranslationRequired set and not archived come back here, 100 per
                // page.
                var result = await virtualItemQueryHandler.HandleAsync(new VirtualItemGetAllQuery
                {
                    TranslationRequired = true,
                    Archived = false,
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 100
                    }
                }, cancellationToken).ConfigureAwait(false);

                if (result.Items != null && result.Items.Any())
                {
                    // Every item on the page gets its name reconciled. The description flag only
                    // affects the two calls below.
                    await UpdateVirtualItemNameAsync(name, result.Items, cancellationToken).ConfigureAwait(false);

                    // Only items with TranslationDescriptionRequired get description and section
                    // texts here. The rest get only a name in this pass.
                    var itemsWithDescriptionRequired = result.Items.Where(i => i.TranslationDescriptionRequired).ToList();

                    if (itemsWithDescriptionRequired.Any())
                    {
                        await UpdateVirtualItemDescriptionAsync(description, itemsWithDescriptionRequired, cancellationToken).ConfigureAwait(false);
                        await UpdateVirtualItemDescriptionSectionTextAsync(descriptionSectionText, itemsWithDescriptionRequired, cancellationToken).ConfigureAwait(false);

                        // The item set and the collection-id set for descriptions receive the same
                        // item ids.
                        translationDescriptionRequiredVirtualItemIds.UnionWith(itemsWithDescriptionRequired.Select(i => i.Id));
                        translationDescriptionRequiredVirtualItemCollectionIds.UnionWith(itemsWithDescriptionRequired.Select(i => i.Id));
                    }

                    // Every item from this page is recorded in both name sets, whether or not it
                    // needed a description.
                    translationRequiredVirtualItemIds.UnionWith(result.Items.Select(i => i.Id));
                    translationRequiredVirtualItemCollectionIds.UnionWith(result.Items.Select(i => i.Id));
                }

                if (result.ContinuationToken == null)
                {
                    break;
                }
                continuationToken = result.ContinuationToken;
            } while (true);

            if (translationRequiredVirtualItemCollectionIds.Any())
            {
                // The gathered ids are sent in groups of 100 as CollectionIds. Each group is paged
                // to the end before the next group starts, and the continuation token is reset for
                // every group.
                var idChunks = translationRequiredVirtualItemCollectionIds.ChunkBy(100);
                foreach (var chunk in idChunks)
                {
                    continuationToken = null;
                    do
                    {
                        var result = await virtualItemQueryHandler.HandleAsync(new VirtualItemGetAllQuery
                        {
                            CollectionIds = chunk,
                            Archived = false,
                            PageParameters = new PageParametersModel
                            {
                                ContinuationToken = continuationToken,
                                MaxItemCount = 100
                            }
                        }, cancellationToken).ConfigureAwait(false);

                        if (result.Items != null && result.Items.Any())
                        {
                            // Items already handled are filtered out, so each name is reconciled
                            // once per run and the counters are not inflated. Each newly handled
                            // item is added to the set at once, so an item reached through two
                            // groups is processed only once.
                            result.Items = result.Items.Where(i => !translationRequiredVirtualItemIds.Contains(i.Id)).ToList();
                            if (result.Items != null && result.Items.Any())
                            {
                                await UpdateVirtualItemNameAsync(name, result.Items, cancellationToken).ConfigureAwait(false);
                                translationRequiredVirtualItemIds.UnionWith(result.Items.Select(i => i.Id));
                            }
                        }

                        if (result.ContinuationToken == null)
                        {
                            break;
                        }
                        continuationToken = result.ContinuationToken;
                    } while (true);
                }
            }

            // The third pass mirrors the second for descriptions, checked against the description
            // set. An item reached here gets description and section texts even if its own
            // TranslationDescriptionRequired flag is false.
            if (translationDescriptionRequiredVirtualItemCollectionIds.Any())
            {
                var idChunks = translationDescriptionRequiredVirtualItemCollectionIds.ChunkBy(100);
                foreach (var chunk in idChunks)
                {
                    continuationToken = null;
                    do
                    {
                        var result = await virtualItemQueryHandler.HandleAsync(new VirtualItemGetAllQuery
                        {
                            CollectionIds = chunk,
                            Archived = false,
                            PageParameters = new PageParametersModel
                            {
                                ContinuationToken = continuationToken,
                                MaxItemCount = 100
                            }
                        }, cancellationToken).ConfigureAwait(false);

                        if (result.Items != null && result.Items.Any())
                        {
                            // Items whose description was already handled, in the first pass or in
                            // an earlier group, are dropped before the updaters run.
                            result.Items = result.Items.Where(i => !translationDescriptionRequiredVirtualItemIds.Contains(i.Id)).ToList();
                            if (result.Items != null && result.Items.Any())
                            {
                                await UpdateVirtualItemDescriptionAsync(description, result.Items, cancellationToken).ConfigureAwait(false);
                                await UpdateVirtualItemDescriptionSectionTextAsync(descriptionSectionText, result.Items, cancellationToken).ConfigureAwait(false);

                                translationDescriptionRequiredVirtualItemIds.UnionWith(result.Items.Select(i => i.Id));
                            }
                        }

                        if (result.ContinuationToken == null)
                        {
                            break;
                        }
                        continuationToken = result.ContinuationToken;
                    } while (true);
                }
            }

            // Removal must run after all three passes, because it deletes every text whose item id
            // was not collected. Running it earlier would delete texts that the collection passes
            // would still keep.
            await RemoveNonRequiredVirtualItemsFromEnglishTextAsync(name, description, descriptionSectionText, translationRequiredVirtualItemIds, translationDescriptionRequiredVirtualItemIds, cancellationToken).ConfigureAwait(false);

            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, name, processResult);
            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, description, processResult);
            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, descriptionSectionText, processResult);
        }

        /// <summary>
        /// Scans every stored virtual item name text, and then every description and section text,
        /// page by page. It removes each text whose item id, parsed back from the text id, is not
        /// in the matching kept set. Name texts are checked against the name set, and description
        /// or section texts against the description set, so an item that keeps its name can still
        /// lose its description. Removals are counted on the same change models the passes used.
        /// </summary>
        private async Task RemoveNonRequiredVirtualItemsFromEnglishTextAsync(
            EnglishTextSyncOrchestrationChangeModel name,
            EnglishTextSyncOrchestrationChangeModel description,
            EnglishTextSyncOrchestrationChangeModel descriptionSectionText,
            HashSet<string> translationRequiredVirtualItemIds,
            HashSet<string> translationDescriptionRequiredVirtualItemIds, CancellationToken cancellationToken = default)
        {
            string continuationToken = null;
            do
            {
                var result = await englishTextQueryHandler.HandleAsync(new EnglishTextGetAllQuery
                {
                    Types = new[]
                    {
                        EnglishTextTypeEnum.VirtualItemName
                    },
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 100
                    }
                }, cancellationToken).ConfigureAwait(false);

                if (result.Items != null && result.Items.Any())
                {
                    foreach (var item in result.Items)
                    {
                        // A null returned for an unparseable id matches only if a null item id was
                        // collected. Otherwise that text is removed.
                        var itemId = GetVirtualItemId(item.Id, item.Type);
                        EnglishTextSyncOrchestrationChangeModel change;
                        // The query asked only for VirtualItemName, so any other type arriving
                        // here throws InvalidOperationException and stops the run.
                        if (item.Type == EnglishTextTypeEnum.VirtualItemName)
                        {
                            change = name;
                        }
                        else
                        {
                            throw new InvalidOperationException($"Unknown Virtual Item Type {item.Type}");
                        }

                        if (!translationRequiredVirtualItemIds.Contains(itemId))
                        {
                            await RemoveEnglishTextAsync(item.Id, item, change, cancellationToken).ConfigureAwait(false);
                        }
                    }
                }

                if (result.ContinuationToken == null)
                {
                    break;
                }
                continuationToken = result.ContinuationToken;
            } while (true);

            continuationToken = null;
            do
            {
                // Description and section texts are fetched together and routed to their own
                // change model according to their type.
                var result = await englishTextQueryHandler.HandleAsync(new EnglishTextGetAllQuery
                {
                    Types = new[]
                    {
                        EnglishTextTypeEnum.VirtualItemDescription,
                        EnglishTextTypeEnum.VirtualItemDescriptionSectionText
                    },
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 100
                    }
                }, cancellationToken).ConfigureAwait(false);

                if (result.Items != null && result.Items.Any())
                {
                    foreach (var item in result.Items)
                    {
                        var itemId = GetVirtualItemId(item.Id, item.Type);
                        EnglishTextSyncOrchestrationChangeModel change;
                        if (item.Type == EnglishTextTypeEnum.VirtualItemDescription)
                        {
                            change = description;
                        }
                        else if (item.Type == EnglishTextTypeEnum.VirtualItemDescriptionSectionText)
                        {
                            change = descriptionSectionText;
                        }
                        else
                        {
                            throw new InvalidOperationException($"Unknown Virtual Item Type {item.Type}");
                        }

                        // Both description and section texts are kept or removed by the single
                        // description set, regardless of which of the two types they are.
                        if (!translationDescriptionRequiredVirtualItemIds.Contains(itemId))
                        {
                            await RemoveEnglishTextAsync(item.Id, item, change, cancellationToken).ConfigureAwait(false);
                        }
                    }
                }

                if (result.ContinuationToken == null)
                {
                    break;
                }
                continuationToken = result.ContinuationToken;
            } while (true);
        }

        /// <summary>
        /// Parses the virtual item id back out of an English text id, and only for the five virtual
        /// item text types. Any other type, an empty id, fewer than two dot-separated parts, or a
        /// first part not exactly equal to virtualitems all give null. Example:
        /// virtualitems.abc.name splits into virtualitems, abc and name and returns abc;
        /// VirtualItems.abc returns null because the comparison is case-sensitive.
        /// </summary>
        private static string GetVirtualItemId(string englishTextId, EnglishTextTypeEnum type)
        {
            // The set is rebuilt on every call. It accepts more types than the removal scans ask
            // for, so long and short description ids would also parse.
            var validTypes = new HashSet<EnglishTextTypeEnum>
            {
                EnglishTextTypeEnum.VirtualItemName,
                EnglishTextTypeEnum.VirtualItemDescription,
                EnglishTextTypeEnum.VirtualItemDescriptionSectionText,
                EnglishTextTypeEnum.VirtualItemLongDescription,
                EnglishTextTypeEnum.VirtualItemShortDescription
            };

            if (!validTypes.Contains(type))
            {
                return null;
            }

            if (string.IsNullOrEmpty(englishTextId))
            {
                return null;
            }

            // RemoveEmptyEntries makes virtualitems..abc parse the same way as virtualitems.abc,
            // returning abc.
            var split = englishTextId.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            if (split.Length < 2)
            {
                return null;
            }

            if (split[0] != "virtualitems")
            {
                return null;
            }

            return split[1];
        }

        /// <summary>
        /// Reconciles names for one batch of virtual items with a single lookup by name id. An
        /// archived item or one without a name loses its name text. It is called from the first
        /// pass with flagged items, and from the collection pass with the extra items found there.
        /// </summary>
        private async Task UpdateVirtualItemNameAsync(EnglishTextSyncOrchestrationChangeModel change, IEnumerable<VirtualItemModel> items, CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            var ids = new List<string>(items.Select(EnglishTextIdCalculator.GetVirtualItemNameId));

            var currentTexts = await GetAllEnglishTextAsync(ids, cancellationToken).ConfigureAwait(false);

            var englishTextDictionary = currentTexts?.ToDictionary(e => e.Id) ?? new Dictionary<string, EnglishTextModel>();

            foreach (var item in items)
            {
                var id = EnglishTextIdCalculator.GetVirtualItemNameId(item);
                var text = item.Name;
                var currentText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];

                if (item.Archived || string.IsNullOrEmpty(text))
                {
                    await RemoveEnglishTextAsync(id, currentText, change, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await AddOrChangeEnglishTextAsync(id, text, currentText, change, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Reconciles the Description field for a batch of virtual items. It is only called with
        /// items chosen for description translation; an item outside those batches is handled by
        /// the final removal scan.
        /// </summary>
        private async Task UpdateVirtualItemDescriptionAsync(EnglishTextSyncOrchestrationChangeModel change, IEnumerable<VirtualItemModel> items, CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            var ids = new List<string>(items.Select(EnglishTextIdCalculator.GetVirtualItemDescriptionId));

            var currentTexts = await GetAllEnglishTextAsync(ids, cancellationToken).ConfigureAwait(false);

            var englishTextDictionary = currentTexts?.ToDictionary(e => e.Id) ?? new Dictionary<string, EnglishTextModel>();

            foreach (var item in items)
            {
                var id = EnglishTextIdCalculator.GetVirtualItemDescriptionId(item);
                var text = item.Description;
                var currentText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];

                if (item.Archived || string.IsNullOrEmpty(text))
                {
                    await RemoveEnglishTextAsync(id, currentText, change, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await AddOrChangeEnglishTextAsync(id, text, currentText, change, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Pages through programs modified on or after the cut-off and syncs their names and
        /// descriptions. Both change models are appended after the last page.
        /// </summary>
        private async Task SyncProgramsAsync(string englishTextSyncOrchestrationId, DateTime? cutOffDate, EnglishTextSyncOrchestrationProgressModel processResult, CancellationToken cancellationToken = default)
        {
            string continuationToken = null;
            var name = new EnglishTextSyncOrchestrationChangeModel
            {
                Type = EnglishTextTypeEnum.ProgramName
            };
            var description = new EnglishTextSyncOrchestrationChangeModel
            {
                Type = EnglishTextTypeEnum.ProgramDescription
            };

            do
            {
                var result = await programQueryHandler.HandleAsync(new ProgramGetAllQuery
                {
                    ModifiedOnOrAfter = cutOffDate,
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 100
                    }
                }, cancellationToken).ConfigureAwait(false);

                if (result.Items != null && result.Items.Any())
                {
                    await UpdateProgramNameAsync(name, result.Items, cancellationToken).ConfigureAwait(false);
                    await UpdateProgramDescriptionAsync(description, result.Items, cancellationToken).ConfigureAwait(false);
                }

                if (result.ContinuationToken == null)
                {
                    break;
                }
                continuationToken = result.ContinuationToken;
            } while (true);

            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, name, processResult);
            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, description, processResult);
        }

        /// <summary>
        /// Reconciles program names with one batched lookup by name id. No archived check is made
        /// here, so only a null or empty name leads to removal, and a program with a name keeps its
        /// text.
        /// </summary>
        private async Task UpdateProgramNameAsync(EnglishTextSyncOrchestrationChangeModel change, IEnumerable<ProgramModel> items, CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            var ids = new List<string>(items.Select(EnglishTextIdCalculator.GetProgramNameId));

            var currentTexts = await GetAllEnglishTextAsync(ids, cancellationToken).ConfigureAwait(false);

            var englishTextDictionary = currentTexts?.ToDictionary(e => e.Id) ?? new Dictionary<string, EnglishTextModel>();

            foreach (var item in items)
            {
                var id = EnglishTextIdCalculator.GetProgramNameId(item);
                var text = item.Name;
                var currentText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];

                if (string.IsNullOrEmpty(text))
                {
                    await RemoveEnglishTextAsync(id, currentText, change, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await AddOrChangeEnglishTextAsync(id, text, currentText, change, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Reconciles program descriptions in the same way as names. Only an empty or null
        /// Description removes the text, and no archived check is made.
        /// </summary>
        private async Task UpdateProgramDescriptionAsync(EnglishTextSyncOrchestrationChangeModel change, IEnumerable<ProgramModel> items, CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            var ids = new List<string>(items.Select(EnglishTextIdCalculator.GetProgramDescriptionId));

            var currentTexts = await GetAllEnglishTextAsync(ids, cancellationToken).ConfigureAwait(false);

            var englishTextDictionary = currentTexts?.ToDictionary(e => e.Id) ?? new Dictionary<string, EnglishTextModel>();

            foreach (var item in items)
            {
                var id = EnglishTextIdCalculator.GetProgramDescriptionId(item);
                var text = item.Description;
                var currentText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];

                if (string.IsNullOrEmpty(text))
                {
                    await RemoveEnglishTextAsync(id, currentText, change, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await AddOrChangeEnglishTextAsync(id, text, currentText, change, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Pages through questions modified on or after the cut-off and reconciles their names. A
        /// removal counts as Removed only when a stored text existed for the question.
        /// </summary>
        private async Task SyncQuestionsAsync(string englishTextSyncOrchestrationId, DateTime? cutOffDate, EnglishTextSyncOrchestrationProgressModel processResult, CancellationToken cancellationToken = default)
        {
            string continuationToken = null;
            var name = new EnglishTextSyncOrchestrationChangeModel
            {
                Type = EnglishTextTypeEnum.QuestionName
            };

            do
            {
                var result = await questionQueryHandler.HandleAsync(new QuestionGetAllQuery
                {
                    ModifiedOnOrAfter = cutOffDate,
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 100
                    }
                }, cancellationToken).ConfigureAwait(false);

                if (result.Items != null && result.Items.Any())
                {
                    await UpdateQuestionNameAsync(name, result.Items, cancellationToken).ConfigureAwait(false);
                }

                if (result.ContinuationToken == null)
                {
                    break;
                }
                continuationToken = result.ContinuationToken;
            } while (true);

            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, name, processResult);
        }

        /// <summary>
        /// An archived question or one without a name has its name text removed. Other questions
        /// are added or changed after an exact comparison with the stored text.
        /// </summary>
        private async Task UpdateQuestionNameAsync(EnglishTextSyncOrchestrationChangeModel change, IEnumerable<QuestionModel> items, CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            var ids = new List<string>(items.Select(EnglishTextIdCalculator.GetQuestionNameId));

            var currentTexts = await GetAllEnglishTextAsync(ids, cancellationToken).ConfigureAwait(false);

            var englishTextDictionary = currentTexts?.ToDictionary(e => e.Id) ?? new Dictionary<string, EnglishTextModel>();

            foreach (var item in items)
            {
                var id = EnglishTextIdCalculator.GetQuestionNameId(item);
                var text = item.Name;
                var currentText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];

                if (item.Archived || string.IsNullOrEmpty(text))
                {
                    await RemoveEnglishTextAsync(id, currentText, change, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await AddOrChangeEnglishTextAsync(id, text, currentText, change, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Pages through question options modified on or after the cut-off and reconciles their
        /// names, with one change model covering every page.
        /// </summary>
        private async Task SyncQuestionOptionsAsync(string englishTextSyncOrchestrationId, DateTime? cutOffDate, EnglishTextSyncOrchestrationProgressModel processResult, CancellationToken cancellationToken = default)
        {
            string continuationToken = null;
            var name = new EnglishTextSyncOrchestrationChangeModel
            {
                Type = EnglishTextTypeEnum.QuestionOptionName
            };

            do
            {
                var result = await questionOptionQueryHandler.HandleAsync(new QuestionOptionGetAllQuery
                {
                    ModifiedOnOrAfter = cutOffDate,
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 100
                    }
                }, cancellationToken).ConfigureAwait(false);

                if (result.Items != null && result.Items.Any())
                {
                    await UpdateQuestionOptionNameAsync(name, result.Items, cancellationToken).ConfigureAwait(false);
                }

                if (result.ContinuationToken == null)
                {
                    break;
                }
                continuationToken = result.ContinuationToken;
            } while (true);

            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, name, processResult);
        }

        /// <summary>
        /// Performs the batched name reconciliation for one page of question options, keyed by the
        /// option name id. Archived or unnamed options lose their text.
        /// </summary>
        private async Task UpdateQuestionOptionNameAsync(EnglishTextSyncOrchestrationChangeModel change, IEnumerable<QuestionOptionModel> items, CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            var ids = new List<string>(items.Select(EnglishTextIdCalculator.GetQuestionOptionNameId));

            var currentTexts = await GetAllEnglishTextAsync(ids, cancellationToken).ConfigureAwait(false);

            var englishTextDictionary = currentTexts?.ToDictionary(e => e.Id) ?? new Dictionary<string, EnglishTextModel>();

            foreach (var item in items)
            {
                var id = EnglishTextIdCalculator.GetQuestionOptionNameId(item);
                var text = item.Name;
                var currentText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];

                if (item.Archived || string.IsNullOrEmpty(text))
                {
                    await RemoveEnglishTextAsync(id, currentText, change, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await AddOrChangeEnglishTextAsync(id, text, currentText, change, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Pages through questionnaires whose blob changed on or after the cut-off and syncs name,
        /// description and section names. The section updater also consults earlier versions of
        /// each questionnaire.
        /// </summary>
        private async Task SyncQuestionnairesAsync(string englishTextSyncOrchestrationId, DateTime? cutOffDate, EnglishTextSyncOrchestrationProgressModel processResult, CancellationToken cancellationToken = default)
        {
            string continuationToken = null;
            var name = new EnglishTextSyncOrchestrationChangeModel
            {
                Type = EnglishTextTypeEnum.QuestionnaireName
            };

            var description = new EnglishTextSyncOrchestrationChangeModel
            {
                Type = EnglishTextTypeEnum.QuestionnaireDescription
            };

            var sectionName = new EnglishTextSyncOrchestrationChangeModel
            {
                Type = EnglishTextTypeEnum.QuestionnaireSectionName
            };

            do
            {
                var result = await questionnaireQueryHandler.HandleAsync(new QuestionnaireGetAllQuery
                {
                    BlobModifiedOnOrAfter = cutOffDate,
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 100
                    }
                }, cancellationToken).ConfigureAwait(false);

                if (result.Items != null && result.Items.Any())
                {
                    await UpdateQuestionnaireNameAsync(name, result.Items, cancellationToken).ConfigureAwait(false);
                    await UpdateQuestionnaireDescriptionAsync(description, result.Items, cancellationToken).ConfigureAwait(false);
                    // Section names are handled last for each page. Their updater loads texts by
                    // type rather than by id, so it works independently of the two lookups above.
                    await UpdateQuestionnaireSectionNameAsync(sectionName, result.Items, cancellationToken).ConfigureAwait(false);
                }

                if (result.ContinuationToken == null)
                {
                    break;
                }
                continuationToken = result.ContinuationToken;
            } while (true);

            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, name, processResult);
            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, description, processResult);
            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, sectionName, processResult);
        }
        
        /// <summary>
        /// Reconciles section name texts for a page of questionnaires, keeping texts for sections
        /// in the current version and in every earlier version that can still be loaded. All
        /// QuestionnaireSectionName texts are loaded once, unpaged, and filtered per questionnaire
        /// by a case-insensitive substring match on that questionnaire's section-name pattern. As
        /// sections claim matched texts, those texts are taken out of the per-questionnaire
        /// dictionary, and whatever remains at the end is removed. An archived questionnaire claims
        /// nothing, so all its matching texts are removed.
        /// </summary>
        private async Task UpdateQuestionnaireSectionNameAsync(EnglishTextSyncOrchestrationChangeModel change, IEnumerable<QuestionnaireModel> items, CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            // One unpaged load serves the whole page instead of one query per questionnaire. Its
            // size grows with every section name text stored, not just those for this page.
            var allEnglishTexts = await GetAllEnglishTextAsync(EnglishTextTypeEnum.QuestionnaireSectionName, cancellationToken).ConfigureAwait(false);

            var allEnglishTextsAsList = allEnglishTexts.ToList();
            foreach (var item in items)
            {
                var sectionIdPattern = EnglishTextIdCalculator.GetQuestionnaireSectionNamePattern(item.Id);
                // Any stored id containing the pattern, ignoring case on both sides, is treated as
                // belonging to this questionnaire.
                var englishTextDictionary = allEnglishTextsAsList?.Where(x => x.Id.ToLowerInvariant().Contains(sectionIdPattern.ToLowerInvariant())).ToDictionary(e => e.Id) ?? new Dictionary<string, EnglishTextModel>();

                if (!item.Archived)
                {
                    // sectionIds holds section ids, not text ids. The newest version in which a
                    // section id appears therefore decides that section's name.
                    var sectionIds = new HashSet<string>();
                    if (item.Sections != null && item.Sections.Any())
                    {
                        foreach (var section in item.Sections)
                        {
                            var id = EnglishTextIdCalculator.GetQuestionnaireSectionNameId(item.Id, section);
                            var text = section.Name;
                            EnglishTextModel currentText = null;

                            if (englishTextDictionary.ContainsKey(id))
                            {
                                currentText = englishTextDictionary[id];
                                // Removing the claimed entry keeps it out of the final cleanup, so
                                // only unclaimed texts are deleted there.
                                englishTextDictionary.Remove(id);
                            }

                            sectionIds.Add(section.Id);

                            // A current section with no name has its text removed even though the
                            // section itself is still present.
                            if (string.IsNullOrEmpty(text))
                            {
                                await RemoveEnglishTextAsync(id, currentText, change, cancellationToken).ConfigureAwait(false);
                            }
                            else
                            {
                                await AddOrChangeEnglishTextAsync(id, text, currentText, change, cancellationToken).ConfigureAwait(false);
                            }
                        }
                    }

                    // Versions are walked from Version minus 1 down to 1. Example: version 3 has
                    // sections s1 and s2, version 2 also had s3, and stored texts exist for s1 to
                    // s4. Then s1 and s2 are synced from version 3, s3 from version 2, and s4 is
                    // removed.
                    if (item.AggregateInfo.Version > 1)
                    {
                        for (var version = item.AggregateInfo.Version - 1; version >= 1; version--)
                        {
                            QuestionnaireModel questionnaireVersion;
                            try
                            {
                                // Each earlier version costs one query. A version that no longer
                                // exists throws ObjectNotFoundException and is skipped; any other
                                // error aborts the run.
                                questionnaireVersion = await questionnaireQueryHandler.HandleAsync(new QuestionnaireGetByIdAndVersionQuery { Id = item.Id, Version = version }, cancellationToken).ConfigureAwait(false);
                            }
                            catch (ObjectNotFoundException)
                            {
                                continue;
                            }

                            if (questionnaireVersion.Sections != null && questionnaireVersion.Sections.Any())
                            {
                                foreach (var section in questionnaireVersion.Sections)
                                {
                                    // A section id already seen in a newer version is skipped, so
                                    // the older name never overwrites the newer one.
                                    if (sectionIds.Contains(section.Id))
                                    {
                                        continue;
                                    }

                                    // The id is computed from the version's id and section with
                                    // the same calculator used for the current version, so it
                                    // matches the same stored text.
                                    var id = EnglishTextIdCalculator.GetQuestionnaireSectionNameId(questionnaireVersion.Id, section);
                                    var text = section.Name;
                                    EnglishTextModel currentText = null;

                                    if (englishTextDictionary.ContainsKey(id))
                                    {
                                        currentText = englishTextDictionary[id];
                                        englishTextDictionary.Remove(id);
                                    }

                                    sectionIds.Add(section.Id);
                                    if (string.IsNullOrEmpty(text))
                                    {
                                        await RemoveEnglishTextAsync(id, currentText, change, cancellationToken).ConfigureAwait(false);
                                    }
                                    else
                                    {
                                        await AddOrChangeEnglishTextAsync(id, text, currentText, change, cancellationToken).ConfigureAwait(false);
                                    }
                                }
                            }
                        }
                    }
                }

                // The leftover entries are texts that matched the pattern but were claimed by no
                // section of any loaded version.
                if (englishTextDictionary.Any())
                {
                    foreach (var id in englishTextDictionary.Keys)
                    {
                        await RemoveEnglishTextAsync(id, englishTextDictionary[id], change, cancellationToken).ConfigureAwait(false);
                    }
                }
            }
        }

        /// <summary>
        /// Reconciles questionnaire names for one page with a single lookup by name id. Archived or
        /// unnamed questionnaires lose their name text.
        /// </summary>
        private async Task UpdateQuestionnaireNameAsync(EnglishTextSyncOrchestrationChangeModel change, IEnumerable<QuestionnaireModel> items, CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            var ids = new List<string>(items.Select(EnglishTextIdCalculator.GetQuestionnaireNameId));

            var currentTexts = await GetAllEnglishTextAsync(ids, cancellationToken).ConfigureAwait(false);

            var englishTextDictionary = currentTexts?.ToDictionary(e => e.Id) ?? new Dictionary<string, EnglishTextModel>();

            foreach (var item in items)
            {
                var id = EnglishTextIdCalculator.GetQuestionnaireNameId(item);
                var text = item.Name;
                var currentText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];

                if (item.Archived || string.IsNullOrEmpty(text))
                {
                    await RemoveEnglishTextAsync(id, currentText, change, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await AddOrChangeEnglishTextAsync(id, text, currentText, change, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Reconciles questionnaire descriptions independently of names, so a questionnaire with a
        /// name but no description keeps the name text and loses any description text.
        /// </summary>
        private async Task UpdateQuestionnaireDescriptionAsync(EnglishTextSyncOrchestrationChangeModel change, IEnumerable<QuestionnaireModel> items, CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            var ids = new List<string>(items.Select(EnglishTextIdCalculator.GetQuestionnaireDescriptionId));

            var currentTexts = await GetAllEnglishTextAsync(ids, cancellationToken).ConfigureAwait(false);

            var englishTextDictionary = currentTexts?.ToDictionary(e => e.Id) ?? new Dictionary<string, EnglishTextModel>();

            foreach (var item in items)
            {
                var id = EnglishTextIdCalculator.GetQuestionnaireDescriptionId(item);
                var text = item.Description;
                var currentText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];

                if (item.Archived || string.IsNullOrEmpty(text))
                {
                    await RemoveEnglishTextAsync(id, currentText, change, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await AddOrChangeEnglishTextAsync(id, text, currentText, change, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Pages through dosage intervals modified on or after the cut-off and reconciles their
        /// names, appending one change model after the last page.
        /// </summary>
        private async Task SyncDosageIntervalsAsync(string englishTextSyncOrchestrationId, DateTime? cutOffDate, EnglishTextSyncOrchestrationProgressModel processResult, CancellationToken cancellationToken = default)
        {
            string continuationToken = null;
            var name = new EnglishTextSyncOrchestrationChangeModel
            {
                Type = EnglishTextTypeEnum.DosageIntervalName
            };

            do
            {
                var result = await dosageIntervalQueryHandler.HandleAsync(new DosageIntervalGetAllQuery
                {
                    ModifiedOnOrAfter = cutOffDate,
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 100
                    }
                }, cancellationToken).ConfigureAwait(false);

                if (result.Items != null && result.Items.Any())
                {
                    await UpdateDosageIntervalNameAsync(name, result.Items, cancellationToken).ConfigureAwait(false);
                }

                if (result.ContinuationToken == null)
                {
                    break;
                }
                continuationToken = result.ContinuationToken;
            } while (true);

            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, name, processResult);
        }

        /// <summary>
        /// Performs the batched name reconciliation for dosage intervals. Archived or unnamed
        /// intervals have any existing name text removed.
        /// </summary>
        private async Task UpdateDosageIntervalNameAsync(EnglishTextSyncOrchestrationChangeModel change, IEnumerable<DosageIntervalModel> items, CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            var ids = new List<string>(items.Select(EnglishTextIdCalculator.GetDosageIntervalNameId));

            var currentTexts = await GetAllEnglishTextAsync(ids, cancellationToken).ConfigureAwait(false);

            var englishTextDictionary = currentTexts?.ToDictionary(e => e.Id) ?? new Dictionary<string, EnglishTextModel>();

            foreach (var item in items)
            {
                var id = EnglishTextIdCalculator.GetDosageIntervalNameId(item);
                var text = item.Name;
                var currentText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];

                if (item.Archived || string.IsNullOrEmpty(text))
                {
                    await RemoveEnglishTextAsync(id, currentText, change, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await AddOrChangeEnglishTextAsync(id, text, currentText, change, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Pages through dosage types modified on or after the cut-off and reconciles their names.
        /// This step runs before dosage intervals in the processing order.
        /// </summary>
        private async Task SyncDosageTypesAsync(string englishTextSyncOrchestrationId, DateTime? cutOffDate, EnglishTextSyncOrchestrationProgressModel processResult, CancellationToken cancellationToken = default)
        {
            string continuationToken = null;
            var name = new EnglishTextSyncOrchestrationChangeModel
            {
                Type = EnglishTextTypeEnum.DosageTypeName
            };

            do
            {
                var result = await dosageTypeQueryHandler.HandleAsync(new DosageTypeGetAllQuery
                {
                    ModifiedOnOrAfter = cutOffDate,
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 100
                    }
                }, cancellationToken).ConfigureAwait(false);

                if (result.Items != null && result.Items.Any())
                {
                    await UpdateDosageTypeNameAsync(name, result.Items, cancellationToken).ConfigureAwait(false);
                }

                if (result.ContinuationToken == null)
                {
                    break;
                }
                continuationToken = result.ContinuationToken;
            } while (true);

            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, name, processResult);
        }

        /// <summary>
        /// Performs the batched name reconciliation for dosage types, keyed by the type name id.
        /// Archived or unnamed entries lose their text.
        /// </summary>
        private async Task UpdateDosageTypeNameAsync(EnglishTextSyncOrchestrationChangeModel change, IEnumerable<DosageTypeModel> items, CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            var ids = new List<string>(items.Select(EnglishTextIdCalculator.GetDosageTypeNameId));

            var currentTexts = await GetAllEnglishTextAsync(ids, cancellationToken).ConfigureAwait(false);

            var englishTextDictionary = currentTexts?.ToDictionary(e => e.Id) ?? new Dictionary<string, EnglishTextModel>();

            foreach (var item in items)
            {
                var id = EnglishTextIdCalculator.GetDosageTypeNameId(item);
                var text = item.Name;
                var currentText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];

                if (item.Archived || string.IsNullOrEmpty(text))
                {
                    await RemoveEnglishTextAsync(id, currentText, change, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await AddOrChangeEnglishTextAsync(id, text, currentText, change, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Loads every virtual item description section option in one unpaged call, with no date
        /// filter, and reconciles their names. The change model is appended even when nothing is
        /// returned, in which case all its counts are zero.
        /// </summary>
        private async Task SyncVirtualItemDescriptionSectionOptionsAsync(string englishTextSyncOrchestrationId, DateTime? cutOffDate, EnglishTextSyncOrchestrationProgressModel processResult, CancellationToken cancellationToken = default)
        {
            var name = new EnglishTextSyncOrchestrationChangeModel
            {
                Type = EnglishTextTypeEnum.VirtualItemDescriptionSectionOptionName
            };

            var items = await virtualItemDescriptionSectionOptionQueryHandler.HandleAsync(new VirtualItemDescriptionSectionOptionGetAllQuery(), cancellationToken).ConfigureAwait(false);

            if (items != null && items.Any())
            {
                await UpdateVirtualItemDescriptionSectionOptionsNameAsync(name, items, cancellationToken).ConfigureAwait(false);
            }

            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, name, processResult);
        }

        /// <summary>
        /// Reconciles option names with a single batched lookup by option name id. Archived or
        /// unnamed options have their text removed.
        /// </summary>
        private async Task UpdateVirtualItemDescriptionSectionOptionsNameAsync(EnglishTextSyncOrchestrationChangeModel change, IEnumerable<VirtualItemDescriptionSectionOptionModel> items, CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            var ids = new List<string>(items.Select(EnglishTextIdCalculator.GetVirtualItemDescriptionSectionOptionNameId));

            var currentTexts = await GetAllEnglishTextAsync(ids, cancellationToken).ConfigureAwait(false);

            var englishTextDictionary = currentTexts?.ToDictionary(e => e.Id) ?? new Dictionary<string, EnglishTextModel>();

            foreach (var item in items)
            {
                var id = EnglishTextIdCalculator.GetVirtualItemDescriptionSectionOptionNameId(item);
                var text = item.Name;
                var currentText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];

                if (item.Archived || string.IsNullOrEmpty(text))
                {
                    await RemoveEnglishTextAsync(id, currentText, change, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await AddOrChangeEnglishTextAsync(id, text, currentText, change, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Loads every distributor product description section option in one call, with no date
        /// filter, and reconciles their names. The change model is always appended, even with zero
        /// counts.
        /// </summary>
        private async Task SyncDistributorProductDescriptionSectionOptionsAsync(string englishTextSyncOrchestrationId, DateTime? cutOffDate, EnglishTextSyncOrchestrationProgressModel processResult, CancellationToken cancellationToken = default)
        {
            var name = new EnglishTextSyncOrchestrationChangeModel
            {
                Type = EnglishTextTypeEnum.DistributorProductDescriptionSectionOptionName
            };

            var items = await distributorProductDescriptionSectionOptionQueryHandler.HandleAsync(new DistributorProductDescriptionSectionOptionGetAllQuery(), cancellationToken).ConfigureAwait(false);

            if (items != null && items.Any())
            {
                await UpdateDistributorProductDescriptionSectionOptionsNameAsync(name, items, cancellationToken).ConfigureAwait(false);
            }

            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, name, processResult);
        }

        /// <summary>
        /// Performs the same batched name reconciliation for distributor product options, keyed by
        /// that option type's name id.
        /// </summary>
        private async Task UpdateDistributorProductDescriptionSectionOptionsNameAsync(EnglishTextSyncOrchestrationChangeModel change, IEnumerable<DistributorProductDescriptionSectionOptionModel> items, CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            var ids = new List<string>(items.Select(EnglishTextIdCalculator.GetDistributorProductDescriptionSectionOptionNameId));

            var currentTexts = await GetAllEnglishTextAsync(ids, cancellationToken).ConfigureAwait(false);

            var englishTextDictionary = currentTexts?.ToDictionary(e => e.Id) ?? new Dictionary<string, EnglishTextModel>();

            foreach (var item in items)
            {
                var id = EnglishTextIdCalculator.GetDistributorProductDescriptionSectionOptionNameId(item);
                var text = item.Name;
                var currentText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];

                if (item.Archived || string.IsNullOrEmpty(text))
                {
                    await RemoveEnglishTextAsync(id, currentText, change, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await AddOrChangeEnglishTextAsync(id, text, currentText, change, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Pages through software products modified on or after the cut-off and syncs display names
        /// and descriptions, appending both change models at the end.
        /// </summary>
        private async Task SyncSoftwareProductsAsync(string englishTextSyncOrchestrationId, DateTime? cutOffDate, EnglishTextSyncOrchestrationProgressModel processResult, CancellationToken cancellationToken = default)
        {
            string continuationToken = null;
            var displayName = new EnglishTextSyncOrchestrationChangeModel
            {
                Type = EnglishTextTypeEnum.SoftwareProductDisplayName
            };

            var description = new EnglishTextSyncOrchestrationChangeModel
            {
                Type = EnglishTextTypeEnum.SoftwareProductDescription
            };

            do
            {
                var result = await softwareProductQueryHandler.HandleAsync(new SoftwareProductGetAllQuery
                {
                    ModifiedOnOrAfter = cutOffDate,
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 100
                    }
                }, cancellationToken).ConfigureAwait(false);

                if (result.Items != null && result.Items.Any())
                {
                    await UpdateSoftwareProductsDisplayNameAsync(displayName, result.Items, cancellationToken).ConfigureAwait(false);
                    await UpdateSoftwareProductsDescriptionAsync(description, result.Items, cancellationToken).ConfigureAwait(false);
                }

                if (result.ContinuationToken == null)
                {
                    break;
                }
                continuationToken = result.ContinuationToken;
            } while (true);

            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, displayName, processResult);
            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, description, processResult);
        }

        /// <summary>
        /// Reconciles software product display names with one batched lookup. An archived product
        /// or one with an empty DisplayName loses its text.
        /// </summary>
        private async Task UpdateSoftwareProductsDisplayNameAsync(EnglishTextSyncOrchestrationChangeModel change, IEnumerable<SoftwareProductModel> items, CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            var ids = new List<string>(items.Select(EnglishTextIdCalculator.GetSoftwareProductDisplayNameId));

            var currentTexts = await GetAllEnglishTextAsync(ids, cancellationToken).ConfigureAwait(false);

            var englishTextDictionary = currentTexts?.ToDictionary(e => e.Id) ?? new Dictionary<string, EnglishTextModel>();

            foreach (var item in items)
            {
                var id = EnglishTextIdCalculator.GetSoftwareProductDisplayNameId(item);
                var text = item.DisplayName;
                var currentText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];

                if (item.Archived || string.IsNullOrEmpty(text))
                {
                    await RemoveEnglishTextAsync(id, currentText, change, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await AddOrChangeEnglishTextAsync(id, text, currentText, change, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Reconciles software product descriptions independently of display names, keyed by the
        /// description id.
        /// </summary>
        private async Task UpdateSoftwareProductsDescriptionAsync(EnglishTextSyncOrchestrationChangeModel change, IEnumerable<SoftwareProductModel> items, CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            var ids = new List<string>(items.Select(EnglishTextIdCalculator.GetSoftwareProductDescriptionId));

            var currentTexts = await GetAllEnglishTextAsync(ids, cancellationToken).ConfigureAwait(false);

            var englishTextDictionary = currentTexts?.ToDictionary(e => e.Id) ?? new Dictionary<string, EnglishTextModel>();

            foreach (var item in items)
            {
                var id = EnglishTextIdCalculator.GetSoftwareProductDescriptionId(item);
                var text = item.Description;
                var currentText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];
                if (item.Archived || string.IsNullOrEmpty(text))
                {
                    await RemoveEnglishTextAsync(id, currentText, change, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await AddOrChangeEnglishTextAsync(id, text, currentText, change, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Writes one English text and records the outcome on change. If there is no current text,
        /// it sends an add carrying the change model's type. If the current Text differs in any
        /// way, including case, it sends a change using the ETag read earlier. If the text is
        /// equal, it only counts a skip. Example: a stored Dose and a new dose produce an update.
        /// Every caller has already ruled out null or empty text.
        /// </summary>
        private async Task AddOrChangeEnglishTextAsync(string id, string text, EnglishTextModel currentEnglishText, EnglishTextSyncOrchestrationChangeModel change, CancellationToken cancellationToken = default)
        {
            // The validator runs before any write, so a text that fails validation throws without
            // touching the counters.
            RequiredStringValidator.Validate(text, nameof(text));

            if (currentEnglishText == null)
            {
                await englishTextCommandHandler.HandleAsync(new EnglishTextCommand<EnglishTextAddRequest>(new EnglishTextIdentifier(id), new EnglishTextAddRequest()
                {
                    Text = text,
                    Type = change.Type
                }), cancellationToken).ConfigureAwait(false);
                // Counters are incremented only after the command completes, so a failing command
                // leaves the counts unchanged.
                change.Added++;
            }
            else if (currentEnglishText.Text != text)
            {
                // The ETag comes from the read made earlier in this run. The change request sends
                // only Text; no type is included.
                await englishTextCommandHandler.HandleAsync(new EnglishTextCommand<EnglishTextChangeRequest>(new EnglishTextIdentifier(id, currentEnglishText.ETag), new EnglishTextChangeRequest
                {
                    Text = text
                }), cancellationToken).ConfigureAwait(false);
                change.Updated++;
            }
            else
            {
                change.Skipped++;
            }
        }

        /// <summary>
        /// Removes a text only if one was found. With no current text it counts a skip and sends
        /// nothing, so removing an absent text writes nothing. The remove identifier is built from
        /// the id alone, without the ETag that changes send.
        /// </summary>
        private async Task RemoveEnglishTextAsync(string id, EnglishTextModel currentEnglishText, EnglishTextSyncOrchestrationChangeModel change, CancellationToken cancellationToken = default)
        {
            if (currentEnglishText == null)
            {
                change.Skipped++;
                return;
            }

            await englishTextCommandHandler.HandleAsync(new EnglishTextCommand<EnglishTextRemoveRequest>(new EnglishTextIdentifier(id), new EnglishTextRemoveRequest()), cancellationToken).ConfigureAwait(false);
            change.Removed++;
        }

        /// <summary>
        /// Looks up English texts by id in groups produced by ChunkBy(100), following continuation
        /// tokens within each group until none is returned, and returns every text found in one
        /// list. A null or empty id list returns an empty list without querying. Ids with no stored
        /// text are simply missing from the result, and callers treat them as new. Example: 250 ids
        /// make groups of 100, 100 and 50, so at least three queries. No MaxItemCount is set, so
        /// the page size is left to the query handler.
        /// </summary>
        private async Task<IEnumerable<EnglishTextModel>> GetAllEnglishTextAsync(IEnumerable<string> ids, CancellationToken cancellationToken = default)
        {
            var items = new List<EnglishTextModel>();
            if (ids == null || !ids.Any())
            {
                return items;
            }

            var chunkIds = ids.ChunkBy(100);

            foreach (var chunk in chunkIds)
            {
                string continuationToken = null;
                do
                {
                    var itr = await englishTextQueryHandler.HandleAsync(new EnglishTextGetAllQuery
                    {
                        Ids = chunk,
                        PageParameters = new PageParametersModel
                        {
                            ContinuationToken = continuationToken
                        }
                    }, cancellationToken).ConfigureAwait(false);

                    // A null or empty page adds nothing, but its continuation token is still
                    // followed.
                    if (itr.Items != null && itr.Items.Any())
                    {
                        items.AddRange(itr.Items);
                    }

                    if (itr.ContinuationToken == null)
                    {
                        break;
                    }
                    continuationToken = itr.ContinuationToken;
                } while (true);
            }
            return items;
        }

        /// <summary>
        /// Pages through one distributor's products modified on or after the cut-off and runs the
        /// name, description and section text updaters on each page. All of them write into the
        /// shared change models supplied by the caller.
        /// </summary>
        private async Task SyncDistributorProductsForDistributorsAsync(string distributorId, DateTime? cutOffDate, EnglishTextSyncOrchestrationChangeModel productName, EnglishTextSyncOrchestrationChangeModel description, EnglishTextSyncOrchestrationChangeModel descriptionSectionText, CancellationToken cancellationToken = default)
        {
            string continuationToken = null;
            do
            {
                var productsResult = await distributorProductQueryHandler.HandleAsync(new DistributorProductGetAllQuery
                {
                    DistributorId = distributorId,
                    ModifiedOnOrAfter = cutOffDate,
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 100
                    }
                }, cancellationToken).ConfigureAwait(false);

                if (productsResult.Items != null && productsResult.Items.Any())
                {
                    // The three updaters receive the same page in turn. The section text updater
                    // then makes its own per-product queries on top of the two batched lookups.
                    await UpdateDistributorProductNameAsync(productName, productsResult.Items, cancellationToken).ConfigureAwait(false);
                    await UpdateDistributorProductDescriptionAsync(description, productsResult.Items, cancellationToken).ConfigureAwait(false);
                    await UpdateDistributorProductDescriptionSectionTextAsync(descriptionSectionText, productsResult.Items, cancellationToken).ConfigureAwait(false);
                }

                if (productsResult.ContinuationToken == null)
                {
                    break;
                }
                continuationToken = productsResult.ContinuationToken;
            } while (true);
        }

        /// <summary>
        /// Fetches every text of one type in a single unpaged query and returns the result's Items
        /// directly. It is used only for questionnaire section names.
        /// </summary>
        private async Task<IEnumerable<EnglishTextModel>> GetAllEnglishTextAsync(EnglishTextTypeEnum type, CancellationToken cancellationToken = default)
        {
            var result = await englishTextQueryHandler.HandleAsync(new EnglishTextGetAllQuery
            {
                Types = new List<EnglishTextTypeEnum>() { type },
                Paged = false
            }, cancellationToken).ConfigureAwait(false);
            return result.Items;
        }

        /// <summary>
        /// Pages through text templates whose blob was modified on or after the cut-off and
        /// reconciles only their bodies. This is the last step of a run, so its change model ends
        /// Changes.
        /// </summary>
        private async Task SyncTextTemplatesAsync(string englishTextSyncOrchestrationId, DateTime? cutOffDate, EnglishTextSyncOrchestrationProgressModel processResult, CancellationToken cancellationToken = default)
        {
            string continuationToken = null;
            var bodyChange = new EnglishTextSyncOrchestrationChangeModel
            {
                Type = EnglishTextTypeEnum.TextTemplateBody
            };

            do
            {
                var result = await textTemplateQueryHandler.HandleAsync(new TextTemplateGetAllQuery
                {
                    BlobModifiedOnOrAfter = cutOffDate,
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 100
                    }
                }, cancellationToken).ConfigureAwait(false);

                if (result.Items != null && result.Items.Any())
                {
                    await UpdateTextTemplateBodiesAsync(bodyChange, result.Items, cancellationToken).ConfigureAwait(false);
                }

                if (result.ContinuationToken == null)
                {
                    break;
                }
                continuationToken = result.ContinuationToken;
            } while (true);

            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, bodyChange, processResult);
        }

        /// <summary>
        /// Reconciles text template bodies with one batched lookup by body id. An archived template
        /// or one with an empty body loses its text; any other template is added, changed or
        /// skipped.
        /// </summary>
        private async Task UpdateTextTemplateBodiesAsync(EnglishTextSyncOrchestrationChangeModel change, IEnumerable<TextTemplateModel> items, CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            var ids = new List<string>(items.Select(EnglishTextIdCalculator.GetTextTemplateBodyId));

            var currentTexts = await GetAllEnglishTextAsync(ids, cancellationToken).ConfigureAwait(false);

            var englishTextDictionary = currentTexts?.ToDictionary(e => e.Id) ?? new Dictionary<string, EnglishTextModel>();

            foreach (var item in items)
            {
                var id = EnglishTextIdCalculator.GetTextTemplateBodyId(item);
                var text = item.Body;
                var currentText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];

                if (item.Archived || string.IsNullOrEmpty(text))
                {
                    await RemoveEnglishTextAsync(id, currentText, change, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await AddOrChangeEnglishTextAsync(id, text, currentText, change, cancellationToken).ConfigureAwait(false);
                }
            }
        }
    }
}
