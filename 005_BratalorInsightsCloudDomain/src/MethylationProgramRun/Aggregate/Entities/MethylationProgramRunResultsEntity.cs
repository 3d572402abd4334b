/*
 * Holds the results of a methylation program run: products that each carry per-SNP scores, and
 * SNPs that each have a base score, a current score and weighted links to parent SNPs. Apply
 * recomputes every SNP's current score from a shopping list. Scores first reset to base, then
 * purchased products add their scores for that SNP, then each SNP gains a share of its parents'
 * gains, with the score capped at 1 after each addition. The private helpers read Products and the
 * working SNP models, and only Apply replaces SNPs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Models;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Aggregate.Entities
{
    public class MethylationProgramRunResultsEntity
    {
        IEnumerable<MethylationProgramRunResultsProductValueObject> products;
        IEnumerable<MethylationProgramRunResultsSNPValueObject> sNPs;
        private Random random;

        /// <summary>
        /// Starts every instance at Version 1; the model constructor chains here.
        /// </summary>
        private MethylationProgramRunResultsEntity()
        {
            this.random = new Random();
            this.Version = 1;
        }

        public MethylationProgramRunResultsEntity(MethylationProgramRunResultsModel model) : this()
        {
            Products = model.Products?.Select(p => new MethylationProgramRunResultsProductValueObject(p));
            SNPs = model.SNPs?.Select(s => new MethylationProgramRunResultsSNPValueObject(s));
            SNPTarget = model.SNPTarget;
            SNPThreshold = model.SNPThreshold;
        }

        public IEnumerable<MethylationProgramRunResultsProductValueObject> Products
        {
            get { return products; }
            private set
            {
                // Null and empty both store null, so readers must treat null as "no products".
                if (value == null || !value.Any())
                {
                    products = null;
                    return;
                }

                // A repeated DistributorProductId throws, so each shopping-list id matches at most
                // one product in GetProductScores.
                if(value.Select(p => p.DistributorProductId).Distinct().Count() != value.Count())
                {
                    throw new InvalidOperationException("Product Ids must be unique");
                }

                products = value;
            }
        }

        public IEnumerable<MethylationProgramRunResultsSNPValueObject> SNPs
        {
            get { return sNPs; }
            private set
            {
                if (value == null || !value.Any())
                {
                    sNPs = null;
                    return;
                }

                // Unique ids are also what keeps ToDictionary in GetParentImpactScoreForSnp from
                // throwing on duplicate keys.
                if(value.Select(s => s.Id).Distinct().Count() != value.Count())
                {
                    throw new InvalidOperationException("SNP Ids must be unique");
                }

                sNPs = value;
            }
        }

        public Int32 Version { get; private set; }
        public Double SNPTarget { get; set; }
        public Double SNPThreshold { get; set; }

        public void Apply(MethylationProgramRunUpdateSNPScoresRequest request)
        {
            if (SNPs == null || !SNPs.Any())
            {
                return;
            }

            // Round-trips SNPs through JSON into mutable models whose scores can be changed in
            // place, since the value objects expose private setters only.
            var snpModels = JsonConvert.DeserializeObject<IEnumerable<MethylationProgramRunResultsSNPModel>>(JsonConvert.SerializeObject(SNPs));
            /////////////////////
            ///Set Score to Base
            /////////////////////
            foreach (var snp in snpModels)
            {
                snp.Score = snp.BaseScore;
            }

            // With a null or empty shopping list, every score simply goes back to its base.
            if(request.ShoppingList != null && request.ShoppingList.Any())
            {
                var shoppingListHashSet = new HashSet<String>(request.ShoppingList);

                /////////////////////
                ///Apply Product Impact
                /////////////////////
                foreach (var snp in snpModels)
                {
                    // Example: base 0.5 and two purchased products that score this SNP at 0.2 each
                    // give 0.5 + 0.4 × 0.75 = 0.8.
                    var productImpact = GetProductImpactScoreForSnp(snp, shoppingListHashSet);

                    snp.Score += productImpact;

                    if (snp.Score > 1)
                    {
                        snp.Score = 1;
                    }
                }
                /////////////////////
                ///Apply Parent
                /////////////////////
                foreach (var snp in snpModels)
                {
                    // This pass starts only after every SNP has its product impact, so parent
                    // deltas include it. Because models change in place, a parent earlier in the
                    // list already carries its own parent impact when a later child reads it.
                    var parentImpact = GetParentImpactScoreForSnp(snp, snpModels);

                    snp.Score += parentImpact;

                    if (snp.Score > 1)
                    {
                        snp.Score = 1;
                    }
                }
            }

            // Rebuilding the value objects re-runs the id, score and uniqueness checks on the new
            // scores.
            SNPs = snpModels.Select(s => new MethylationProgramRunResultsSNPValueObject(s));
        }

        private Double GetParentImpactScoreForSnp(MethylationProgramRunResultsSNPModel snp, IEnumerable<MethylationProgramRunResultsSNPModel> sNPmodels)
        {
            if(sNPmodels == null || !sNPmodels.Any())
            {
                return 0.0;
            }

            if(snp.ParentSNPScores == null || !snp.ParentSNPScores.Any())
            {
                return 0.0;
            }

            // Built on every call from the working models, so lookups see scores already updated
            // in this Apply.
            var snpDictionary = sNPmodels.ToDictionary(s => s.Id);

            Double total = 0;
            foreach (var parent in snp.ParentSNPScores)
            {
                // A parent id with no matching SNP throws KeyNotFoundException.
                var snpForParent = snpDictionary[parent.Id];

                var parentSnpDelta = snpForParent.Score - snpForParent.BaseScore;

                var parentImpact = parent.Score * parentSnpDelta;

                total += parentImpact;
            }

            // Example: parent weights 0.6 and 0.3 with parent deltas 0.2 and 0.1 give total 0.15,
            // averaged over 2 parents to 0.075, then divided by 3 to 0.025.
            return total / snp.ParentSNPScores.Count() / 3;
        }

        private Double GetProductImpactScoreForSnp(MethylationProgramRunResultsSNPModel snp, HashSet<String> shoppingListHashSet)
        {
            // Get Products Purchased
            var scores = GetProductScores(snp, shoppingListHashSet);

            // No purchased product scoring this SNP yields an empty list, so the impact is 0.
            if (scores == null || !scores.Any())
            {
                return 0.0;
            }

            Double productImpact = scores.Sum(s => s * 0.75);

            return productImpact;
        }

        private IEnumerable<Double> GetProductScores(MethylationProgramRunResultsSNPModel snp, HashSet<String> shoppingListHashSet)
        {
            if (shoppingListHashSet == null || !shoppingListHashSet.Any())
            {
                return null;
            }

            if (Products == null)
            {
                return null;
            }

            // Only products whose DistributorProductId is in the shopping list count, and products
            // without SNPScores add nothing. Each matching product contributes at most one score,
            // because SNPScores ids are unique per product.
            return Products.Where(p => shoppingListHashSet.Contains(p.DistributorProductId)).SelectMany(p => (p.SNPScores ?? Enumerable.Empty<MethylationProgramRunResultsProductSNPScoreValueObject>()).Where(s => s.Id == snp.Id)).Select(s => s.Score).ToList();
        }
    }
}
