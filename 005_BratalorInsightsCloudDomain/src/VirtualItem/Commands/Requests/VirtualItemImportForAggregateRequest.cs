/*
 * Carries a record to import into the aggregate. A null Signature makes the aggregate generate
 * one, while Linked and Image are taken as given.
 */
using System.ComponentModel.DataAnnotations;

using Bratalor.Insights.Cloud.Domain.Common.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Commands.Requests
{
    public class VirtualItemImportForAggregateRequest : IVirtualItemRequest
    {
        [Required]
        public string Name { get; set; }

        public string Description { get; set; }

        public ClientRestrictionsModel ClientRestrictions { get; set; }

        public string Signature { get; set; }

        public bool Linked { get; set; }

        /// <summary>
        /// Required, and stored on the aggregate as LegacyId.
        /// </summary>
        [Required]
        public string LegacyId { get; set; }

        public MasterAndHtmlImageModel Image { get; set; }

        public string CollectionId { get; set; }
    }
}
