/*
 * Keeps a store of English text entries in line with the text fields of distributors, distributor
 * products, biomarkers, indications, emotional indications, services, systems, option lists and
 * notification templates. Creating a run builds its input and hands it to the orchestration
 * repository; unless a full scan is requested, the cut-off date comes from the last successful
 * run. Rewind and terminate go straight to that repository. Processing a run walks each source in
 * a fixed order, paging most of them 100 items at a time, and fetches the stored English texts for
 * the ids those items map to. It then adds, changes or removes each entry. Outcomes are counted on
 * one change model per text type, and each model is appended to a shared progress model that the
 * process call returns.
 */
using System.Collections.Generic;
using System.Linq;
using Bratalor.Lucid.Cloud.Domain.Biomarker.Queries;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Queries;
using Bratalor.Lucid.Cloud.Domain.DistributorProductDescriptionSectionOption.Queries;
using Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Queries;
using Bratalor.Lucid.Cloud.Domain.EnglishText.Commands;
using Bratalor.Lucid.Cloud.Domain.EnglishText.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.EnglishText.Models;
using Bratalor.Lucid.Cloud.Domain.EnglishText.Queries;
using Bratalor.Lucid.Cloud.Domain.EnglishTextSyncOrchestration.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.EnglishTextSyncOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.EnglishTextSyncOrchestration.Models;
using Bratalor.Lucid.Cloud.Domain.EnglishTextSyncOrchestration.Queries;
using Bratalor.Lucid.Cloud.Domain.Indication.Queries;
using Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Queries;
using Bratalor.Lucid.Cloud.Domain.SystemCategoryOption.Queries;
using Bratalor.Lucid.Cloud.Domain.Distributor.Queries;
using Bratalor.Lucid.Cloud.Domain.Service.Queries;
using Bratalor.Lucid.Cloud.Domain.System.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using SYSTEM = System;

namespace Bratalor.Lucid.Cloud.Domain.EnglishTextSyncOrchestration.Commands
{
    /// <summary>
    /// Handles the create, rewind, terminate and process commands for English text sync runs. Its
    /// only state is the injected handlers, so each process call builds its own progress model and
    /// its own change counters, and separate calls share nothing.
    /// </summary>
    public class EnglishTextSyncOrchestrationCommandHandler : IEnglishTextSyncOrchestrationCommandHandler
    {
        /// <summary>
        /// Persists runs; CreateAsync, RewindAsync and TerminateAsync are the only calls made on it
        /// in this class.
        /// </summary>
        private readonly IEnglishTextSyncOrchestrationRepository englishTextSyncOrchestrationRepository;
        /// <summary>
        /// Used only by SetIncrementalFiltersAsync to fetch the last successful run when an
        /// incremental cut-off is needed.
        /// </summary>
        private readonly IEnglishTextSyncOrchestrationQueryHandler englishTextSyncOrchestrationQueryHandler;
        /// <summary>
        /// Reads stored English texts, either by id through GetAllEnglishTextAsync or by
        /// distributor and product for description sections.
        /// </summary>
        private readonly IEnglishTextQueryHandler englishTextQueryHandler;
        /// <summary>
        /// The only write path: every add, change and remove of an English text entry goes through
        /// this handler, from AddOrChangeEnglishTextAsync and RemoveEnglishTextAsync.
        /// </summary>
        private readonly IEnglishTextCommandHandler englishTextCommandHandler;
        /// <summary>
        /// Pages distributors twice per process call: once with the cut-off for category and region
        /// names, and once without it to reach every distributor's products.
        /// </summary>
        private readonly IDistributorQueryHandler distributorQueryHandler;
        /// <summary>
        /// This and the query handlers below each supply source items to exactly one sync step.
        /// </summary>
        private readonly IDistributorProductQueryHandler distributorProductQueryHandler;
        private readonly IDistributorProductDescriptionSectionOptionQueryHandler distributorProductDescriptionSectionOptionQueryHandler;
        private readonly IBiomarkerQueryHandler biomarkerQueryHandler;
        private readonly IEmotionalIndicationQueryHandler emotionalIndicationQueryHandler;
        private readonly IIndicationQueryHandler indicationQueryHandler;
        private readonly IServiceQueryHandler serviceQueryHandler;
        private readonly ISystemQueryHandler systemQueryHandler;
        private readonly ISystemCategoryOptionQueryHandler systemCategoryOptionQueryHandler;
        private readonly INotificationTemplateQueryHandler notificationTemplateQueryHandler;
        /// <summary>
        /// Stores each dependency as given. No argument is checked, so a null dependency surfaces
        /// only when the step that uses it runs.
        /// </summary>
        public EnglishTextSyncOrchestrationCommandHandler(IEnglishTextSyncOrchestrationRepository englishTextSyncOrchestrationRepository, 
            IEnglishTextSyncOrchestrationQueryHandler englishTextSyncOrchestrationQueryHandler,
            IEnglishTextQueryHandler englishTextQueryHandler, IEnglishTextCommandHandler englishTextCommandHandler,
            IDistributorQueryHandler distributorQueryHandler,
            IDistributorProductQueryHandler distributorProductQueryHandler, IDistributorProductDescriptionSectionOptionQueryHandler distributorProductDescriptionSectionOptionQueryHandler,
            IBiomarkerQueryHandler biomarkerQueryHandler,
            IEmotionalIndicationQueryHandler emotionalIndicationQueryHandler,
            IIndicationQueryHandler indicationQueryHandler, IServiceQueryHandler serviceQueryHandler,
            ISystemQueryHandler systemQueryHandler, ISystemCategoryOptionQueryHandler systemCategoryOptionQueryHandler, 
            INotificationTemplateQueryHandler notificationTemplateQueryHandler)
        {
            this.englishTextSyncOrchestrationRepository = englishTextSyncOrchestrationRepository;
            this.englishTextQueryHandler = englishTextQueryHandler;
            this.englishTextCommandHandler = englishTextCommandHandler;
            this.distributorQueryHandler = distributorQueryHandler;
            this.distributorProductQueryHandler = distributorProductQueryHandler;
            this.distributorProductDescriptionSectionOptionQueryHandler = distributorProductDescriptionSectionOptionQueryHandler;
            this.biomarkerQueryHandler = biomarkerQueryHandler;
            this.emotionalIndicationQueryHandler = emotionalIndicationQueryHandler;
            this.indicationQueryHandler = indicationQueryHandler;
            this.serviceQueryHandler = serviceQueryHandler;
            this.systemQueryHandler = systemQueryHandler;
            this.systemCategoryOptionQueryHandler = systemCategoryOptionQueryHandler;
            this.notificationTemplateQueryHandler = notificationTemplateQueryHandler;
            this.englishTextSyncOrchestrationQueryHandler = englishTextSyncOrchestrationQueryHandler;
        }

        /// <summary>
        /// Builds the input for a new run and lets the repository create it. CutOffDate starts
        /// null, and a full scan keeps it that way. Otherwise SetIncrementalFiltersAsync may
        /// replace it before CreateAsync returns the new run's model.
        /// </summary>
        public async SYSTEM.Threading.Tasks.Task<EnglishTextSyncOrchestrationModel> HandleAsync(EnglishTextSyncOrchestrationCommand<OrchestrationCreateRequest<EnglishTextSyncOrchestrationCreateInputModel>> command,
            SYSTEM.Threading.CancellationToken cancellationToken = default)
        {
            var input = new EnglishTextSyncOrchestrationInputModel { CutOffDate = null };
            // A request without Input gets a newly constructed model. The FullScan check below
            // therefore cannot dereference null, and the run follows whatever FullScan value that
            // new model starts with.
            command.Request.Input ??= new EnglishTextSyncOrchestrationCreateInputModel();
            if (!command.Request.Input.FullScan)
            {
                // Mutates input in place. If no earlier successful run is found, the cut-off stays
                // null.
                await SetIncrementalFiltersAsync(input, cancellationToken).ConfigureAwait(false);
            }
            return await englishTextSyncOrchestrationRepository
                .CreateAsync(input, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Rewinds the run named by command.Identifier, passing the request's Reason and the token
        /// to the repository and returning the model it gives back.
        /// </summary>
        public async SYSTEM.Threading.Tasks.Task<EnglishTextSyncOrchestrationModel> HandleAsync(EnglishTextSyncOrchestrationCommand<OrchestrationRewindRequest> command,
            SYSTEM.Threading.CancellationToken cancellationToken = default) =>
            await englishTextSyncOrchestrationRepository
                .RewindAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);

        /// <summary>
        /// Terminates the run named by command.Identifier, passing the request's Reason to the
        /// repository and returning the resulting model.
        /// </summary>
        public async SYSTEM.Threading.Tasks.Task<EnglishTextSyncOrchestrationModel> HandleAsync(EnglishTextSyncOrchestrationCommand<OrchestrationTerminateRequest> command,
            SYSTEM.Threading.CancellationToken cancellationToken = default) =>
            await englishTextSyncOrchestrationRepository
                .TerminateAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);

        /// <summary>
        /// Sets CutOffDate on the given input from the most recent successful run. An
        /// ObjectNotFoundException from the query is swallowed, so when no successful run exists
        /// the cut-off keeps its incoming value, which is null from the create handler. Any other
        /// exception propagates, and the create handler then never calls CreateAsync.
        /// </summary>
        private async SYSTEM.Threading.Tasks.Task SetIncrementalFiltersAsync(EnglishTextSyncOrchestrationInputModel inputModel,
            SYSTEM.Threading.CancellationToken cancellationToken = default)
        {
            try
            {
                // We want to find the last Sync that completed and then use that to calculate the CutOffDate
                var latestRun =
                    await englishTextSyncOrchestrationQueryHandler
                        .HandleAsync(new EnglishTextSyncOrchestrationGetLastSucessfulQuery(), cancellationToken).ConfigureAwait(false);
                if (latestRun.Status != (ZettaVision.CloudCore.Domain.Orchestration.Models.OrchestrationStatusEnum) EnglishTextSyncOrchestrationStatusEnum.Completed)
                {
                    inputModel.CutOffDate = latestRun.Input?.CutOffDate;
                }

                // The cut-off is the earlier run's progress RunDate moved back 30 minutes, which
                // overlaps the new window with the old one: a RunDate of 10:00 gives 09:30. If
                // Progress or RunDate is null the cut-off becomes null, and null is what the
                // queries then receive as their modification filter.
                inputModel.CutOffDate = latestRun.Progress?.RunDate?.AddMinutes(-30);
            }
            catch (ObjectNotFoundException)
            {
                // We don't insist that a run be present
            }
        }

        /// <summary>
        /// Runs one processing pass for the run whose id is command.Identifier.Id, giving every
        /// step the same CutOffDate from the request input. The ten steps run one after another in
        /// this order. An exception in any step stops the rest and no progress model is returned,
        /// but writes already issued through the English text command handler are not undone here.
        /// </summary>
        public async SYSTEM.Threading.Tasks.Task<EnglishTextSyncOrchestrationProgressModel> HandleAsync(EnglishTextSyncOrchestrationCommand<EnglishTextSyncOrchestrationProcessRequest> command,
            SYSTEM.Threading.CancellationToken cancellationToken = default)
        {
            // Shared accumulator for the whole pass. Every step appends its change models to its
            // Changes list, and EnglishTextSyncOrchestrationAddChangeAsync rejects a second model
            // of the same text type.
            var processResult = new EnglishTextSyncOrchestrationProgressModel();

            // Distributor category and region names go first. Products follow and page through
            // distributors again on their own.
            await SyncDistributorsAsync(command.Identifier.Id, command.Request.Input.CutOffDate, processResult, cancellationToken)
                .ConfigureAwait(false);

            await SyncDistributorProductsAsync(command.Identifier.Id, command.Request.Input.CutOffDate, processResult, cancellationToken)
                .ConfigureAwait(false);

            await SyncBiomarkersAsync(command.Identifier.Id, command.Request.Input.CutOffDate, processResult, cancellationToken)
                .ConfigureAwait(false);

            await SyncIndicationsAsync(command.Identifier.Id, command.Request.Input.CutOffDate, processResult, cancellationToken)
                .ConfigureAwait(false);

            await SyncEmotionalIndicationsAsync(command.Identifier.Id, command.Request.Input.CutOffDate, processResult, cancellationToken)
                .ConfigureAwait(false);

            await SyncServicesAsync(command.Identifier.Id, command.Request.Input.CutOffDate, processResult, cancellationToken)
                .ConfigureAwait(false);

            await SyncSystemsAsync(command.Identifier.Id, command.Request.Input.CutOffDate, processResult, cancellationToken)
                .ConfigureAwait(false);

            // System category options and description section options are fetched without the
            // cut-off, so every pass re-checks all of them.
            await SyncSystemCategoryOptionsAsync(command.Identifier.Id, command.Request.Input.CutOffDate, processResult, cancellationToken)
                .ConfigureAwait(false);

            await SyncDistributorProductDescriptionSectionOptionsAsync(command.Identifier.Id, command.Request.Input.CutOffDate, processResult, cancellationToken)
                .ConfigureAwait(false);

            // Notification templates are filtered on their blob modification time rather than an
            // entity modification time.
            await SyncNotificationTemplatesAsync(command.Identifier.Id, command.Request.Input.CutOffDate, processResult, cancellationToken)
                .ConfigureAwait(false);

            // Holds one change model per text type touched by the ten steps, each with its Added,
            // Updated, Removed and Skipped counts.
            return processResult;
        }

        /// <summary>
        /// Appends one text type's counters to processResult.Changes. It copies the existing list,
        /// or starts a new one when Changes is null, adds the model and assigns the copy back. Each
        /// type may appear only once per progress model. Reusing a type in a new step, or running a
        /// step twice against the same processResult, throws ObjectAlreadyExistsException naming
        /// the type and the run id.
        /// </summary>
        private void EnglishTextSyncOrchestrationAddChangeAsync(string englishTextSyncOrchestrationId,
            EnglishTextSyncOrchestrationChangeModel change,
            EnglishTextSyncOrchestrationProgressModel processResult)
        {
            var changes = processResult.Changes == null ? new List<EnglishTextSyncOrchestrationChangeModel>() : new List<EnglishTextSyncOrchestrationChangeModel>(processResult.Changes);
            // Type is the only thing compared; counts for the same type are never merged, so a
            // duplicate always fails rather than summing.
            if (changes.Any(c => c.Type == change.Type))
            {
                throw new ObjectAlreadyExistsException($"Type {change.Type} already exist in English Text Sync Run {englishTextSyncOrchestrationId}");
            }

            changes.Add(change);
            processResult.Changes = changes;
        }

        /// <summary>
        /// Collects name, description and description-section counters for distributor products.
        /// Distributors are paged without a cut-off, so every distributor is visited; the cut-off
        /// is applied to each distributor's products in
        /// SyncDistributorProductsForDistributorsAsync. The three counters are shared by all
        /// distributors and pages and reach processResult only after the last page.
        /// </summary>
        private async SYSTEM.Threading.Tasks.Task SyncDistributorProductsAsync(string englishTextSyncOrchestrationId,
            SYSTEM.DateTime? cutOffDate, EnglishTextSyncOrchestrationProgressModel processResult,
            SYSTEM.Threading.CancellationToken cancellationToken = default)
        {
            string continuationToken = null;
            var productName = new EnglishTextSyncOrchestrationChangeModel { Type = EnglishTextTypeEnum.DistributorProductName };
            var description = new EnglishTextSyncOrchestrationChangeModel { Type = EnglishTextTypeEnum.DistributorProductDescription };
            var descriptionSectionText = new EnglishTextSyncOrchestrationChangeModel { Type = EnglishTextTypeEnum.DistributorProductDescriptionSection };
            // Pages of up to 100 distributors. The loop ends only when a response has no
            // continuation token, so an empty page that carries a token still moves on to the next
            // page.
            while (true)
            {
                var result =
                    await distributorQueryHandler.HandleAsync(
                        new DistributorGetAllQuery
                        {
                            PageParameters = new ZettaVision.CloudCore.Domain.Models.PageParametersModel
                                {ContinuationToken = continuationToken, MaxItemCount = 100}
                        }, cancellationToken)
                        .ConfigureAwait(false);

                if (result.Items != null && result.Items.Any())
                {
                    foreach (var distributorModel in result.Items)
                    {
                        // Distributors are handled one at a time and awaited in sequence, all
                        // adding to the same three counters.
                        await SyncDistributorProductsForDistributorsAsync(distributorModel.Id, cutOffDate, productName, description, descriptionSectionText, cancellationToken).ConfigureAwait(false);
                    }
                }

                if (result.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = result.ContinuationToken;
            }

            // Added only after every page is done. If any page throws, none of the three counters
            // reach processResult.
            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, productName, processResult);
            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, description, processResult);
            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, descriptionSectionText, processResult);

        }

        /// <summary>
        /// Reconciles product name entries for one page of products. It computes each product's
        /// name id and fetches the stored texts for all those ids in one batch. Then it removes an
        /// entry when the product is archived or its name is null or empty, and otherwise adds or
        /// changes it. Example: one archived product with a stored entry, one new product and one
        /// unchanged product give Removed 1, Added 1 and Skipped 1.
        /// </summary>
        private async SYSTEM.Threading.Tasks.Task UpdateDistributorProductNameAsync(EnglishTextSyncOrchestrationChangeModel change,
            IEnumerable<DistributorProduct.Models.DistributorProductModel>? items,
            SYSTEM.Threading.CancellationToken cancellationToken = default)
        {
            // A null or empty page does nothing and leaves the counters untouched.
            if (items == null || !items.Any())
            {
                return;
            }

            // The id is computed here for the batch fetch and again inside the loop. Both calls
            // must yield the same id for the dictionary lookup to find the stored text.
            var ids = new List<string>(items.Select(EnglishText.EnglishTextIdCalculator.GetDistributorProductNameId));
            // ToDictionary throws ArgumentException if the fetched texts contain the same Id
            // twice, which would abort the whole pass.
            var englishTextDictionary = (await GetAllEnglishTextAsync(ids, cancellationToken).ConfigureAwait(false))?.ToDictionary(e => e.Id) ?? new Dictionary<string, EnglishTextModel>();
            foreach (var distributorProductModel in items)
            {
                var id = EnglishText.EnglishTextIdCalculator.GetDistributorProductNameId(distributorProductModel);
                var text = distributorProductModel.Name;
                // Null means no stored entry for this id. That null is what turns a remove into a
                // skip and a write into an add in the helpers below.
                var currentEnglishText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];
                if (distributorProductModel.Archived || string.IsNullOrEmpty(text))
                {
                    await RemoveEnglishTextAsync(id, currentEnglishText, change, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await AddOrChangeEnglishTextAsync(id, text, currentEnglishText, change, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Same reconciliation as the name pass, but keyed by the description id and reading
        /// Description. An archived product, or a null or empty description, removes the stored
        /// entry.
        /// </summary>
        private async SYSTEM.Threading.Tasks.Task UpdateDistributorProductDescriptionAsync(EnglishTextSyncOrchestrationChangeModel change,
            IEnumerable<DistributorProduct.Models.DistributorProductModel>? items,
            SYSTEM.Threading.CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            var ids = new List<string>(items.Select(EnglishText.EnglishTextIdCalculator.GetDistributorProductDescriptionId));
            var englishTextDictionary = (await GetAllEnglishTextAsync(ids, cancellationToken).ConfigureAwait(false))?.ToDictionary(e => e.Id) ?? new Dictionary<string, EnglishTextModel>();
            foreach (var distributorProductModel in items)
            {
                var id = EnglishText.EnglishTextIdCalculator.GetDistributorProductDescriptionId(distributorProductModel);
                var text = distributorProductModel.Description;
                var currentEnglishText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];
                if (distributorProductModel.Archived || string.IsNullOrEmpty(text))
                {
                    await RemoveEnglishTextAsync(id, currentEnglishText, change, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await AddOrChangeEnglishTextAsync(id, text, currentEnglishText, change, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Handles description sections product by product, because each product needs its own
        /// query of stored section texts before stale ones can be found.
        /// </summary>
        private async SYSTEM.Threading.Tasks.Task UpdateDistributorProductDescriptionSectionAsync(EnglishTextSyncOrchestrationChangeModel change,
            IEnumerable<DistributorProduct.Models.DistributorProductModel>? items,
            SYSTEM.Threading.CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            foreach (var distributorProductModel in items)
            {
                await UpdateDistributorProductDescriptionSectionTextAsync(change, distributorProductModel, cancellationToken).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Reconciles the description-section entries of one product in two passes. First it loads
        /// every stored section text for this distributor and product and removes those whose id no
        /// section with non-empty text produces. Then it adds, changes or skips an entry for each
        /// section that has text. Example: A has text, B is empty, and entries for A, B and C are
        /// stored; B and C are removed and A is added, updated or skipped.
        /// </summary>
        private async SYSTEM.Threading.Tasks.Task UpdateDistributorProductDescriptionSectionTextAsync(EnglishTextSyncOrchestrationChangeModel change,
            Bratalor.Lucid.Cloud.Domain.DistributorProduct.Models.DistributorProductModel item,
            SYSTEM.Threading.CancellationToken cancellationToken = default)
        {
            // The query is made with Paged set to false and no continuation handling, so only its
            // single response is used as the set of stored section texts.
            var englishTextDictionary = (await englishTextQueryHandler.HandleAsync(new EnglishText.Queries.EnglishTextGetAllQuery
            {
                Types = new List<EnglishTextTypeEnum> { EnglishTextTypeEnum.DistributorProductDescriptionSection },
                Paged = false,
                DistributorId = item.DistributorId,
                DistributorProductId = item.Id
            }, cancellationToken).ConfigureAwait(false))?.Items?.ToDictionary(t => t.Id) ?? new Dictionary<string, EnglishText.Models.EnglishTextModel>();

            // Empty-text sections are filtered out before mapping to ids, which is what makes
            // their stored entries count as stale in the removal pass.
            var sectionEnglishTextIds =
                item.DescriptionSections == null
                    ? new List<string>()
                    : item.DescriptionSections.Where(s => !string.IsNullOrEmpty(s.Text))
                        .Select(s => s.Id)
                        .Select(id => EnglishText.EnglishTextIdCalculator.GetDistributorProductDescriptionSectionId(item, id)).ToList();

            // Membership set for the stale scan; duplicate section ids collapse into one entry.
            HashSet<string> validTextIds = new HashSet<string>(sectionEnglishTextIds);

            // Removal runs before additions. Removal goes through the command handler, not the
            // dictionary, so iterating its values while removing is sound.
            if (englishTextDictionary.Any())
            {
                foreach (var englishText in englishTextDictionary.Values)
                {
                    if (!validTextIds.Contains(englishText.Id))
                    {
                        await RemoveEnglishTextAsync(englishText.Id, englishText, change, cancellationToken).ConfigureAwait(false);
                    }
                }
            }

            if (item.DescriptionSections != null && item.DescriptionSections.Any())
            {
                foreach (var descriptionSection in item.DescriptionSections)
                {
                    // An empty section is passed over without touching any counter; its stored
                    // entry, if any, was already removed above.
                    if (string.IsNullOrEmpty(descriptionSection.Text))
                    {
                        continue;
                    }
                    var id = EnglishText.EnglishTextIdCalculator.GetDistributorProductDescriptionSectionId(item, descriptionSection.Id);
                    // Lookups hit only entries from this product's own query, so a section id new
                    // to the product becomes an add.
                    var currentEnglishText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];
                    await AddOrChangeEnglishTextAsync(id, descriptionSection.Text, currentEnglishText, change, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Pages distributors modified on or after the cut-off, 100 at a time, and reconciles
        /// category and region names page by page. Both counters accumulate across pages and are
        /// added to processResult only once the last page is done.
        /// </summary>
        private async SYSTEM.Threading.Tasks.Task SyncDistributorsAsync(string englishTextSyncOrchestrationId, 
            SYSTEM.DateTime? cutOffDate, EnglishTextSyncOrchestrationProgressModel processResult, 
            SYSTEM.Threading.CancellationToken cancellationToken = default)
        {
            string continuationToken = null;
            var categoryName = new EnglishTextSyncOrchestrationChangeModel { Type = EnglishTextTypeEnum.DistributorCategoryName };
            var regionName = new EnglishTextSyncOrchestrationChangeModel { Type = EnglishTextTypeEnum.DistributorRegionName };
            while (true)
            {
                var result =
                    await distributorQueryHandler.HandleAsync(
                        new DistributorGetAllQuery
                        {
                            ModifiedOnOrAfter = cutOffDate,
                            PageParameters = new ZettaVision.CloudCore.Domain.Models.PageParametersModel
                                {ContinuationToken = continuationToken, MaxItemCount = 100}
                        }, cancellationToken)
                        .ConfigureAwait(false);

                // A null or empty page skips the updates, but its continuation token is still
                // checked below.
                if (result.Items != null && result.Items.Any())
                {
                    // Category names are handled before region names for the same page of
                    // distributors, each with its own counter.
                    await UpdateDistributorCategoryNameAsync(categoryName, result.Items, cancellationToken).ConfigureAwait(false);
                    await UpdateDistributorRegionNameAsync(regionName, result.Items, cancellationToken).ConfigureAwait(false);
                }

                if (result.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = result.ContinuationToken;
            }

            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, categoryName, processResult);
            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, regionName, processResult);
        }

        /// <summary>
        /// Reconciles category name entries one distributor at a time, with one batch fetch of
        /// stored texts for each distributor that has categories. Each id combines the category
        /// with the owning distributor's Id. An archived category, or a null or empty name, removes
        /// the entry; any other category is added or changed.
        /// </summary>
        private async SYSTEM.Threading.Tasks.Task UpdateDistributorCategoryNameAsync(EnglishTextSyncOrchestrationChangeModel change, 
            IEnumerable<Distributor.Models.DistributorModel>? items,
            SYSTEM.Threading.CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            foreach (var distributorModel in items)
            {
                // A distributor with null or no categories is passed over without touching any
                // stored entries or counters.
                if (distributorModel.Categories == null || !distributorModel.Categories.Any())
                {
                    continue;
                }

                // Ids are built per distributor, so the same category under two distributors maps
                // to two separate entries.
                var ids = new List<string>(distributorModel.Categories.Select(x => EnglishText.EnglishTextIdCalculator.GetDistributorCategoryNameId(x, distributorModel.Id)));
                var englishTextDictionary = (await GetAllEnglishTextAsync(ids, cancellationToken).ConfigureAwait(false))?.ToDictionary(e => e.Id) ?? new Dictionary<string, EnglishTextModel>();
                foreach (var distributorCategoryModel in distributorModel.Categories)
                {
                    var id = EnglishText.EnglishTextIdCalculator.GetDistributorCategoryNameId(distributorCategoryModel, distributorModel.Id);
                    var text = distributorCategoryModel.Name;
                    var currentEnglishText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];
                    if (distributorCategoryModel.Archived || string.IsNullOrEmpty(text))
                    {
                        await RemoveEnglishTextAsync(id, currentEnglishText, change, cancellationToken).ConfigureAwait(false);
                    }
                    else
                    {
                        await AddOrChangeEnglishTextAsync(id, text, currentEnglishText, change, cancellationToken).ConfigureAwait(false);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors the category pass for Regions, with region ids built from each region and the
        /// distributor's Id, and with its own counter.
        /// </summary>
        private async SYSTEM.Threading.Tasks.Task UpdateDistributorRegionNameAsync(EnglishTextSyncOrchestrationChangeModel change,
            IEnumerable<Distributor.Models.DistributorModel>? items,
            SYSTEM.Threading.CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            foreach (var distributorModel in items)
            {
                // A distributor without regions is skipped entirely, so no stored region entries
                // of that distributor are removed here.
                if (distributorModel.Regions == null || !distributorModel.Regions.Any())
                {
                    continue;
                }

                var ids = new List<string>(distributorModel.Regions.Select(x => EnglishText.EnglishTextIdCalculator.GetDistributorRegionNameId(x, distributorModel.Id)));
                var englishTextDictionary = (await GetAllEnglishTextAsync(ids, cancellationToken).ConfigureAwait(false))?.ToDictionary(e => e.Id) ?? new Dictionary<string, EnglishTextModel>();
                foreach (var distributorRegionModel in distributorModel.Regions)
                {
                    var id = EnglishText.EnglishTextIdCalculator.GetDistributorRegionNameId(distributorRegionModel, distributorModel.Id);
                    var text = distributorRegionModel.Name;
                    var currentEnglishText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];
                    if (distributorRegionModel.Archived || string.IsNullOrEmpty(text))
                    {
                        await RemoveEnglishTextAsync(id, currentEnglishText, change, cancellationToken).ConfigureAwait(false);
                    }
                    else
                    {
                        await AddOrChangeEnglishTextAsync(id, text, currentEnglishText, change, cancellationToken).ConfigureAwait(false);
                    }
                }
            }
        }

        /// <summary>
        /// Pages biomarkers modified since the cut-off and reconciles their names and descriptions.
        /// Paging and counter handling match SyncDistributorsAsync: 100 per page, and the counters
        /// are added after the last page.
        /// </summary>
        private async SYSTEM.Threading.Tasks.Task SyncBiomarkersAsync(string englishTextSyncOrchestrationId, SYSTEM.DateTime? cutOffDate, EnglishTextSyncOrchestrationProgressModel processResult, SYSTEM.Threading.CancellationToken cancellationToken = default)
        {
            string continuationToken = null;
            var name = new EnglishTextSyncOrchestrationChangeModel { Type = EnglishTextTypeEnum.BiomarkerName };
            var description = new EnglishTextSyncOrchestrationChangeModel { Type = EnglishTextTypeEnum.BiomarkerDescription };
            while (true)
            {
                var result =
                    await biomarkerQueryHandler.HandleAsync(
                        new BiomarkerGetAllQuery
                        {
                            ModifiedOnOrAfter = cutOffDate,
                            PageParameters = new ZettaVision.CloudCore.Domain.Models.PageParametersModel
                                {ContinuationToken = continuationToken, MaxItemCount = 100}
                        }, cancellationToken)
                        .ConfigureAwait(false);

                if (result.Items != null && result.Items.Any())
                {
                    await UpdateBiomarkerNameAsync(name, result.Items, cancellationToken).ConfigureAwait(false);
                    await UpdateBiomarkerDescriptionAsync(description, result.Items, cancellationToken).ConfigureAwait(false);
                }

                if (result.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = result.ContinuationToken;
            }

            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, name, processResult);
            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, description, processResult);
        }

        /// <summary>
        /// Reconciles biomarker name entries for one page. There is no Archived check here, so only
        /// a null or empty name removes the stored entry.
        /// </summary>
        private async SYSTEM.Threading.Tasks.Task UpdateBiomarkerNameAsync(EnglishTextSyncOrchestrationChangeModel change, IEnumerable<Biomarker.Models.BiomarkerModel>? items,
            SYSTEM.Threading.CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            var ids = new List<string>(items.Select(EnglishText.EnglishTextIdCalculator.GetBiomarkerNameId));
            var englishTextDictionary = (await GetAllEnglishTextAsync(ids, cancellationToken).ConfigureAwait(false))?.ToDictionary(e => e.Id) ?? new Dictionary<string, EnglishTextModel>();
            foreach (var biomarkerModel in items)
            {
                var id = EnglishText.EnglishTextIdCalculator.GetBiomarkerNameId(biomarkerModel);
                var text = biomarkerModel.Name;
                var currentEnglishText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];
				if (string.IsNullOrEmpty(text))
                {
                    await RemoveEnglishTextAsync(id, currentEnglishText, change, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await AddOrChangeEnglishTextAsync(id, text, currentEnglishText, change, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Same as the biomarker name pass, keyed by the description id and reading Description;
        /// only a null or empty description removes the entry.
        /// </summary>
        private async SYSTEM.Threading.Tasks.Task UpdateBiomarkerDescriptionAsync(
            EnglishTextSyncOrchestrationChangeModel change, IEnumerable<Biomarker.Models.BiomarkerModel>? items,
            SYSTEM.Threading.CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            var ids = new List<string>(items.Select(EnglishText.EnglishTextIdCalculator.GetBiomarkerDescriptionId));
            var englishTextDictionary = (await GetAllEnglishTextAsync(ids, cancellationToken).ConfigureAwait(false))?.ToDictionary(e => e.Id) ?? new Dictionary<string, EnglishTextModel>();
            foreach (var biomarkerModel in items)
            {
                var id = EnglishText.EnglishTextIdCalculator.GetBiomarkerDescriptionId(biomarkerModel);
                var text = biomarkerModel.Description;
                var currentEnglishText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];
                if (string.IsNullOrEmpty(text))
                {
                    await RemoveEnglishTextAsync(id, currentEnglishText, change, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await AddOrChangeEnglishTextAsync(id, text, currentEnglishText, change, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Pages indications modified since the cut-off, 100 at a time, and reconciles names and
        /// descriptions. The two counters are added to processResult after the last page.
        /// </summary>
        private async SYSTEM.Threading.Tasks.Task SyncIndicationsAsync(string englishTextSyncOrchestrationId, SYSTEM.DateTime? cutOffDate, EnglishTextSyncOrchestrationProgressModel processResult, SYSTEM.Threading.CancellationToken cancellationToken = default)
        {
            string continuationToken = null;
            var name = new EnglishTextSyncOrchestrationChangeModel { Type = EnglishTextTypeEnum.IndicationName };
            var description = new EnglishTextSyncOrchestrationChangeModel { Type = EnglishTextTypeEnum.IndicationDescription };
            while (true)
            {
                var result =
                    await indicationQueryHandler.HandleAsync(
                        new IndicationGetAllQuery
                        {
                            ModifiedOnOrAfter = cutOffDate,
                            PageParameters = new ZettaVision.CloudCore.Domain.Models.PageParametersModel
                                {ContinuationToken = continuationToken, MaxItemCount = 100}
                        }, cancellationToken)
                        .ConfigureAwait(false);

                if (result.Items != null && result.Items.Any())
                {
                    await UpdateIndicationNameAsync(name, result.Items, cancellationToken).ConfigureAwait(false);
                    await UpdateIndicationDescriptionAsync(description, result.Items, cancellationToken).ConfigureAwait(false);
                }

                if (result.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = result.ContinuationToken;
            }

            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, name, processResult);
            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, description, processResult);
        }

        /// <summary>
        /// Reconciles indication name entries for one page. Only a null or empty name leads to
        /// removal; everything else is added, updated or skipped.
        /// </summary>
        private async SYSTEM.Threading.Tasks.Task UpdateIndicationNameAsync(
            EnglishTextSyncOrchestrationChangeModel change, IEnumerable<Indication.Models.IndicationModel>? items,
            SYSTEM.Threading.CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            var ids = new List<string>(items.Select(EnglishText.EnglishTextIdCalculator.GetIndicationNameId));
            var englishTextDictionary = (await GetAllEnglishTextAsync(ids, cancellationToken).ConfigureAwait(false))?.ToDictionary(e => e.Id) ?? new Dictionary<string, EnglishTextModel>();
            foreach (var indicationModel in items)
            {
                var id = EnglishText.EnglishTextIdCalculator.GetIndicationNameId(indicationModel);
                var text = indicationModel.Name;
                var currentEnglishText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];
                if (string.IsNullOrEmpty(text))
                {
                    await RemoveEnglishTextAsync(id, currentEnglishText, change, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await AddOrChangeEnglishTextAsync(id, text, currentEnglishText, change, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Reconciles indication description entries for one page, removing the entry only when
        /// Description is null or empty.
        /// </summary>
        private async SYSTEM.Threading.Tasks.Task UpdateIndicationDescriptionAsync(
            EnglishTextSyncOrchestrationChangeModel change, IEnumerable<Indication.Models.IndicationModel>? items,
            SYSTEM.Threading.CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            var ids = new List<string>(items.Select(EnglishText.EnglishTextIdCalculator.GetIndicationDescriptionId));
            var englishTextDictionary = (await GetAllEnglishTextAsync(ids, cancellationToken).ConfigureAwait(false))?.ToDictionary(e => e.Id) ?? new Dictionary<string, EnglishTextModel>();
            foreach (var indicationModel in items)
            {
                var id = EnglishText.EnglishTextIdCalculator.GetIndicationDescriptionId(indicationModel);
                var text = indicationModel.Description;
                var currentEnglishText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];
                if (string.IsNullOrEmpty(text))
                {
                    await RemoveEnglishTextAsync(id, currentEnglishText, change, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await AddOrChangeEnglishTextAsync(id, text, currentEnglishText, change, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Pages emotional indications modified since the cut-off and reconciles names and
        /// descriptions, adding both counters after the final page.
        /// </summary>
        private async SYSTEM.Threading.Tasks.Task SyncEmotionalIndicationsAsync(string englishTextSyncOrchestrationId, 
            SYSTEM.DateTime? cutOffDate, EnglishTextSyncOrchestrationProgressModel processResult, SYSTEM.Threading.CancellationToken cancellationToken = default)
        {
            string continuationToken = null;
            var name = new EnglishTextSyncOrchestrationChangeModel { Type = EnglishTextTypeEnum.EmotionalIndicationName };
            var description = new EnglishTextSyncOrchestrationChangeModel { Type = EnglishTextTypeEnum.EmotionalIndicationDescription };
            while (true)
            {
                var result =
                    await emotionalIndicationQueryHandler.HandleAsync(new EmotionalIndicationGetAllQuery
                    {
                        ModifiedOnOrAfter = cutOffDate,
                        PageParameters = new ZettaVision.CloudCore.Domain.Models.PageParametersModel
                        { ContinuationToken = continuationToken, MaxItemCount = 100 }
                    }, cancellationToken).ConfigureAwait(false);

                if (result.Items != null && result.Items.Any())
                {
                    await UpdateEmotionalIndicationNameAsync(name, result.Items, cancellationToken).ConfigureAwait(false);
                    await UpdateEmotionalIndicationDescriptionAsync(description, result.Items, cancellationToken).ConfigureAwait(false);
                }

                if (result.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = result.ContinuationToken;
            }

            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, name, processResult);
            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, description, processResult);
        }

        /// <summary>
        /// Reconciles emotional indication name entries for one page; a null or empty name is the
        /// only removal trigger.
        /// </summary>
        private async SYSTEM.Threading.Tasks.Task UpdateEmotionalIndicationNameAsync(
            EnglishTextSyncOrchestrationChangeModel change, IEnumerable<EmotionalIndication.Models.EmotionalIndicationModel>? items,
            SYSTEM.Threading.CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            var ids = new List<string>(items.Select(EnglishText.EnglishTextIdCalculator.GetEmotionalIndicationNameId));
            var englishTextDictionary = (await GetAllEnglishTextAsync(ids, cancellationToken).ConfigureAwait(false))?.ToDictionary(e => e.Id) ?? new Dictionary<string, EnglishTextModel>();
            foreach (var emotionalIndicationModel in items)
            {
                var id = EnglishText.EnglishTextIdCalculator.GetEmotionalIndicationNameId(emotionalIndicationModel);
                var text = emotionalIndicationModel.Name;
                var currentEnglishText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];
                if (string.IsNullOrEmpty(text))
                {
                    await RemoveEnglishTextAsync(id, currentEnglishText, change, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await AddOrChangeEnglishTextAsync(id, text, currentEnglishText, change, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Reconciles emotional indication description entries for one page, removing an entry only
        /// for a null or empty Description.
        /// </summary>
        private async SYSTEM.Threading.Tasks.Task UpdateEmotionalIndicationDescriptionAsync(
            EnglishTextSyncOrchestrationChangeModel change, IEnumerable<EmotionalIndication.Models.EmotionalIndicationModel>? items,
            SYSTEM.Threading.CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            var ids = new List<string>(items.Select(EnglishText.EnglishTextIdCalculator.GetEmotionalIndicationDescriptionId));
            var englishTextDictionary = (await GetAllEnglishTextAsync(ids, cancellationToken).ConfigureAwait(false))?.ToDictionary(e => e.Id) ?? new Dictionary<string, EnglishTextModel>();
            foreach (var emotionalIndicationModel in items)
            {
                var id = EnglishText.EnglishTextIdCalculator.GetEmotionalIndicationDescriptionId(emotionalIndicationModel);
                var text = emotionalIndicationModel.Description;
                var currentEnglishText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];
                if (string.IsNullOrEmpty(text))
                {
                    await RemoveEnglishTextAsync(id, currentEnglishText, change, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await AddOrChangeEnglishTextAsync(id, text, currentEnglishText, change, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Pages services modified since the cut-off, 100 at a time, and reconciles names and
        /// descriptions, adding both counters once paging ends.
        /// </summary>
        private async SYSTEM.Threading.Tasks.Task SyncServicesAsync(string englishTextSyncOrchestrationId, 
            SYSTEM.DateTime? cutOffDate, EnglishTextSyncOrchestrationProgressModel processResult, SYSTEM.Threading.CancellationToken cancellationToken = default)
        {
            string continuationToken = null;
            var name = new EnglishTextSyncOrchestrationChangeModel { Type = EnglishTextTypeEnum.ServiceName };
            var description = new EnglishTextSyncOrchestrationChangeModel { Type = EnglishTextTypeEnum.ServiceDescription };
            while (true)
            {
                var result =
                    await serviceQueryHandler.HandleAsync(new ServiceGetAllQuery
                    {
                        ModifiedOnOrAfter = cutOffDate,
                        PageParameters = new ZettaVision.CloudCore.Domain.Models.PageParametersModel
                        { ContinuationToken = continuationToken, MaxItemCount = 100 }
                    }, cancellationToken).ConfigureAwait(false);

                if (result.Items != null && result.Items.Any())
                {
                    await UpdateServiceNameAsync(name, result.Items, cancellationToken).ConfigureAwait(false);
                    await UpdateServiceDescriptionAsync(description, result.Items, cancellationToken).ConfigureAwait(false);
                }

                if (result.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = result.ContinuationToken;
            }

            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, name, processResult);
            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, description, processResult);
        }

        /// <summary>
        /// Reconciles service name entries for one page; with no Archived check, only a null or
        /// empty name removes the stored text.
        /// </summary>
        private async SYSTEM.Threading.Tasks.Task UpdateServiceNameAsync(
            EnglishTextSyncOrchestrationChangeModel change, IEnumerable<Service.Models.ServiceModel>? items,
            SYSTEM.Threading.CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            var ids = new List<string>(items.Select(EnglishText.EnglishTextIdCalculator.GetServiceNameId));
            var englishTextDictionary = (await GetAllEnglishTextAsync(ids, cancellationToken).ConfigureAwait(false))?.ToDictionary(e => e.Id) ?? new Dictionary<string, EnglishTextModel>();
            foreach (var serviceModel in items)
            {
                var id = EnglishText.EnglishTextIdCalculator.GetServiceNameId(serviceModel);
                var text = serviceModel.Name;
                var currentEnglishText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];
                if (string.IsNullOrEmpty(text))
                {
                    await RemoveEnglishTextAsync(id, currentEnglishText, change, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await AddOrChangeEnglishTextAsync(id, text, currentEnglishText, change, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Reconciles service description entries for one page, removing only when Description is
        /// null or empty.
        /// </summary>
        private async SYSTEM.Threading.Tasks.Task UpdateServiceDescriptionAsync(
            EnglishTextSyncOrchestrationChangeModel change, IEnumerable<Service.Models.ServiceModel>? items,
            SYSTEM.Threading.CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            var ids = new List<string>(items.Select(EnglishText.EnglishTextIdCalculator.GetServiceDescriptionId));
            var englishTextDictionary = (await GetAllEnglishTextAsync(ids, cancellationToken).ConfigureAwait(false))?.ToDictionary(e => e.Id) ?? new Dictionary<string, EnglishTextModel>();
            foreach (var serviceModel in items)
            {
                var id = EnglishText.EnglishTextIdCalculator.GetServiceDescriptionId(serviceModel);
                var text = serviceModel.Description;
                var currentEnglishText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];
                if (string.IsNullOrEmpty(text))
                {
                    await RemoveEnglishTextAsync(id, currentEnglishText, change, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await AddOrChangeEnglishTextAsync(id, text, currentEnglishText, change, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Pages systems modified since the cut-off and reconciles names and descriptions, adding
        /// both counters after the last page.
        /// </summary>
        private async SYSTEM.Threading.Tasks.Task SyncSystemsAsync(string englishTextSyncOrchestrationId,
            SYSTEM.DateTime? cutOffDate, EnglishTextSyncOrchestrationProgressModel processResult,
            SYSTEM.Threading.CancellationToken cancellationToken = default)
        {
            string continuationToken = null;
            var name = new EnglishTextSyncOrchestrationChangeModel { Type = EnglishTextTypeEnum.SystemName };
            var description = new EnglishTextSyncOrchestrationChangeModel { Type = EnglishTextTypeEnum.SystemDescription };
            while (true)
            {
                var result =
                    await systemQueryHandler.HandleAsync(new SystemGetAllQuery
                    {
                        ModifiedOnOrAfter = cutOffDate,
                        PageParameters = new ZettaVision.CloudCore.Domain.Models.PageParametersModel
                        { ContinuationToken = continuationToken, MaxItemCount = 100 }
                    }, cancellationToken).ConfigureAwait(false);

                if (result.Items != null && result.Items.Any())
                {
                    await UpdateSystemNameAsync(name, result.Items, cancellationToken).ConfigureAwait(false);
                    await UpdateSystemDescriptionAsync(description, result.Items, cancellationToken).ConfigureAwait(false);
                }

                if (result.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = result.ContinuationToken;
            }

            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, name, processResult);
            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, description, processResult);
        }

        /// <summary>
        /// Reconciles system name entries for one page; a null or empty name removes the entry, and
        /// any other name is added, updated or skipped.
        /// </summary>
        private async SYSTEM.Threading.Tasks.Task UpdateSystemNameAsync(
            EnglishTextSyncOrchestrationChangeModel change, IEnumerable<System.Models.SystemModel>? items,
            SYSTEM.Threading.CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            var ids = new List<string>(items.Select(EnglishText.EnglishTextIdCalculator.GetSystemNameId));
            var englishTextDictionary = (await GetAllEnglishTextAsync(ids, cancellationToken).ConfigureAwait(false))?.ToDictionary(e => e.Id) ?? new Dictionary<string, EnglishTextModel>();
            foreach (var systemModel in items)
            {
                var id = EnglishText.EnglishTextIdCalculator.GetSystemNameId(systemModel);
                var text = systemModel.Name;
                var currentEnglishText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];
                if (string.IsNullOrEmpty(text))
                {
                    await RemoveEnglishTextAsync(id, currentEnglishText, change, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await AddOrChangeEnglishTextAsync(id, text, currentEnglishText, change, cancellationToken).ConfigureAwait(false);
                }
            }
        }
		
        /// <summary>
        /// Reconciles system description entries for one page, keyed by the description id; only a
        /// null or empty Description removes.
        /// </summary>
        private async SYSTEM.Threading.Tasks.Task UpdateSystemDescriptionAsync(
            EnglishTextSyncOrchestrationChangeModel change, IEnumerable<System.Models.SystemModel>? items,
            SYSTEM.Threading.CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            var ids = new List<string>(items.Select(EnglishText.EnglishTextIdCalculator.GetSystemDescriptionId));
            var englishTextDictionary = (await GetAllEnglishTextAsync(ids, cancellationToken).ConfigureAwait(false))?.ToDictionary(e => e.Id) ?? new Dictionary<string, EnglishTextModel>();
            foreach (var systemModel in items)
            {
                var id = EnglishText.EnglishTextIdCalculator.GetSystemDescriptionId(systemModel);
                var text = systemModel.Description;
                var currentEnglishText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];
                if (string.IsNullOrEmpty(text))
                {
                    await RemoveEnglishTextAsync(id, currentEnglishText, change, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await AddOrChangeEnglishTextAsync(id, text, currentEnglishText, change, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Fetches every system category option in one query that returns the items directly, with
        /// no paging and no cut-off. The counter is added even when nothing comes back, so the type
        /// always appears in processResult, with whatever counts it started with.
        /// </summary>
        private async SYSTEM.Threading.Tasks.Task SyncSystemCategoryOptionsAsync(string englishTextSyncOrchestrationId,
            SYSTEM.DateTime? cutOffDate, EnglishTextSyncOrchestrationProgressModel processResult,
            SYSTEM.Threading.CancellationToken cancellationToken = default)
        {
            var name = new EnglishTextSyncOrchestrationChangeModel { Type = EnglishTextTypeEnum.SystemCategoryOptionName };
            var items =
                await systemCategoryOptionQueryHandler.HandleAsync(new SystemCategoryOption.Queries.SystemCategoryOptionGetAllQuery(), cancellationToken).ConfigureAwait(false);
            if(items != null && items.Any())
            {
                await UpdateSystemCategoryOptionNameAsync(name, items, cancellationToken).ConfigureAwait(false);
            }

            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, name, processResult);
        }

        /// <summary>
        /// Reconciles system category option name entries. Only a null or empty name removes an
        /// entry; there is no Archived check.
        /// </summary>
        private async SYSTEM.Threading.Tasks.Task UpdateSystemCategoryOptionNameAsync(
            EnglishTextSyncOrchestrationChangeModel change, IEnumerable<SystemCategoryOption.Models.SystemCategoryOptionModel>? items,
            SYSTEM.Threading.CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            var ids = new List<string>(items.Select(EnglishText.EnglishTextIdCalculator.GetSystemCategoryOptionNameId));
            var englishTextDictionary = (await GetAllEnglishTextAsync(ids, cancellationToken).ConfigureAwait(false))?.ToDictionary(e => e.Id) ?? new Dictionary<string, EnglishTextModel>();
            foreach (var systemCategoryOptionModel in items)
            {
                var id = EnglishText.EnglishTextIdCalculator.GetSystemCategoryOptionNameId(systemCategoryOptionModel);
                var text = systemCategoryOptionModel.Name;
                var currentEnglishText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];
                if (string.IsNullOrEmpty(text))
                {
                    await RemoveEnglishTextAsync(id, currentEnglishText, change, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await AddOrChangeEnglishTextAsync(id, text, currentEnglishText, change, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Fetches every description section option in one query without the cut-off, reconciles
        /// their names, and always adds the counter.
        /// </summary>
        private async SYSTEM.Threading.Tasks.Task SyncDistributorProductDescriptionSectionOptionsAsync(string englishTextSyncOrchestrationId,
            SYSTEM.DateTime? cutOffDate, EnglishTextSyncOrchestrationProgressModel processResult,
            SYSTEM.Threading.CancellationToken cancellationToken = default)
        {
            var name = new EnglishTextSyncOrchestrationChangeModel { Type = EnglishTextTypeEnum.DistributorProductDescriptionSectionOptionName };
            var items =
                await distributorProductDescriptionSectionOptionQueryHandler.HandleAsync(new DistributorProductDescriptionSectionOption.Queries.DistributorProductDescriptionSectionOptionGetAllQuery(), cancellationToken).ConfigureAwait(false);
            if (items != null && items.Any())
            {
                await UpdateDistributorProductDescriptionSectionOptionsNameAsync(name, items, cancellationToken).ConfigureAwait(false);
            }

            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, name, processResult);
        }

        /// <summary>
        /// Reconciles section option name entries. An archived option, or a null or empty name,
        /// removes the stored entry; any other option is added or changed.
        /// </summary>
        private async SYSTEM.Threading.Tasks.Task UpdateDistributorProductDescriptionSectionOptionsNameAsync(
            EnglishTextSyncOrchestrationChangeModel change, IEnumerable<DistributorProductDescriptionSectionOption.Models.DistributorProductDescriptionSectionOptionModel>? items,
            SYSTEM.Threading.CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            var ids = new List<string>(items.Select(EnglishText.EnglishTextIdCalculator.GetDistributorProductDescriptionSectionOptionNameId));
            var englishTextDictionary = (await GetAllEnglishTextAsync(ids, cancellationToken).ConfigureAwait(false))?.ToDictionary(e => e.Id) ?? new Dictionary<string, EnglishTextModel>();
            foreach (var distributorProductDescriptionSectionOptionModel in items)
            {
                var id = EnglishText.EnglishTextIdCalculator.GetDistributorProductDescriptionSectionOptionNameId(distributorProductDescriptionSectionOptionModel);
                var text = distributorProductDescriptionSectionOptionModel.Name;
                var currentEnglishText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];
                if (distributorProductDescriptionSectionOptionModel.Archived || string.IsNullOrEmpty(text))
                {
                    await RemoveEnglishTextAsync(id, currentEnglishText, change, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await AddOrChangeEnglishTextAsync(id, text, currentEnglishText, change, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Writes one entry and bumps exactly one counter. It counts Added when nothing is stored
        /// and Updated when the stored Text differs under C#'s ordinal, case-sensitive string
        /// comparison. Otherwise, with no write, it counts Skipped. Example: stored Heart against
        /// new heart counts as Updated.
        /// </summary>
        private async SYSTEM.Threading.Tasks.Task AddOrChangeEnglishTextAsync(string id, string text, EnglishTextModel? currentEnglishText,
            EnglishTextSyncOrchestrationChangeModel change,
            SYSTEM.Threading.CancellationToken cancellationToken = default)
        {
            // Callers reach this only with non-empty text; the validator receives the parameter
            // name for any error it raises.
            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(text, nameof(text));
            if (currentEnglishText == null)
            {
                // The new entry takes its type from the change model, so each counter's Type also
                // labels the texts it creates.
                await englishTextCommandHandler.HandleAsync(new EnglishTextCommand<EnglishTextAddRequest>(
                    new EnglishText.Commands.EnglishTextIdentifier(id),
                    new EnglishTextAddRequest { Text = text, Type = change.Type },
                    null), cancellationToken).ConfigureAwait(false);
                change.Added += 1;
            }
            else if (currentEnglishText.Text != text)
            {
                // A change sends the stored ETag along with the id, whereas add and remove send
                // only the id.
                await englishTextCommandHandler.HandleAsync(new EnglishTextCommand<EnglishTextChangeRequest>(
                    new EnglishText.Commands.EnglishTextIdentifier(id, currentEnglishText.ETag),
                    new EnglishTextChangeRequest { Text = text },
                    null), cancellationToken).ConfigureAwait(false);
                change.Updated += 1;
            }
            else
            {
                change.Skipped += 1;
            }
        }

        /// <summary>
        /// Deletes the stored entry when one was found and counts Removed. When nothing is stored
        /// it only counts Skipped, so an item that was never stored costs no write.
        /// </summary>
        private async SYSTEM.Threading.Tasks.Task RemoveEnglishTextAsync(string id,
            EnglishTextModel? currentEnglishText,
            EnglishTextSyncOrchestrationChangeModel change,
            SYSTEM.Threading.CancellationToken cancellationToken = default)
        {
            if (currentEnglishText == null)
            {
                change.Skipped += 1;
            }
            else
            {
                await englishTextCommandHandler.HandleAsync(new EnglishTextCommand<EnglishTextRemoveRequest>(
                    new EnglishText.Commands.EnglishTextIdentifier(id),
                    new EnglishTextRemoveRequest(),
                    null), cancellationToken).ConfigureAwait(false);

                change.Removed += 1;
            }
        }

        /// <summary>
        /// Fetches stored English texts for the given ids. It queries one chunk at a time from
        /// ChunkBy, called with a size of 100, and follows continuation tokens within each chunk.
        /// Results from all chunks are concatenated into one list, and an id with no stored entry
        /// simply adds nothing. Null or empty input returns an empty list without any query.
        /// </summary>
        private async SYSTEM.Threading.Tasks.Task<IEnumerable<EnglishTextModel>> GetAllEnglishTextAsync(IEnumerable<string>? ids,
            SYSTEM.Threading.CancellationToken cancellationToken = default)
        {
            var list = new List<EnglishTextModel>();
            if (ids == null || !ids.Any())
            {
                return list;
            }

            // Chunks are queried one after another, so one call with 250 ids makes at least three
            // queries.
            foreach (var chunk in ZettaVision.CloudCore.Domain.Chunker.ChunkBy(ids, 100))
            {
                string continuationToken = null;
                while (true)
                {
                    // No MaxItemCount is set here, so the page size within a chunk is left to the
                    // query handler.
                    var result = await englishTextQueryHandler
                        .HandleAsync(new EnglishTextGetAllQuery
                        {
                            Ids = chunk,
                            PageParameters = new ZettaVision.CloudCore.Domain.Models.PageParametersModel
                            { 
                                ContinuationToken = continuationToken
                            }
                        }, cancellationToken).ConfigureAwait(false);

                    if (result.Items != null && result.Items.Any())
                    {
                        list.AddRange(result.Items);
                    }

                    // A missing continuation token ends this chunk and moves on to the next one.
                    if (result.ContinuationToken == null)
                    {
                        break;
                    }

                    continuationToken = result.ContinuationToken;
                }
            }

            return list;
        }

        /// <summary>
        /// Pages one distributor's products modified since the cut-off, 100 at a time, and runs the
        /// name, description and section passes on each page in that order. The counters passed in
        /// are shared across distributors, so their totals cover all distributors combined; the
        /// caller adds them to processResult.
        /// </summary>
        private async SYSTEM.Threading.Tasks.Task SyncDistributorProductsForDistributorsAsync(string distributorId, SYSTEM.DateTime? cutOffDate,
            EnglishTextSyncOrchestrationChangeModel productName, EnglishTextSyncOrchestrationChangeModel description,
            EnglishTextSyncOrchestrationChangeModel descriptionSectionText,
            SYSTEM.Threading.CancellationToken cancellationToken = default)
        {
            string continuationToken = null;
            while (true)
            {
                var productsResult =
                    await distributorProductQueryHandler.HandleAsync(new DistributorProductGetAllQuery
                    {
                        DistributorId = distributorId,
                        ModifiedOnOrAfter = cutOffDate,
                        PageParameters = new ZettaVision.CloudCore.Domain.Models.PageParametersModel
                            {ContinuationToken = continuationToken, MaxItemCount = 100}
                    }, cancellationToken).ConfigureAwait(false);

                // A null or empty page runs no pass, but paging continues while a continuation
                // token is returned.
                if (productsResult.Items != null && productsResult.Items.Any())
                {
                    await UpdateDistributorProductNameAsync(productName, productsResult.Items, cancellationToken).ConfigureAwait(false);
                    await UpdateDistributorProductDescriptionAsync(description, productsResult.Items, cancellationToken).ConfigureAwait(false);

                    // The section pass queries stored texts per product, unlike the batched name
                    // and description passes before it.
                    await UpdateDistributorProductDescriptionSectionAsync(descriptionSectionText, productsResult.Items, cancellationToken).ConfigureAwait(false);
                }

                if (productsResult.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = productsResult.ContinuationToken;

            }
        }

        /// <summary>
        /// Pages notification templates whose blob was modified since the cut-off and reconciles
        /// subject, body and HTML body entries. The three counters are added to processResult after
        /// the last page.
        /// </summary>
        private async SYSTEM.Threading.Tasks.Task SyncNotificationTemplatesAsync(string englishTextSyncOrchestrationId, SYSTEM.DateTime? cutOffDate, EnglishTextSyncOrchestrationProgressModel processResult,
            SYSTEM.Threading.CancellationToken cancellationToken = default)
        {
            string continuationToken = null;
            var subjectChange = new EnglishTextSyncOrchestrationChangeModel { Type = EnglishTextTypeEnum.NotificationTemplateSubject };
            var bodyChange = new EnglishTextSyncOrchestrationChangeModel { Type = EnglishTextTypeEnum.NotificationTemplateBody };
            var htmlBodyChange = new EnglishTextSyncOrchestrationChangeModel { Type = EnglishTextTypeEnum.NotificationTemplateHtmlBody };
            while (true)
            {
                var result =
                    await notificationTemplateQueryHandler.HandleAsync(new NotificationTemplateGetAllQuery
                    {
                        BlobModifiedOnOrAfter = cutOffDate,
                        PageParameters = new ZettaVision.CloudCore.Domain.Models.PageParametersModel
                        { ContinuationToken = continuationToken, MaxItemCount = 100 }
                    }, cancellationToken).ConfigureAwait(false);

                if (result.Items != null && result.Items.Any())
                {
                    // The three passes run in sequence on the same page, each with its own batch
                    // fetch and counter.
                    await UpdateNotificationTemplateSubjectsAsync(subjectChange, result.Items, cancellationToken).ConfigureAwait(false);
                    await UpdateNotificationTemplateBodiesAsync(bodyChange, result.Items, cancellationToken).ConfigureAwait(false);
                    await UpdateNotificationTemplateHtmlBodiesAsync(htmlBodyChange, result.Items, cancellationToken).ConfigureAwait(false);
                }

                if (result.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = result.ContinuationToken;
            }

            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, subjectChange, processResult);
            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, bodyChange, processResult);
            EnglishTextSyncOrchestrationAddChangeAsync(englishTextSyncOrchestrationId, htmlBodyChange, processResult);
        }

        /// <summary>
        /// Reconciles subject entries for one page of templates. An archived template, or a null or
        /// empty Subject, removes the stored entry.
        /// </summary>
        private async SYSTEM.Threading.Tasks.Task UpdateNotificationTemplateSubjectsAsync(
            EnglishTextSyncOrchestrationChangeModel change, IEnumerable<NotificationTemplate.Models.NotificationTemplateModel>? items,
            SYSTEM.Threading.CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            var ids = new List<string>(items.Select(EnglishText.EnglishTextIdCalculator.GetNotificationTemplateSubjectId));
            var englishTextDictionary = (await GetAllEnglishTextAsync(ids, cancellationToken).ConfigureAwait(false))?.ToDictionary(e => e.Id) ?? new Dictionary<string, EnglishTextModel>();
            foreach (var notificationTemplateModel in items)
            {
                var id = EnglishText.EnglishTextIdCalculator.GetNotificationTemplateSubjectId(notificationTemplateModel);
                var text = notificationTemplateModel.Subject;
                var currentEnglishText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];
                if (notificationTemplateModel.Archived || string.IsNullOrEmpty(text))
                {
                    await RemoveEnglishTextAsync(id, currentEnglishText, change, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await AddOrChangeEnglishTextAsync(id, text, currentEnglishText, change, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Reconciles plain body entries, removing when the template is archived or Body is null or
        /// empty.
        /// </summary>
        private async SYSTEM.Threading.Tasks.Task UpdateNotificationTemplateBodiesAsync(
            EnglishTextSyncOrchestrationChangeModel change, IEnumerable<NotificationTemplate.Models.NotificationTemplateModel>? items,
            SYSTEM.Threading.CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            var ids = new List<string>(items.Select(EnglishText.EnglishTextIdCalculator.GetNotificationTemplateBodyId));
            var englishTextDictionary = (await GetAllEnglishTextAsync(ids, cancellationToken).ConfigureAwait(false))?.ToDictionary(e => e.Id) ?? new Dictionary<string, EnglishTextModel>();
            foreach (var notificationTemplateModel in items)
            {
                var id = EnglishText.EnglishTextIdCalculator.GetNotificationTemplateBodyId(notificationTemplateModel);
                var text = notificationTemplateModel.Body;
                var currentEnglishText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];
                if (notificationTemplateModel.Archived || string.IsNullOrEmpty(text))
                {
                    await RemoveEnglishTextAsync(id, currentEnglishText, change, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await AddOrChangeEnglishTextAsync(id, text, currentEnglishText, change, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Reconciles HTML body entries, removing when the template is archived or HtmlBody is null
        /// or empty; otherwise it adds, updates or skips.
        /// </summary>
        private async SYSTEM.Threading.Tasks.Task UpdateNotificationTemplateHtmlBodiesAsync(
            EnglishTextSyncOrchestrationChangeModel change, IEnumerable<NotificationTemplate.Models.NotificationTemplateModel>? items,
            SYSTEM.Threading.CancellationToken cancellationToken = default)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            var ids = new List<string>(items.Select(EnglishText.EnglishTextIdCalculator.GetNotificationTemplateHtmlBodyId));
            var englishTextDictionary = (await GetAllEnglishTextAsync(ids, cancellationToken).ConfigureAwait(false))?.ToDictionary(e => e.Id) ?? new Dictionary<string, EnglishTextModel>();
            foreach (var notificationTemplateModel in items)
            {
                var id = EnglishText.EnglishTextIdCalculator.GetNotificationTemplateHtmlBodyId(notificationTemplateModel);
                var text = notificationTemplateModel.HtmlBody;
                var currentEnglishText = !englishTextDictionary.ContainsKey(id) ? null : englishTextDictionary[id];
                if (notificationTemplateModel.Archived || string.IsNullOrEmpty(text))
                {
                    await RemoveEnglishTextAsync(id, currentEnglishText, change, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await AddOrChangeEnglishTextAsync(id, text, currentEnglishText, change, cancellationToken).ConfigureAwait(false);
                }
            }
        }
    }
}
