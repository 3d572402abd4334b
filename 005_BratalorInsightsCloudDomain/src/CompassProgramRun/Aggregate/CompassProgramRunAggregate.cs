/*
 * Holds and guards the state of one Compass program run for an account: client details, settings,
 * questionnaire results, a scan id, a note, results, the run that produces them, and the shopping
 * and selection lists drawn from those results. Each change arrives as a request passed to an
 * Apply overload, which checks the current stage before changing anything. Before a ResultsRun
 * exists, questionnaire versions, the scan id and settings may change; GenerateResults then
 * creates the ResultsRun, after which those three changes throw. Once Results is set and the run
 * is Completed, the shopping lists and the selected service and system ids may be edited, each
 * matched against the ids in Results. The list setters share one rule: null or empty is stored as
 * null, and duplicates throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Insights.Cloud.Domain.Account.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.Client.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.Common;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Aggregate.Entities;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Commands;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Models;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Aggregate.Entities;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Aggregate
{
    public class CompassProgramRunAggregate : IAggregate
    {
        private string accountId;
        private string id;
        private string clientId;
        private ClientContextValueObject clientContext;
        private AccountSettingsCompassValueObject settings;
        /// <summary>
        /// These backing fields hold null rather than an empty sequence, because every list setter
        /// turns an empty value into null.
        /// </summary>
        private IEnumerable<string> shoppingList;
        private IEnumerable<string> shoppingListManuallyAdded;
        private IEnumerable<string> shoppingListCombined;
        private IEnumerable<string> selectedSystemIds;
        private IEnumerable<string> selectedServiceIds;
        private IEnumerable<ProgramRunQuestionnaireResultEntity> questionnaireResults;
        private string sparkScanId;
        private string note;

        /// <summary>
        /// Leaves every field at its default and runs no setter checks; the public constructor is
        /// the path that validates.
        /// </summary>
        private CompassProgramRunAggregate()
        {
        }

        [Identifier("Accounts")]
        public string AccountId
        {
            get => this.accountId;

            // The setter is private, so only the constructor assigns the value, and it always
            // passes through RequiredStringValidator.
            private set
            {
                RequiredStringValidator.Validate(value, nameof(this.AccountId));
                this.accountId = value;
            }
        }

        [Identifier("CompassProgramRuns")]
        public string Id
        {
            get => this.id;

            private set
            {
                RequiredStringValidator.Validate(value, nameof(this.Id));
                this.id = value;
            }
        }

        /// <summary>
        /// There is no validation here. The constructor may store whatever the add request carries,
        /// including null. Apply with a create-client request requires a value.
        /// </summary>
        public string ClientId
        {
            get => this.clientId;

            private set
            {
                this.clientId = value;
            }
        }

        public ClientContextValueObject ClientContext
        {
            get => this.clientContext;

            private set
            {
                this.clientContext = value;
            }
        }

        /// <summary>
        /// Rejects null. The constructor maps a missing request.Settings to null, so it throws
        /// ArgumentNullException here instead of storing it.
        /// </summary>
        public AccountSettingsCompassValueObject Settings
        {
            get => this.settings;

            set
            {
                this.settings = value ?? throw new ArgumentNullException(nameof(this.Settings));
            }
        }

        public IEnumerable<ProgramRunQuestionnaireResultEntity> QuestionnaireResults
        {
            get => this.questionnaireResults;

            set
            {
                // An empty sequence becomes null, so readers only need a null check to detect that
                // there are no questionnaires.
                if (value == null || !value.Any())
                {
                    this.questionnaireResults = null;
                    return;
                }

                // Compares the distinct Id count with the total count. For example, Ids
                // contraindication and contraindication give 1 against 2 and throw
                // ArgumentException, whereas the string-list setters throw
                // InvalidOperationException.
                var ids = value.Select(q => q.Id).Distinct();
                if (ids.Count() != value.Count())
                {
                    throw new ArgumentException("QuestionnaireResults Ids must be unique.");
                }

                this.questionnaireResults = value;
            }
        }

        public string SparkScanId
        {
            get => this.sparkScanId;

            set
            {
                // An empty string becomes null, so GenerateResults' null check also blocks a run
                // when the scan id was set to empty.
                this.sparkScanId = string.IsNullOrEmpty(value) ? null : value;
            }
        }

        public IEnumerable<string> ShoppingList
        {
            get => this.shoppingList;

            set
            {
                // The same rule applies to all five list setters. The reference is stored as
                // given, so a deferred LINQ query assigned here stays deferred and is re-run on
                // every read and on each count below.
                if (value == null || !value.Any())
                {
                    this.shoppingList = null;
                    return;
                }

                // For example, [A, B, A] gives 3 against 2 distinct values and throws.
                var valueCount = value.Count();
                var hasValueUniqueCount = value.Distinct().Count();

                if (valueCount != hasValueUniqueCount)
                {
                    throw new InvalidOperationException("ShoppingList must be unique");
                }

                this.shoppingList = value;
            }
        }

        public IEnumerable<string> ShoppingListManuallyAdded
        {
            get => this.shoppingListManuallyAdded;

            set
            {
                if (value == null || !value.Any())
                {
                    this.shoppingListManuallyAdded = null;
                    return;
                }

                var valueCount = value.Count();
                var hasValueUniqueCount = value.Distinct().Count();

                if (valueCount != hasValueUniqueCount)
                {
                    throw new InvalidOperationException("ShoppingListManuallyAdded must be unique");
                }

                this.shoppingListManuallyAdded = value;
            }
        }

        public IEnumerable<string> ShoppingListCombined
        {
            get => this.shoppingListCombined;

            set
            {
                if (value == null || !value.Any())
                {
                    this.shoppingListCombined = null;
                    return;
                }

                var valueCount = value.Count();
                var hasValueUniqueCount = value.Distinct().Count();

                if (valueCount != hasValueUniqueCount)
                {
                    throw new InvalidOperationException("ShoppingListCombined must be unique");
                }

                this.shoppingListCombined = value;
            }
        }

        public IEnumerable<string> SelectedServiceIds
        {
            get => this.selectedServiceIds;

            set
            {
                if (value == null || !value.Any())
                {
                    this.selectedServiceIds = null;
                    return;
                }

                var valueCount = value.Count();
                var hasValueUniqueCount = value.Distinct().Count();

                if (valueCount != hasValueUniqueCount)
                {
                    throw new InvalidOperationException("SelectedServiceIds must be unique");
                }

                this.selectedServiceIds = value;
            }
        }

        public IEnumerable<string> SelectedSystemIds
        {
            get => this.selectedSystemIds;
            set
            {
                if (value == null || !value.Any())
                {
                    this.selectedSystemIds = null;
                    return;
                }

                var valueCount = value.Count();
                var hasValueUniqueCount = value.Distinct().Count();

                if (valueCount != hasValueUniqueCount)
                {
                    throw new InvalidOperationException("SelectedSystemIds must be unique");
                }

                this.selectedSystemIds = value;
            }
        }

        /// <summary>
        /// The setter is public and unchecked. Apply with a change-results request replaces it, and
        /// the shopping and selection edits require it to be non-null.
        /// </summary>
        public CompassProgramRunResultsEntity Results { get; set; }

        /// <summary>
        /// Created by GenerateResults. A non-null value blocks questionnaire-version, scan-id and
        /// settings changes, and its State must be Completed before lists or selections can change.
        /// </summary>
        public CompassProgramRunResultsRunEntity ResultsRun { get; set; }

        public string Note
        {
            get => this.note;
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.note = null;
                    return;
                }

                // Length counts UTF-16 code units: 1000 is accepted and 1001 throws. Null or empty
                // clears the note instead.
                if (value.Length > 1000)
                {
                    throw new InvalidOperationException($"Invalid length {value.Length} characters for Note. Max length is 1000");
                }

                this.note = value;
            }
        }

        /// <summary>
        /// AccountId and Id come from the identifier and are checked as required; everything else
        /// comes from the add request.
        /// </summary>
        public CompassProgramRunAggregate(CompassProgramRunIdentifier identifier, CompassProgramRunAddForAggregateRequest request)
        {
            this.AccountId = identifier.AccountId;
            this.Id = identifier.Id;
            this.ClientId = request.ClientId;
            // A missing client context is stored as null, and Apply with a create-client request
            // can supply it later.
            this.ClientContext = request.ClientContext == null ? null : new ClientContextValueObject(request.ClientContext);
            this.Settings = request.Settings == null ? null : new AccountSettingsCompassValueObject(request.Settings);
            // Order matters here. Settings must already be assigned, because
            // GetQuestionnaireResultsBasedOnSettings reads this.Settings to choose which
            // questionnaires to create.
            this.QuestionnaireResults = this.GetQuestionnaireResultsBasedOnSettings();
            this.SparkScanId = request.SparkScanId;
        }

        /// <summary>
        /// Sets the client id and context together. The id must pass RequiredStringValidator and
        /// the context must be non-null, which the constructor does not require. There is no stage
        /// guard, so this can run at any point.
        /// </summary>
        public void Apply(ProgramRunCreateClientForSpecificAggregateRequest request)
        {
            RequiredStringValidator.Validate(request.ClientId, nameof(request.ClientId));

            if (request.ClientContext == null)
            {
                throw new ArgumentNullException(nameof(request.ClientContext));
            }

            this.ClientId = request.ClientId;
            this.ClientContext = new ClientContextValueObject(request.ClientContext);
        }

        /// <summary>
        /// Starts from the two fixed questionnaire ids and removes any listed in
        /// Settings.ExcludedQuestionnaireIds; excluded ids outside that pair are ignored. For
        /// example, excluding wellnessprofile leaves one entity, contraindication. Excluding both
        /// returns null rather than an empty list.
        /// </summary>
        private IEnumerable<ProgramRunQuestionnaireResultEntity> GetQuestionnaireResultsBasedOnSettings()
        {
            var questionnaireIds = new List<string> { "contraindication", "wellnessprofile" };
            if (this.Settings.ExcludedQuestionnaireIds != null)
            {
                foreach (var id in this.Settings.ExcludedQuestionnaireIds)
                {
                    if (questionnaireIds.Contains(id))
                    {
                        questionnaireIds.Remove(id);
                    }
                }
            }

            if (!questionnaireIds.Any())
            {
                return null;
            }

            // Each entity is built from an Id alone, so ChangeSettings copies existing versions
            // onto these new entities afterwards.
            return questionnaireIds.Select(i => new ProgramRunQuestionnaireResultEntity(new ProgramRunQuestionnaireResultCreateRequest { Id = i })).ToList();
        }

        /// <summary>
        /// Allowed only before a ResultsRun exists. The result is found by Id, and the setter's
        /// unique-Id rule keeps SingleOrDefault from finding two. If there are no results or the Id
        /// matches none, ObjectNotFoundException is thrown. The version change itself is handled by
        /// the entity.
        /// </summary>
        public void Apply(CompassProgramRunChangeQuestionnaireResultVersionRequest request)
        {
            if (this.ResultsRun != null)
            {
                throw new InvalidOperationException("Cannot change QuestionnaireResultVersion if ResultsRun is not null");
            }

            RequiredStringValidator.Validate(request.Id, nameof(request.Id));

            var questionnaireResult = this.QuestionnaireResults?.SingleOrDefault(q => q.Id == request.Id);
            if (questionnaireResult == null)
            {
                throw new ObjectNotFoundException($"Questionniare Result {request.Id} not found");
            }

            questionnaireResult.Apply(new ProgramRunQuestionnaireResultChangeVersionRequest { Version = request.Version });
        }

        /// <summary>
        /// Uses the same guard as questionnaire versions. Null or empty clears the id through the
        /// setter.
        /// </summary>
        public void Apply(CompassProgramRunChangeSparkScanIdRequest request)
        {
            if (this.ResultsRun != null)
            {
                throw new InvalidOperationException("Cannot change SparkId if ResultsRun is not null");
            }

            this.SparkScanId = request.SparkScanId;
        }

        /// <summary>
        /// There is no stage guard, so the note can change at any time, subject to the setter's
        /// 1000-character limit.
        /// </summary>
        public void Apply(CompassProgramRunChangeNoteRequest request)
        {
            this.Note = request.Note;
        }

        /// <summary>
        /// Allowed only before a ResultsRun exists, and the distributor must stay the same. Other
        /// settings, including exclusions, may change, so the questionnaire list is rebuilt below.
        /// </summary>
        public void Apply(CompassProgramRunChangeSettingsRequest request)
        {
            if (this.ResultsRun != null)
            {
                throw new InvalidOperationException("Cannot change Settings if ResultsRun is not null");
            }

            if (this.Settings.DistributorId != request.Settings.DistributorId)
            {
                throw new InvalidOperationException("Cannot change Settings DistributorId.  In order to change settings the DistributorId must match the existing DistributorId");
            }

            this.Settings = request.Settings == null ? null : new AccountSettingsCompassValueObject(request.Settings);

            // Builds a fresh questionnaire list from the new settings, then copies versions from
            // current results with matching Ids. For example, if contraindication has version 2
            // and wellnessprofile has none, with no exclusions the new contraindication gets
            // version 2 and wellnessprofile stays without one. A result whose Id is now excluded
            // is dropped along with its version.
            var questionnaireResults = this.GetQuestionnaireResultsBasedOnSettings();

            if (this.QuestionnaireResults != null && this.QuestionnaireResults.Any())
            {
                foreach (var questionnaireResult in this.QuestionnaireResults)
                {
                    if (questionnaireResult.Version.HasValue)
                    {
                        var questionnairieResultFromSettings = questionnaireResults?.SingleOrDefault(q => q.Id == questionnaireResult.Id);

                        questionnairieResultFromSettings?.Apply(new ProgramRunQuestionnaireResultChangeVersionRequest { Version = questionnaireResult.Version });
                    }
                }
            }

            // Assigned last so the loop above still reads the old results.
            this.QuestionnaireResults = questionnaireResults;
        }

        /// <summary>
        /// Replaces Results. Settings may be refreshed only when the distributor and the excluded
        /// questionnaire ids are unchanged, as judged by ListMatcher.Equals, so the questionnaire
        /// list built earlier still matches the settings.
        /// </summary>
        public void Apply(CompassProgramRunChangeResultsRequest request)
        {
            if (request.Settings != null)
            {
                if (this.Settings.DistributorId != request.Settings.DistributorId)
                {
                    throw new InvalidOperationException("Cannot change Settings DistributorId.  In order to change settings the DistributorId must match the existing DistributorId.");
                }

                if (!ListMatcher.Equals(this.Settings.ExcludedQuestionnaireIds, request.Settings.ExcludedQuestionnaireIds))
                {
                    throw new InvalidOperationException("Cannot change Settings ExcludedQuestionnaireIds.  In order to change settings the ExcludedQuestionnaireIds must match the existing ExcludedQuestionnaireIds.");
                }

                this.Settings = new AccountSettingsCompassValueObject(request.Settings);
            }

            this.Results = new CompassProgramRunResultsEntity(request.Results);

            // Drops shopping-list items that are no longer products in the new results. For
            // example, ShoppingList [A, B] with products [B, C] becomes [B]. With no products it
            // becomes an empty list, which the setter stores as null.
            if (this.ShoppingList != null && this.ShoppingList.Any())
            {
                var productIds = new HashSet<string>();

                if (this.Results.Products != null && this.Results.Products.Any())
                {
                    productIds.UnionWith(this.Results.Products.Select(p => p.DistributorProductId));
                }

                this.ShoppingList = this.ShoppingList.Where(p => productIds.Contains(p)).ToList();
            }

            // The score is recalculated after that filter, so it uses only items still present
            // among the products.
            this.Results.Apply(new CompassProgramRunResultsCalculateProjectedCompositeScoreRequest
            {
                ShoppingList = this.ShoppingList
            });

            // With no current selection, a default is chosen; otherwise the existing selection is
            // filtered again against the new Systems.
            if (this.SelectedSystemIds == null || !this.SelectedSystemIds.Any())
            {
                this.SelectedSystemIds = this.GetDefaultSelectedSystemIds();
            }
            else
            {
                this.SelectedSystemIds = this.GetSelectedSystemIdsUsingCurrent();
            }
        }

        /// <summary>
        /// Keeps only selected ids still found in Results.Systems, then takes at most 2
        /// Foundational and 3 Lifestyle, highest BaseScore first. For example, selected
        /// Foundational systems scoring 40, 70 and 55 keep 70 and 55. Returns null when nothing
        /// survives, which clears the selection.
        /// </summary>
        private IEnumerable<string> GetSelectedSystemIdsUsingCurrent()
        {
            if (this.Results.Systems == null || !this.Results.Systems.Any())
            {
                return null;
            }

            if (this.SelectedSystemIds == null || !this.SelectedSystemIds.Any())
            {
                return null;
            }

            var selectedSystemIdHashSet = new HashSet<string>(this.SelectedSystemIds);

            var results = new List<string>();

            var foundationalSystems = this.Results.Systems.Where(s => s.Type == CompassProgramRunResultsSystemTypeEunm.Foundational && selectedSystemIdHashSet.Contains(s.Id)).OrderByDescending(s => s.BaseScore).Take(2).ToList();
            results.AddRange(foundationalSystems.Select(s => s.Id));

            var lifestyleSystems = this.Results.Systems.Where(s => s.Type == CompassProgramRunResultsSystemTypeEunm.Lifestyle && selectedSystemIdHashSet.Contains(s.Id)).OrderByDescending(s => s.BaseScore).Take(3).ToList();
            results.AddRange(lifestyleSystems.Select(s => s.Id));

            if (!results.Any())
            {
                return null;
            }

            return results;
        }

        /// <summary>
        /// Picks at most 2 Foundational and 3 Lifestyle systems in ascending BaseScore order, so
        /// the lowest scores come first. For example, Foundational scores 40, 70 and 55 give 40 and
        /// 55. Only those two types are picked, and an empty result becomes null in the setter.
        /// </summary>
        private IEnumerable<string> GetDefaultSelectedSystemIds()
        {
            if (this.Results.Systems == null || !this.Results.Systems.Any())
            {
                return null;
            }

            var results = new List<string>();

            var foundationalSystems = this.Results.Systems.Where(s => s.Type == CompassProgramRunResultsSystemTypeEunm.Foundational).OrderBy(s => s.BaseScore).Take(2).ToList();
            results.AddRange(foundationalSystems.Select(s => s.Id));

            var lifestyleSystems = this.Results.Systems.Where(s => s.Type == CompassProgramRunResultsSystemTypeEunm.Lifestyle).OrderBy(s => s.BaseScore).Take(3).ToList();
            results.AddRange(lifestyleSystems.Select(s => s.Id));

            return results;
        }

        /// <summary>
        /// Validates the inputs before creating the run. Optional settings follow the same
        /// distributor and exclusion rules as ChangeResults, a scan id must be present, and every
        /// questionnaire result must have a version; having no questionnaire results passes that
        /// check. An existing ResultsRun is not checked, so a later call replaces it.
        /// </summary>
        public void Apply(CompassProgramRunGenerateResultsRequest request)
        {
            if (request.Settings != null)
            {
                if (this.Settings.DistributorId != request.Settings.DistributorId)
                {
                    throw new InvalidOperationException("Cannot change Settings DistributorId.  In order to change settings the DistributorId must match the existing DistributorId.");
                }

                if (!ListMatcher.Equals(this.Settings.ExcludedQuestionnaireIds, request.Settings.ExcludedQuestionnaireIds))
                {
                    throw new InvalidOperationException("Cannot change Settings ExcludedQuestionnaireIds.  In order to change settings the ExcludedQuestionnaireIds must match the existing ExcludedQuestionnaireIds.");
                }

                this.Settings = new AccountSettingsCompassValueObject(request.Settings);
            }

            if (this.SparkScanId == null)
            {
                throw new InvalidOperationException("Cannot generate results if spark scan id is null.");
            }

            if (this.QuestionnaireResults != null && this.QuestionnaireResults.Any())
            {
                if (this.QuestionnaireResults.Any(q => !q.Version.HasValue))
                {
                    throw new InvalidOperationException("Cannot generate results if any questionnaire result version is null.");
                }
            }

            this.ResultsRun = new CompassProgramRunResultsRunEntity(request);
        }

        /// <summary>
        /// Merges the requested manual items with the current ShoppingList and hands the union to
        /// the combined-list Apply, which splits it again by product membership. For example,
        /// ShoppingList [A] and request [X] give {A, X}; if A is a product and X is not,
        /// ShoppingList stays [A] and ShoppingListManuallyAdded becomes [X]. A requested id that
        /// matches a product lands in ShoppingList.
        /// </summary>
        public void Apply(CompassProgramRunChangeShoppingListManuallyAddedRequest request)
        {
            if (this.Results == null)
            {
                throw new InvalidOperationException("Cannot change ShoppingListManuallyAdded if results is null");
            }

            if (this.ResultsRun == null || this.ResultsRun.State != CompassProgramRunResultsRunStateEnum.Completed)
            {
                throw new InvalidOperationException("Cannot change ShoppingListManuallyAdded if ResultsRun is null or not completed");
            }

            var productHashSet = new HashSet<string>();

            if (request.ShoppingListManuallyAdded != null && request.ShoppingListManuallyAdded.Any())
            {
                productHashSet.UnionWith(request.ShoppingListManuallyAdded);
            }

            if (this.ShoppingList != null && this.ShoppingList.Any())
            {
                productHashSet.UnionWith(this.ShoppingList);
            }

            this.Apply(new CompassProgramRunChangeShoppingListCombinedRequest { ShoppingListCombined = productHashSet });
        }

        /// <summary>
        /// Mirrors the manual-items Apply: the requested list is merged with the current manual
        /// items, so replacing the shopping list keeps manual additions. Requested ids that are not
        /// products end up in ShoppingListManuallyAdded after the split.
        /// </summary>
        public void Apply(CompassProgramRunChangeShoppingListRequest request)
        {
            if (this.Results == null)
            {
                throw new InvalidOperationException("Cannot change ShoppingList if results is null");
            }

            if (this.ResultsRun == null || this.ResultsRun.State != CompassProgramRunResultsRunStateEnum.Completed)
            {
                throw new InvalidOperationException("Cannot change ShoppingList if ResultsRun is null or not completed");
            }

            var productHashSet = new HashSet<string>();

            if (request.ShoppingList != null && request.ShoppingList.Any())
            {
                productHashSet.UnionWith(request.ShoppingList);
            }

            if (this.ShoppingListManuallyAdded != null && this.ShoppingListManuallyAdded.Any())
            {
                productHashSet.UnionWith(this.ShoppingListManuallyAdded);
            }

            this.Apply(new CompassProgramRunChangeShoppingListCombinedRequest { ShoppingListCombined = productHashSet });
        }

        /// <summary>
        /// Both shopping-list edits go through this method, and it can also be called directly.
        /// Each id is sorted by whether it is a DistributorProductId in Results.Products: matches
        /// go to ShoppingList, the rest to ShoppingListManuallyAdded. A direct caller passing
        /// duplicates is rejected by the ShoppingListCombined setter, while the HashSets built by
        /// the other two overloads never contain any.
        /// </summary>
        public void Apply(CompassProgramRunChangeShoppingListCombinedRequest request)
        {
            if (this.Results == null)
            {
                throw new InvalidOperationException("Cannot change ShoppingListCombined if results is null");
            }

            if (this.ResultsRun == null || this.ResultsRun.State != CompassProgramRunResultsRunStateEnum.Completed)
            {
                throw new InvalidOperationException("Cannot change ShoppingListCombined if ResultsRun is null or not completed");
            }

            // Turns an empty request into null on the request object itself, so the else branch
            // clears all three lists.
            if (request.ShoppingListCombined == null || !request.ShoppingListCombined.Any())
            {
                request.ShoppingListCombined = null;
            }

            if (request.ShoppingListCombined != null)
            {
                var productHashSet = new HashSet<string>();

                if (this.Results?.Products != null)
                {
                    productHashSet.UnionWith(this.Results.Products.Select(p => p.DistributorProductId));
                }

                this.ShoppingListCombined = request.ShoppingListCombined;
                // These Where queries are stored unevaluated. Each read re-runs them against
                // ShoppingListCombined and the captured productHashSet, which is not modified
                // afterwards.
                this.ShoppingList = this.ShoppingListCombined.Where(p => productHashSet.Contains(p));
                this.ShoppingListManuallyAdded = this.ShoppingListCombined.Where(p => !productHashSet.Contains(p));

                if (this.ShoppingList == null || !this.ShoppingList.Any())
                {
                    this.ShoppingList = null;
                }

                if (this.ShoppingListManuallyAdded == null || !this.ShoppingListManuallyAdded.Any())
                {
                    this.ShoppingListManuallyAdded = null;
                }
            }
            else
            {
                this.ShoppingListCombined = null;
                this.ShoppingList = null;
                this.ShoppingListManuallyAdded = null;
            }

            // Recalculated after every edit, including a full clear, so the projected score
            // follows the current ShoppingList.
            this.Results.Apply(new CompassProgramRunResultsCalculateProjectedCompositeScoreRequest
            {
                ShoppingList = this.ShoppingList
            });
        }

        /// <summary>
        /// Null or empty clears the selection. Otherwise every id must be the Id of some entry in
        /// Results.Services, or the request is rejected before anything is stored. Duplicates pass
        /// this check but are rejected by the setter.
        /// </summary>
        public void Apply(CompassProgramRunChangeSelectedServiceIdsRequest request)
        {
            if (this.Results == null)
            {
                throw new InvalidOperationException("Cannot change SelectedServiceIds if results is null");
            }

            if (this.ResultsRun == null || this.ResultsRun.State != CompassProgramRunResultsRunStateEnum.Completed)
            {
                throw new InvalidOperationException("Cannot change SelectedServiceIds if ResultsRun is null or not completed");
            }

            if (request.SelectedServiceIds == null || !request.SelectedServiceIds.Any())
            {
                request.SelectedServiceIds = null;
            }

            if (request.SelectedServiceIds != null)
            {
                var serviceHashSet = new HashSet<string>();

                if (this.Results?.Services != null)
                {
                    serviceHashSet.UnionWith(this.Results.Services.Select(s => s.Id));
                }

                foreach (var systemId in request.SelectedServiceIds)
                {
                    if (!serviceHashSet.Contains(systemId))
                    {
                        throw new InvalidOperationException("Cannot add items to SelectedServiceIds that are not in Results.Services");
                    }
                }
            }

            this.SelectedServiceIds = request.SelectedServiceIds;
        }

        /// <summary>
        /// Follows the same rules as the service selection, checked against Results.Systems. Unlike
        /// the selection made by ChangeResults, no per-type limit or score order is applied here.
        /// </summary>
        public void Apply(CompassProgramRunChangeSelectedSystemIdsRequest request)
        {
            if (this.Results == null)
            {
                throw new InvalidOperationException("Cannot change SelectedSystemIds if results is null");
            }

            if (this.ResultsRun == null || this.ResultsRun.State != CompassProgramRunResultsRunStateEnum.Completed)
            {
                throw new InvalidOperationException("Cannot change SelectedSystemIds if ResultsRun is null or not completed");
            }

            if (request.SelectedSystemIds == null || !request.SelectedSystemIds.Any())
            {
                request.SelectedSystemIds = null;
            }

            if (request.SelectedSystemIds != null)
            {
                var systemHashSet = new HashSet<string>();

                if (this.Results?.Systems != null)
                {
                    systemHashSet.UnionWith(this.Results.Systems.Select(s => s.Id));
                }

                foreach (var systemId in request.SelectedSystemIds)
                {
                    if (!systemHashSet.Contains(systemId))
                    {
                        throw new InvalidOperationException("Cannot add items to SelectedSystemIds that are not in Results.Systems");
                    }
                }
            }

            this.SelectedSystemIds = request.SelectedSystemIds;
        }

        /// <summary>
        /// Forwards to ResultsRun without a null check, so GenerateResults must have been applied
        /// first.
        /// </summary>
        public void Apply(CompassProgramRunResultsRunCompletedRequest request)
        {
            this.ResultsRun.Apply(request);
        }

        /// <summary>
        /// Also needs an existing ResultsRun; the entity handles the state change itself.
        /// </summary>
        public void Apply(CompassProgramRunResultsRunErrorRequest request)
        {
            this.ResultsRun.Apply(request);
        }

        /// <summary>
        /// Needs an existing ResultsRun, just like the completed and error requests above.
        /// </summary>
        public void Apply(CompassProgramRunResultsRunRunRequest request)
        {
            this.ResultsRun.Apply(request);
        }
    }
}
