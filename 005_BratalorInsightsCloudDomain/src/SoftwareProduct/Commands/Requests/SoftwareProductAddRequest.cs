/*
 * Carries the fields a caller supplies to create a software product. The command handler rejects a
 * Name already used by any product regardless of case, and checks every entry of ProgramIds,
 * FeatureIds and PrerequisiteIds against existing records before the aggregate is built.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.SoftwareProduct.Commands.Requests
{
    public class SoftwareProductAddRequest : ISoftwareProductRequest, IAggregateRequest
    {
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
        /// The three id lists may be null or empty, and the handler then skips their checks.
        /// </summary>
        public IEnumerable<string> ProgramIds { get; set; }

        public IEnumerable<string> FeatureIds { get; set; }

        public IEnumerable<string> PrerequisiteIds { get; set; }
    }
}
