using Bratalor.Insights.Cloud.Domain.Common.Models;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Common;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Models
{
    /// <summary>
    /// Full record of a virtual item, used as an aggregate model. Validation comes from the data
    /// annotation attributes, so they only apply where a validator runs over this model. The string
    /// length limits allow empty strings, since MinimumLength is zero, except for Id, which needs
    /// at least one character and must match the entity id pattern.
    /// </summary>
    public class VirtualItemModel: IAggregateModel
    {
        /// <summary>
        /// Sets TranslationDescriptionRequired to false. A bool already defaults to false, so this
        /// only makes the starting value explicit. Deserialization into this model can still
        /// overwrite it.
        /// </summary>
        public VirtualItemModel()
        {
            // Required on a non-nullable bool never fails, because the property always has a
            // value. It only marks the field as expected in the contract.
            TranslationDescriptionRequired = false;
        }


        /// <summary>
        ///     A unique identifier for a Virtual Item
        /// </summary>
        /// <example>
        ///     vi-1234567890
        /// </example>
        [Required]
        [RegularExpression( PatternConstants.EntityIdPattern )]
        [StringLength( 255, ErrorMessage = ErrorConstants.StringLengthErrorMessage, MinimumLength = 1 )]
        public string Id { get; set; }

        /// <summary>
        ///     The hash value of the latest item in the vector or an optimistic counter
        /// </summary>
        public string ETag { get; set; }

        /// <summary>
        ///     Audit trail information
        /// </summary>
        [Required]
        public AggregateInfoModel AggregateInfo { get; set; }

        /// <summary>
        ///     Indication to flag if the virtual item is archived
        /// </summary>
        [Required]
        public bool Archived { get; set; }

        /// <summary>
        ///     Virtual Item Name
        /// </summary>
        /// <example>Vitamin A</example>
        [Required]
        public string Name { get; set; }

        /// <summary>
        ///     Long description
        /// </summary>
        [StringLength( 8000, ErrorMessage = ErrorConstants.StringLengthErrorMessage, MinimumLength = 0 )]
        public string LongDescription { get; set; }

        /// <summary>
        ///     Short description for virtual item
        /// </summary>
        /// <example>What is Vitamin A?</example>
        [StringLength( 4000, ErrorMessage = ErrorConstants.StringLengthErrorMessage, MinimumLength = 0 )]
        public string ShortDescription { get; set; }

        /// <summary>
        ///     Description for virtual item
        /// </summary>
        /// <example>Overview</example>
        [StringLength( 8000, ErrorMessage = ErrorConstants.StringLengthErrorMessage, MinimumLength = 0 )]
        public string Description { get; set; }

        /// <summary>
        /// The optional language dependent description sections of the document
        /// </summary>
        /// <remarks>
        /// Sections with the same name are joined in the UI.
        /// This e.g. allows the inclusion of images or tables in the section.
        /// </remarks>
        public IEnumerable<DescriptionSectionWithNameModel> DescriptionSections { get; set; }

        /// <summary>
        ///     Signature for virtual item
        /// </summary>
        /// <example>Health Plan Ltd.</example>
        [StringLength( 400, ErrorMessage = ErrorConstants.StringLengthErrorMessage, MinimumLength = 0 )]
        public string Signature { get; set; }

        /// <summary>
        ///     Flag to indicate if virtual item is linked
        /// </summary>
        [Required]
        public bool Linked { get; set; }

        /// <summary>
        ///     Client restriction of virtual item
        /// </summary>
        [Required]
        public ClientRestrictionsModel ClientRestrictions { get; set; }

        /// <summary>
        ///     Tags for virtual items
        /// </summary>
        public IEnumerable<string> Tags { get; set; }

        /// <summary>
        ///     Collection IDs item(s) of this VirtualItem
        /// </summary>
        public IEnumerable<string> CollectionIds { get; set; }

        /// <summary>
        ///     Whether the VirtualItem is a collection itself
        /// </summary>
        public bool IsCollection { get; set; }

        /// <summary>
        ///     Whether the VirtualItem is a collection item
        /// </summary>
        public bool IsCollectionItem { get; set; }

        /// <summary>
        ///     Whether the VirtualItem is a referenced by a vector
        /// </summary>
        public bool IsVectored { get; set; }

        /// <summary>
        ///     Legacy identifier
        /// </summary>
        /// <example>
        ///     Item123
        /// </example>
        [StringLength( 255, ErrorMessage = ErrorConstants.StringLengthErrorMessage, MinimumLength = 0 )]
        public string LegacyId { get; set; }

        /// <summary>
        ///     First additional reference link
        /// </summary>
        [StringLength( 2048, ErrorMessage = ErrorConstants.StringLengthErrorMessage, MinimumLength = 0 )]
        [Url( ErrorMessage = ErrorConstants.InvalidUrlErrorMessage )]
        public string ReferenceLink1 { get; set; }

        /// <summary>
        ///     Second additional reference link
        /// </summary>
        [StringLength( 2048, ErrorMessage = ErrorConstants.StringLengthErrorMessage, MinimumLength = 0 )]
        [Url( ErrorMessage = ErrorConstants.InvalidUrlErrorMessage )]
        public string ReferenceLink2 { get; set; }

        /// <summary>
        /// The main and thumbnail images for the VirtualItem
        /// </summary>
        public MasterAndHtmlImageModel Image { get; set; }

        /// <summary>
        ///     Indicator whether the translation of the aggregate is required
        /// </summary>
        [Required]
        public bool TranslationRequired { get; set; }

        /// <summary>
        ///     Indicator whether the translation of the description of the aggregate is required
        /// </summary>
        [Required]
        public bool TranslationDescriptionRequired { get; set; }

        /// <summary>
        /// Flag to indicate if collection items have a custom order
        /// </summary>
        public bool CollectionItemsHaveCustomOrder { get; set; }
    }
}
