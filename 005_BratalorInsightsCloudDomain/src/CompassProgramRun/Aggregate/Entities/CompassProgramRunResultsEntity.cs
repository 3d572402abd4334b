/*
 * Holds a program run's results: a composite score plus product, system and service value objects,
 * with projected scores recomputed from a shopping list of distributor product ids. Apply first
 * resets every system to its base score. When the list matches products, it raises each of the
 * three area scores from the matching products' top five scores and derives the adaptability
 * index. System scores then change in two passes: first each system adds 0.75 of each matching
 * product's effect on it, then each is shifted by the other systems' first-pass changes, weighted
 * by a pairwise factor. The collection setters reject duplicate ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bratalor.Insights.Cloud.Domain.Common;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Models;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Aggregate.Entities
{
    public class CompassProgramRunResultsEntity
    {
        private ValueObjects.CompassProgramRunResultsCompositeScoreValueObject compositeScore;
        private IEnumerable<ValueObjects.CompassProgramRunResultsProductValueObject> products;
        private IEnumerable<ValueObjects.CompassProgramRunResultsSystemValueObject> systems;
        private IEnumerable<ValueObjects.CompassProgramRunResultsServiceValueObject> services;

        /// <summary>
        /// Instances made here report Version 1; those built from a create request report Version
        /// 2.
        /// </summary>
        private CompassProgramRunResultsEntity()
        {
            Version = 1;
        }

        public CompassProgramRunResultsEntity(CompassProgramRunResultsCreateRequest request)
        {
            Version = 2;
            // A request without a composite score makes the CompositeScore setter throw
            // ArgumentNullException.
            CompositeScore = request.CompositeScore == null
                ? null
                : new CompassProgramRunResultsCompositeScoreValueObject(request.CompositeScore);
            ProjectedCompositeScore = null;

            // Products and Services keep deferred Select queries, so each enumeration builds fresh
            // value objects. Systems is materialized with ToList, so score changes applied to its
            // items persist.
            Products = request.Products?.Select(p => new CompassProgramRunResultsProductValueObject(p));
            Services = request.Services?.Select(s => new CompassProgramRunResultsServiceValueObject(s));
            Systems = request.Systems?.Select(s => new CompassProgramRunResultsSystemValueObject(s)).ToList();
        }

        public void Apply(CompassProgramRunResultsCalculateProjectedCompositeScoreRequest request)
        {
            // Clearing and resetting come first, so any early return leaves no projection and
            // every system at its base score.
            ProjectedCompositeScore = null;
            SetSystemScoresToBaseScore();
            
            if(request.ShoppingList == null || !request.ShoppingList.Any())
                return;

            if(Products == null || !Products.Any())
                return;

            // Products match by DistributorProductId; duplicate ids in the shopping list do not
            // count a product twice.
            var shoppingListProducts = Products.Where(p => request.ShoppingList.Contains(p.DistributorProductId));
            if(shoppingListProducts == null || !shoppingListProducts.Any())
                return;

            // The projection starts from the current composite area scores.
            var model = new CompassProgramRunResultsCompositeScoreModel
            {
                Emotional = CompositeScore.Emotional,
                Energetic = CompositeScore.Energetic,
                Functional = CompositeScore.Functional
            };

            var emotionalScores = shoppingListProducts.Select(p => p.Emotional);
            var energeticScores = shoppingListProducts.Select(p => p.Energetic);
            var functionalScores = shoppingListProducts.Select(p => p.Functional);

            model.Emotional = GetProjectedAreaScoreBaseOnTopFive(model.Emotional, emotionalScores);
            model.Energetic = GetProjectedAreaScoreBaseOnTopFive(model.Energetic, energeticScores);                        
            model.Functional = GetProjectedAreaScoreBaseOnTopFive(model.Functional, functionalScores);

            // The index is derived from the projected area scores, not copied from the base
            // composite.
            model.AdaptabilityIndex =
                AdaptablityIndexScoreCalculator.GetAdaptabilityIndexScore(model.Emotional, model.Energetic,
                    model.Functional);

            ProjectedCompositeScore = new CompassProgramRunResultsCompositeScoreValueObject(model);

            // System scores are updated only when at least one product matched.
            UpdateSystemScores(shoppingListProducts);
        }

        /// <summary>
        /// The dictionaries are captured after the first pass. The second pass therefore reads
        /// first-pass scores for every system, whatever order the loop adjusts them in.
        /// </summary>
        private void UpdateSystemScores(IEnumerable<CompassProgramRunResultsProductValueObject> shoppingListProducts)
        {
            if (Systems == null || !Systems.Any())
                return;

            foreach (var s in Systems)
            {
                UpdateSystemScore(s, shoppingListProducts);
            }

            var systemScoreDictionary = Systems.ToDictionary(s => s.Id, s => s.Score);
            var systemBaseScoreDictionary = Systems.ToDictionary(s => s.Id, s => s.BaseScore);

            foreach (var s in Systems)
            {
                ApplySystemToSystemScore(s, systemScoreDictionary, systemBaseScoreDictionary);
            }
        }

        private void ApplySystemToSystemScore(CompassProgramRunResultsSystemValueObject system, Dictionary<string, double> systemScoreDictionary, Dictionary<string, double> systemBaseScoreDictionary)
        {
            // With fewer than two systems there is nothing to relate, so the score is left
            // unchanged.
            if(systemScoreDictionary == null || systemScoreDictionary.Count() < 2)
                return;

            double relationshipValueTotal = 0;

            foreach (var s in systemScoreDictionary)
            {
                // Each other system contributes its first-pass change from its base score, times
                // the factor ResultCalculator.Calculate returns for this pair of ids.
                if(s.Key == system.Id)
                    continue;

                var baseScore = systemBaseScoreDictionary[s.Key];                
                relationshipValueTotal += (s.Value - baseScore)*
                                          Common.ResultCalculator.Calculate(system.Id, s.Key);
            }

            // Example: with three systems, others changed by 0.2 and 0 with factors 0.5 and 1, the
            // total is 0.1 and the average is 0.05. That 0.05 is added to this system's score.
            var relationshipValue = relationshipValueTotal/(systemScoreDictionary.Count() - 1);
            var finalValue = system.Score + relationshipValue;
            // Only an upper cap of 1 is applied; negative contributions can push the score below
            // its base.
            if(finalValue > 1)
                finalValue = 1;

            system.Apply(new CompassProgramRunResultsSystemChangeScoreRequest()
            {
                Score = finalValue
            });
        }

        private void UpdateSystemScore(CompassProgramRunResultsSystemValueObject system, IEnumerable<CompassProgramRunResultsProductValueObject> shoppingListProducts)
        {
            // The reset to base score makes repeated Apply calls start fresh instead of stacking
            // effects.
            system.Apply(new CompassProgramRunResultsSystemChangeScoreRequest()
            {
                Score = system.BaseScore
            });

            if(shoppingListProducts == null || !shoppingListProducts.Any())
                return;

            // Keeps only products that list an effect for this system.
            var shoppingListSystemEffects = shoppingListProducts.Where(p => p.SystemScores != null && p.SystemScores.Any(s => s.Id == system.Id))?.ToList();
            if(shoppingListSystemEffects == null || !shoppingListSystemEffects.Any())
                return;

            // Single throws if a product lists the same system id more than once.
            var shoppingListSystemEffectsScores = shoppingListSystemEffects?.Select(p => p.SystemScores.Single(s => s.Id == system.Id).Score).ToList();
            
            system.Apply(new CompassProgramRunResultsSystemChangeScoreRequest()
            {
                Score = GetProjectedSystemScore(system.BaseScore, shoppingListSystemEffectsScores)
            });
        }

        private void SetSystemScoresToBaseScore()
        {
            if(Systems == null || !Systems.Any())
                return;

            foreach (var s in Systems)
            {
                s.Apply(new CompassProgramRunResultsSystemChangeScoreRequest()
                {
                    Score = s.BaseScore
                });
            }
        }

        /// <summary>
        /// Example: base 0.4 with product effects 0.2 and 0.3 gives 0.4 + 0.15 + 0.225 = 0.775. Any
        /// total above 1 is capped to 1.
        /// </summary>
        private double GetProjectedSystemScore(double baseScore, IEnumerable<double> productScores)
        {
            if (productScores != null && productScores.Any())
            {
                baseScore += productScores.Sum(s => s * .75);
            }

            if (baseScore > 1)
                baseScore = 1;

            return baseScore;
        }

        private double GetProjectedAreaScore(double baseScore, double maxProductAreaScore)
        {
            if(maxProductAreaScore <= .5) // if product score is not above .5 projected score is just the base score
                return baseScore;

            var multiplier = (maxProductAreaScore - .5) * 2;

            var d = (1 - baseScore) * .9;
            var result = baseScore + d * multiplier;

            return result;
        }

        /// <summary>
        /// Example: base 0.6 with scores 0.9, 0.7 and 0.4 keeps 0.9 and 0.7. The first step adds
        /// 0.4*0.5*0.8 = 0.16, giving 0.76; the second adds 0.4*0.25*0.4 = 0.04, giving 0.80. The
        /// gap (1 - baseScore) always uses the original base, and each step's weight halves.
        /// </summary>
        private double GetProjectedAreaScoreBaseOnTopFive(double baseScore, IEnumerable<double> scores)
        {
            if(scores == null || !scores.Any())
                return baseScore;

            // Only scores above 0.5 count, highest first, at most five.
            var topScores = scores.Where(s => s > .5).OrderByDescending(s => s).Take(5)?.ToList();
            if(topScores == null || !topScores.Any())
                return baseScore;

            var result = baseScore;
            double tierInterval = .5;

            foreach (var productScore in topScores)
            {
                // Maps a product score of 0.5 to 1 onto a multiplier of 0 to 1.
                var multiplier = (productScore - .5) * 2;

                var d = (1 - baseScore) * tierInterval;
                result = result + d * multiplier;

                tierInterval = tierInterval * .5;
            }
            
            return result;
        }

        public ValueObjects.CompassProgramRunResultsCompositeScoreValueObject CompositeScore
        {
            get => compositeScore;
            // A null composite score is rejected here, including from the constructor.
            private set => compositeScore = value ?? throw new ArgumentNullException(nameof(CompositeScore));
        }

        public ValueObjects.CompassProgramRunResultsCompositeScoreValueObject ProjectedCompositeScore { get; private set; }

        public IEnumerable<ValueObjects.CompassProgramRunResultsProductValueObject> Products
        {
            get => products;
            private set
            {
                if (value != null && value.Any())
                {
                    // Enumerates the value twice; with a deferred query this builds the value
                    // objects each time.
                    if (value.Select(s => s.DistributorProductId).Distinct().Count() != value.Count())
                        throw new InvalidOperationException("Products DistributorProductIds must be unique");
                }
                products = value;
            }
        }

        public IEnumerable<ValueObjects.CompassProgramRunResultsSystemValueObject> Systems
        {
            get => systems;
            private set
            {
                if (value != null && value.Any())
                {
                    if (value.Select(s => s.Id).Distinct().Count() != value.Count())
                        throw new InvalidOperationException("Systems Ids must be unique");
                }
                systems = value;
            }
        }

        public IEnumerable<ValueObjects.CompassProgramRunResultsServiceValueObject> Services
        {
            get => services;
            private set
            {
                if (value != null && value.Any())
                {
                    if (value.Select(s => s.Id).Distinct().Count() != value.Count())
                        throw new InvalidOperationException("Services Ids must be unique");
                }
                services = value;
            }
        }

        /// <summary>
        /// Set to 1 or 2 depending on which constructor created the instance.
        /// </summary>
        public int Version { get; private set; }
    }
}
