/*
 * Describes a filtered listing of virtual items. Most filters are nullable, so a caller can leave
 * them unset as something distinct from an explicit false. The filters cover text search over
 * names, descriptions and tags, tag and collection membership, modification time, images, linkage,
 * collection role, vectoring, legacy ids, translation, language and a special collection. Paged
 * and UseOrOnType are plain bools set in the constructor, so they always carry a value. The class
 * is marked with the VirtualItems identifier.
 */
using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Models;
using Bratalor.Insights.Cloud.Domain.Client.Models;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Queries
{
    [Identifier("VirtualItems")]
    public class VirtualItemGetAllQuery
    {
        public VirtualItemGetAllQuery()
        {
            // Paging is on unless a caller sets it off, and PageParameters may still be null here.
            Paged = true;
            // Starts false and, unlike the nullable filters, can't be left unset.
            UseOrOnType = false;
        }

        public PageParametersModel PageParameters { get; set; }
        public bool? Archived { get; set; }
        public IEnumerable<string> Ids { get; set; }
        public string SearchText { get; set; }
        public bool? SearchDescriptions { get; set; }
        public bool? SearchTags { get; set; }
        public IEnumerable<string> Tags { get; set; }
        public IEnumerable<string> CollectionIds { get; set; }
        public DateTime? ModifiedOnOrAfter { get; set; }
        public string Name { get; set; }
        public bool? HasImage { get; set; }
        public bool? Linked { get; set; }
        public bool Paged { get; set; }
        public bool UseOrOnType { get; set; }
        public bool? IsCollection { get; set; }
        public bool? IsCollectionItem { get; set; }
        public bool? IsOrphan { get; set; }
        public bool? IsVectored { get; set; }
        public string LegacyId { get; set; }
        public bool? HasLegacyId { get; set; }
        public ClientContextModel ClientContext { get; set; }
        public string Language { get; set; }
        public bool? TranslationRequired { get; set; }
        /// <summary>
        /// May be given as an enum value, with SpecialCollectionId as a separate string field.
        /// </summary>
        public VirtualItemSpecialCollectionEnum? SpecialCollection { get; set; }
        public string SpecialCollectionId { get; set; }
    }
}
