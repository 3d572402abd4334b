/*
 * Selects one template version by Id and integer Version, both tagged with Identifier attributes;
 * Language picks the translation applied to the body.
 */
using System;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.TextTemplate.Queries
{
    public class TextTemplateGetByIdAndVersionQuery
    {
        [Identifier("TextTemplates")]
        public string Id { get; set; }

        [Identifier("Versions")]
        public int Version { get; set; }
        
        public string Language { get; set; }
    }
}
