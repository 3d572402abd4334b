/*
 * A product entry in run results, made of a required distributor product id, its per-SNP scores
 * and an optional dosage option. The model constructor sends each field through the validating
 * setters, so a blank id or duplicate SNP score ids throw during construction.
 * MethylationProgramRunResultsEntity matches these products against a shopping list by id and sums
 * their SNP scores.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Aggregate.ValueObjects
{
    public class MethylationProgramRunResultsProductValueObject
    {
        String distributorProductId;
        IEnumerable<MethylationProgramRunResultsProductSNPScoreValueObject> sNPScores;

        private MethylationProgramRunResultsProductValueObject() { }
        public MethylationProgramRunResultsProductValueObject(MethylationProgramRunResultsProductModel model)
        {
            DistributorProductId = model.DistributorProductId;
            // ToList materialises the converted scores once, so the setter's Any and Count checks
            // and later reads all see the same objects. A null list stays null.
            SNPScores = model.SNPScores?.Select(s => new MethylationProgramRunResultsProductSNPScoreValueObject(s)).ToList();
            // A missing dosage stays null rather than being wrapped.
            Dosage = model.Dosage == null ? null : new DistributorProductDosageOptionIdentifierValueObject(model.Dosage);
        }

        public String DistributorProductId
        {
            get { return distributorProductId; }
            set
            {
                RequiredStringValidator.Validate(value, nameof(DistributorProductId));
                distributorProductId = value;
            }
        }

        public IEnumerable<MethylationProgramRunResultsProductSNPScoreValueObject> SNPScores
        {
            get { return sNPScores; }
            set
            {
                // Empty is stored as null, which is why GetProductScores substitutes an empty
                // sequence for null.
                if (value == null || !value.Any())
                {
                    sNPScores = null;
                    return;
                }

                // Ids must be unique per product. Two entries for one SNP id throw here, so a
                // product contributes at most one score to any SNP.
                if (value.Count() != value.Select(s => s.Id).Distinct().Count())
                {
                    throw new InvalidOperationException($"{nameof(SNPScores)} must have unique Ids");
                }

                sNPScores = value;
            }
        }
        public DistributorProductDosageOptionIdentifierValueObject Dosage { get; set; }
    }
}
