/*
 * Has the same fields as the create request except ZLUN.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

using Bratalor.Insights.Cloud.Domain.Common.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Commands.Requests
{
    public class VirtualItemGenerateZLUNRequest : IVirtualItemRequest
    {
        /// <summary>
        /// Both translation flags start false, the same defaults as the create and change requests.
        /// </summary>
        public VirtualItemGenerateZLUNRequest()
        {
            this.TranslationRequired = false;
            this.TranslationDescriptionRequired = false;
        }

        [Required]
        public string Name { get; set; }

        public string LongDescription { get; set; }

        public string ShortDescription { get; set; }

        public string Description { get; set; }

        public IEnumerable<DescriptionSectionModel> DescriptionSections { get; set; }

        public ClientRestrictionsModel ClientRestrictions { get; set; }

        public IEnumerable<string> Tags { get; set; }

        public string ReferenceLink1 { get; set; }

        public string ReferenceLink2 { get; set; }

        public string CollectionId { get; set; }

        public bool TranslationRequired { get; set; }

        public bool TranslationDescriptionRequired { get; set; }

    }
}
