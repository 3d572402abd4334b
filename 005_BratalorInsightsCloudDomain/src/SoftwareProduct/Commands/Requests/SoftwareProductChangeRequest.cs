/*
 * Carries the fields accepted when changing an existing software product; Stripe details,
 * IsProfessional and the id lists are not part of it.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.SoftwareProduct.Commands.Requests
{
    public class SoftwareProductChangeRequest : ISoftwareProductRequest, IAggregateRequest
    {
        [Required]
        public string Name { get; set; }

        [Required]
        public string DisplayName { get; set; }

        [Required]
        public string Description { get; set; }

        [Required]
        public bool Archived { get; set; }

        public string NetSuiteItemId { get; set; }
    }
}
