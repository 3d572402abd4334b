/*
 * Request to rename an option and set its archived flag. The handler checks the new name for
 * clashes only when it differs, ignoring case.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Commands.Requests
{
    public class VirtualItemDescriptionSectionOptionChangeRequest : IVirtualItemDescriptionSectionOptionRequest, IAggregateRequest
    {
        [Required]
        public string Name
        {
            get; set;
        }
        public bool Archived
        {
            get; set;
        }
    }
}
