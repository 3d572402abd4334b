/*
 * Parameters for listing text templates: paging, an optional archived filter, a blob-modified
 * cutoff, and the language the handler translates bodies into afterwards.
 */
using System;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.TextTemplate.Queries
{
    [Identifier("TextTemplates")]
    public class TextTemplateGetAllQuery
    {
        #region Properties

        public PageParametersModel PageParameters { get; set; }

        #endregion
        public bool? Archived { get; set; }

        public DateTime? BlobModifiedOnOrAfter { get; set; }
        
        public string Language { get; set; }
    }
}
