/*
 * Describes a stored software product as returned by queries. The query handler replaces
 * DisplayName and Description with translated text for languages other than English. The command
 * handler uses Name for case-insensitive uniqueness and Id to validate prerequisites.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.SoftwareProduct.Models
{
    public class SoftwareProductModel : IAggregateModel
    {
        public string Id { get; set; }
        public string ETag { get; set; }
        public AggregateInfoModel AggregateInfo { get; set; }

        [Required]
        public string Name { get; set; }

        [Required]
        public string DisplayName { get; set; }

        [Required]
        public string Description { get; set; }

        [Required]
        public string StripeProductId { get; set; }

        [Required]
        public string StripePlanId { get; set; }

        [Required]
        public decimal StripePlanPrice { get; set; }

        public string NetSuiteItemId { get; set; }

        [Required]
        public bool Archived { get; set; }

        [Required]
        public bool IsProfessional { get; set; }

        /// <summary>
        /// These ids are matched by the command handler against programs, software product features
        /// and other software products.
        /// </summary>
        public IEnumerable<string> ProgramIds { get; set; }
        public IEnumerable<string> FeatureIds { get; set; }
        public IEnumerable<string> PrerequisiteIds { get; set; }
    }
}
