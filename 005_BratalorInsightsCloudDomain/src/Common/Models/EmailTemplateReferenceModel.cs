/*
 * Refers to a template by id and version number, with no validation attributes.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.Common.Models
{
    public class EmailTemplateReferenceModel
    {
        public string Id { get; set; }

        public int Version { get; set; }
    }
}
