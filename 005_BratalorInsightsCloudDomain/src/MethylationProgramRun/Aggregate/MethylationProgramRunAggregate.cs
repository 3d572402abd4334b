/*
 * Holds one methylation program run and changes it only through Apply overloads, each of which
 * checks its preconditions before changing state. A spark scan id must be set before
 * GenerateResults creates ResultsRun, and from then on the scan id is locked. Shopping list,
 * auto-select and dosage changes need Results and a ResultsRun in the Completed state.
 * ShoppingListCombined is the source list: it is split into ShoppingList, for products that have
 * SNP scores in Results, and ShoppingListManuallyAdded, for everything else. After each split,
 * ShoppingList is pushed into Results. The collection setters store null for empty input and throw
 * on duplicates.
 */
using System.Collections.Generic;
using System.Linq;
using Bratalor.Insights.Cloud.Domain.Client.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Aggregate.Entities;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Commands;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Models;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Commands.Requests;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Aggregate
{
    public class MethylationProgramRunAggregate : IAggregate
    {
        private string accountId, id, clientId, sparkScanId, note;
        private ClientContextValueObject clientContext;
        private IEnumerable<string> shoppingList;
        private IEnumerable<string> shoppingListManuallyAdded;
        private IEnumerable<string> shoppingListCombined;
        private IEnumerable<DistributorProductDosageOverrideValueObject> dosageOverrides;

        /// <summary>
        /// This constructor leaves the identifiers unvalidated and every list null; only
        /// AutoSelectProducts is set, to false.
        /// </summary>
        private MethylationProgramRunAggregate()
        {
            AutoSelectProducts = false;
        }

        [Identifier("Accounts")]
        public string AccountId
        {
            get => accountId;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(AccountId));
                accountId = value;
            }
        }

        [Identifier("MethylationProgramRuns")]
        public string Id
        {
            get => id;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }

        public string ClientId
        {
            get => clientId;
            private set => clientId = value;
        }

        public ClientContextValueObject ClientContext
        {
            get => clientContext;
            private set => clientContext = value;
        }

        public string SparkScanId
        {
            get => sparkScanId;
            // An empty string is stored as null, so a null check is the only "no scan" test that
            // GenerateResults needs.
            set => sparkScanId = string.IsNullOrEmpty(value) ? null : value;
        }

        public IEnumerable<string> ShoppingList
        {
            get => shoppingList;
            set
            {
                // Null and empty input both store null, so readers only ever test for null. A
                // non-empty list with duplicates throws: for example, [a, b, a] has Count 3 but
                // Distinct 2. The other two shopping list setters follow the same rule.
                if (value == null || !value.Any())
                {
                    shoppingList = null;
                }
                else
                {
                    if (value.Count() != value.Distinct().Count())
                        throw new System.InvalidOperationException($"{nameof(ShoppingList)} must be unique");
                    shoppingList = value;
                }

            }
        }

        public IEnumerable<string> ShoppingListManuallyAdded
        {
            get => shoppingListManuallyAdded;
            set
            {
                if (value == null || !value.Any())
                {
                    shoppingListManuallyAdded = null;
                }
                else
                {
                    if (value.Count() != value.Distinct().Count())
                        throw new System.InvalidOperationException($"{nameof(ShoppingListManuallyAdded)} must be unique");
                    shoppingListManuallyAdded = value;
                }
            }
        }

        public IEnumerable<string> ShoppingListCombined
        {
            get => shoppingListCombined;
            set
            {
                if (value == null || !value.Any())
                {
                    shoppingListCombined = null;
                }
                else
                {
                    if (value.Count() != value.Distinct().Count())
                        throw new System.InvalidOperationException($"{nameof(ShoppingListCombined)} must be unique");
                    shoppingListCombined = value;
                }
            }
        }

        public IEnumerable<DistributorProductDosageOverrideValueObject> DosageOverrides
        {
            get => dosageOverrides;
            private set
            {
                if (value == null || !value.Any())
                {
                    dosageOverrides = null;
                }
                else
                {
                    // Uniqueness is keyed on DistributorId and Id joined with a dot. So (d1, p1)
                    // and (d2, p1) are accepted together, but two (d1, p1) entries throw.
                    if (value.Count() != value.Select(o => $"{o.DistributorId}.{o.Id}").Distinct().Count())
                        throw new System.InvalidOperationException($"{nameof(DosageOverrides)} {nameof(DistributorProductDosageOverrideValueObject.DistributorId)}.{nameof(DistributorProductDosageOverrideValueObject.Id)} must be unique");
                    dosageOverrides = value;
                }
            }
        }

        public bool AutoSelectProducts { get; private set; }

        public MethylationProgramRunResultsEntity Results { get; set; }

        public MethylationProgramRunResultsRunEntity ResultsRun { get; set; }

        public string Note
        {
            get => note;
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    note = null;
                }
                else
                {
                    // More than 1000 characters throws, while exactly 1000 is kept. Null or empty
                    // input clears the note.
                    if (value.Length > 1000)
                        throw new System.InvalidOperationException($"Invalid length {value.Length} characters for {nameof(Note)}. Max length is 1000");
                    note = value;
                }
            }
        }

        public MethylationProgramRunAggregate(MethylationProgramRunIdentifier identifier, MethylationProgramRunAddForAggregateRequest request)
        {
            AccountId = identifier.AccountId;
            Id = identifier.Id;
            ClientId = request.ClientId;
            // A missing client context stays null and is not wrapped. SparkScanId goes through its
            // setter, so an empty id becomes null.
            ClientContext = request.ClientContext == null ? null : new ClientContextValueObject(request.ClientContext);
            SparkScanId = request.SparkScanId;
            AutoSelectProducts = false;
        }

        public void Apply(ProgramRunCreateClientForSpecificAggregateRequest request)
        {
            // Unlike the constructor, this path requires both a client id and a context. The
            // existing client is replaced, not merged.
            RequiredStringValidator.Validate(request.ClientId, nameof(request.ClientId));
            if (request.ClientContext == null)
                throw new System.ArgumentNullException(nameof(request.ClientContext));
            ClientId = request.ClientId;
            ClientContext = new ClientContextValueObject(request.ClientContext);
        }

        public void Apply(MethylationProgramRunChangeSparkScanIdRequest request)
        {
            // The scan id is fixed once GenerateResults has created a run.
            if (ResultsRun != null)
                throw new System.InvalidOperationException($"Cannot change SparkId if {nameof(ResultsRun)} is not null");

            SparkScanId = request.SparkScanId;
        }

        public void Apply(MethylationProgramRunChangeNoteRequest request)
        {
            Note = request.Note;
        }

        public void Apply(MethylationProgramRunChangeResultsRequest request)
        {
            // Results are replaced wholesale from the request, and the shopping lists are then
            // pruned against the new products.
            Results = new MethylationProgramRunResultsEntity(request.Results);

            // Clear any unavailable items from ShoppingList
            if (ShoppingList != null && ShoppingList.Any())
            {
                // Only products with at least one SNP score count as available. For example, with
                // p1 scored and p2 unscored, a ShoppingList of [p1, p2, p3] becomes [p1]. If
                // nothing survives, the setter stores null.
                var productIds = new HashSet<string>();
                if (Results.Products != null && Results.Products.Any())
                {
                    productIds.UnionWith(Results.Products.Where(p => p.SNPScores != null && p.SNPScores.Any()).Select(p => p.DistributorProductId));
                }
                ShoppingList = ShoppingList.Where(p => productIds.Contains(p)).ToList();
                // Combined keeps the entries still in ShoppingList or in
                // ShoppingListManuallyAdded, so manual items survive a results change.
                // ShoppingListManuallyAdded itself is not pruned.
                ShoppingListCombined = ShoppingListCombined?.Where(p => (ShoppingList?.Contains(p) ?? false) || (ShoppingListManuallyAdded?.Contains(p) ?? false)).ToList();
            }

            // This runs even when ShoppingList is null, so the new results entity always receives
            // the current list.
            Results.Apply(new MethylationProgramRunUpdateSNPScoresRequest { ShoppingList = ShoppingList });
        }

        public void Apply(MethylationProgramRunGenerateResultsRequest request)
        {
            // Calling this again replaces any earlier ResultsRun with a new one built from the
            // request.
            if (SparkScanId == null)
                throw new System.InvalidOperationException("Cannot generate results if spark scan id is null.");

            ResultsRun = new MethylationProgramRunResultsRunEntity(request);
        }

        public void Apply(MethylationProgramRunChangeShoppingListCombinedRequest request)
        {
            if (Results == null)
                throw new System.InvalidOperationException($"Cannot change {nameof(ShoppingListCombined)} if results is null");

            if (ResultsRun == null || ResultsRun.State != MethylationProgramRunResultsRunStateEnum.Completed)
                throw new System.InvalidOperationException($"Cannot change {nameof(ShoppingListCombined)} if {nameof(ResultsRun)} is null or not completed");

            if (request.ShoppingListCombined == null || !request.ShoppingListCombined.Any())
            {
                // An empty list is turned into null on the request object itself, so the caller's
                // request is modified.
                request.ShoppingListCombined = null;
            }

            if (request.ShoppingListCombined != null)
            {
                // Entries that match a product with SNP scores go to ShoppingList, and the rest go
                // to ShoppingListManuallyAdded. For example, with p1 scored, [p1, x] gives
                // ShoppingList [p1] and manually added [x]. Duplicates in the request throw from
                // the ShoppingListCombined setter before the split happens.
                var productHashSet = new HashSet<string>();
                if (Results?.Products != null)
                    productHashSet.UnionWith(Results.Products.Where(p => p.SNPScores != null && p.SNPScores.Any()).Select(p => p.DistributorProductId));
                ShoppingListCombined = request.ShoppingListCombined;
                ShoppingList = ShoppingListCombined.Where(p => productHashSet.Contains(p));
                ShoppingListManuallyAdded = ShoppingListCombined.Where(p => !productHashSet.Contains(p));
                if (ShoppingList == null || !ShoppingList.Any())
                    ShoppingList = null;
                if (ShoppingListManuallyAdded == null || !ShoppingListManuallyAdded.Any())
                    ShoppingListManuallyAdded = null;
            }
            else
            {
                ShoppingListCombined = null;
                ShoppingList = null;
                ShoppingListManuallyAdded = null;
            }

            // The recomputed ShoppingList, possibly null, is pushed to Results after every
            // combined-list change, including each one made by auto-selection.
            Results.Apply(new MethylationProgramRunUpdateSNPScoresRequest { ShoppingList = ShoppingList });
        }

        public void Apply(MethylationProgramRunChangeAutoSelectProductsRequest request)
        {
            if (Results == null)
                throw new System.InvalidOperationException($"Cannot change {nameof(AutoSelectProducts)} if results is null");

            if (ResultsRun == null || ResultsRun.State != MethylationProgramRunResultsRunStateEnum.Completed)
                throw new System.InvalidOperationException($"Cannot change {nameof(AutoSelectProducts)} if {nameof(ResultsRun)} is null or not completed");

            // Requesting the current value does nothing, so repeating a request neither clears nor
            // re-adds products.
            if (request.AutoSelectProducts == this.AutoSelectProducts)
                return;

            // Switching in either direction first removes the scored products and keeps only the
            // manual part of the combined list. For example, combined [p1, x] with ShoppingList
            // [p1] becomes [x]. An empty remainder clears all three lists.
            if (ShoppingList != null && ShoppingList.Any() && ShoppingListCombined != null)
            {
                // Manually added only
                var shoppingListCombinedManuallyAdded = ShoppingListCombined.Where(p => !ShoppingList.Contains(p)).ToList();
                Apply(new MethylationProgramRunChangeShoppingListCombinedRequest
                {
                    ShoppingListCombined = shoppingListCombinedManuallyAdded
                });
            }

            if (request.AutoSelectProducts)
            {
                // Auto-selection needs SNPs in Results and at least one product with SNP scores;
                // otherwise only the flag changes.
                if (Results?.SNPs != null && Results.SNPs.Any() && Results.Products != null && Results.Products.Any(p => p.SNPScores != null && p.SNPScores.Any()))
                {
                    var shoppingListCombined = new HashSet<string>();
                    if (ShoppingListCombined != null && ShoppingListCombined.Any())
                    {
                        shoppingListCombined.UnionWith(ShoppingListCombined);
                    }

                    // At most five products are added per call, counted across all SNPs together.
                    var autoSelectMax = 5;
                    var autoSelectSelected = 0;

                    foreach (var snp in Results.SNPs)
                    {
                        if (autoSelectSelected >= autoSelectMax)
                            break;
                        // SNPs scoring 1.0 or more are skipped, and the rest are visited in
                        // Results.SNPs order.
                        if (Results.SNPs.Single(s => s.Id == snp.Id).Score >= 1.0)
                            continue;

                        // The candidates are the products scored for this SNP, ordered from the
                        // highest score for it to the lowest.
                        var min = Results.Products.Where(p => p.SNPScores != null && p.SNPScores.Any(s => s.Id == snp.Id)).OrderByDescending(p => p.SNPScores.Single(s => s.Id == snp.Id).Score).ToList();
                        if (!min.Any())
                            continue;

                        foreach (var product in min)
                        {
                            if (autoSelectSelected >= autoSelectMax)
                                break;
                            // The SNP score is read again before each candidate, so the loop for
                            // this SNP stops as soon as that score is 1.0 or more.
                            if (Results.SNPs.Single(s => s.Id == snp.Id).Score >= 1.0)
                                break;
                            // Products already listed are skipped without using a slot. Each new
                            // product is added, and the whole set is resubmitted, which re-splits
                            // the lists and pushes ShoppingList to Results. For example, SNP s1 at
                            // 0.4 with candidates p1 (0.9), p2 (0.5) and p3 (0.2), where p2 is
                            // already listed, adds p1 and then p3 if s1 stays below 1.0. That uses
                            // two of the five slots.
                            if (!shoppingListCombined.Contains(product.DistributorProductId))
                            {
                                autoSelectSelected += 1;
                                shoppingListCombined.Add(product.DistributorProductId);
                                Apply(new MethylationProgramRunChangeShoppingListCombinedRequest
                                {
                                    ShoppingListCombined = shoppingListCombined
                                });
                            }
                        }
                    }
                }
            }
            // The flag changes only after the list changes above have been applied.
            AutoSelectProducts = request.AutoSelectProducts;
        }

        public void Apply(MethylationProgramRunChangeDosageOverridesRequest request)
        {
            if (Results == null)
                throw new System.InvalidOperationException($"Cannot change {nameof(DosageOverrides)} if results is null");

            if (ResultsRun == null || ResultsRun.State != MethylationProgramRunResultsRunStateEnum.Completed)
                throw new System.InvalidOperationException($"Cannot change {nameof(DosageOverrides)} if {nameof(ResultsRun)} is null or not completed");

            // Null or empty input clears the overrides. Otherwise each item is wrapped in a value
            // object, and duplicate DistributorId.Id keys throw from the setter.
            if (request.DosageOverrides == null || !request.DosageOverrides.Any())
            {
                DosageOverrides = null;
                return;
            }

            DosageOverrides = request.DosageOverrides.Select(d => new DistributorProductDosageOverrideValueObject(d));
        }

        public void Apply(MethylationProgramRunResultsRunCompletedRequest request)
        {
            // This overload and the two below forward to ResultsRun, so GenerateResults must
            // already have created it; with no run, the call throws NullReferenceException.
            ResultsRun.Apply(request);
        }

        public void Apply(MethylationProgramRunResultsRunErrorRequest request)
        {
            ResultsRun.Apply(request);
        }

        public void Apply(MethylationProgramRunResultsRunRunRequest request)
        {
            ResultsRun.Apply(request);
        }
    }
}
