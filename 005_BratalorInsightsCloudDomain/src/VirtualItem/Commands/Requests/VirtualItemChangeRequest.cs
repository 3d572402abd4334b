/*
 * Carries the editable fields that the aggregate's matching Apply method copies over the current
 * values, so any field left null clears the stored one.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

using Bratalor.Insights.Cloud.Domain.Common.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Commands.Requests
{
    public class VirtualItemChangeRequest : IVirtualItemRequest
    {
        /// <summary>
        /// Both flags start false. Setting TranslationDescriptionRequired to true without
        /// TranslationRequired makes the aggregate throw.
        /// </summary>
        public VirtualItemChangeRequest()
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

        public bool Archived { get; set; }

        public bool TranslationRequired { get; set; }

        public bool TranslationDescriptionRequired { get; set; }
    }
}
