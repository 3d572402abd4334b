using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Models
{
    /// <summary>
    /// This class holds a summary of information for a Virtual Item to help display virtual items on Client and Inventory
    /// </summary>
    public class VirtualItemDisplaySummaryModel
    {
        /// <summary>
        /// Identifier of virtual item
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Name of virtual items
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The main and thumbnail images for the vector  object specific to the Client or Inventory
        /// </summary>
        public MasterAndHtmlImageModel Image { get; set; }

        /// <summary>
        /// Description for virtual item
        /// </summary>
        /// <example>Overview</example>
        public string Description { get; set; }

        /// <summary>
        /// The optional language dependent description sections of the document
        /// </summary>
        /// <remarks>
        /// Sections with the same name are joined in the UI. 
        /// This e.g. allows the inclusion of images or tables in the section.
        /// </remarks>
        public IEnumerable<DescriptionSectionWithNameModel> DescriptionSections { get; set; }

    }
}
