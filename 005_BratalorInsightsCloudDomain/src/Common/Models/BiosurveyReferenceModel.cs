/*
 * Refers to an item by id and version number. Both members carry the Required annotation.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Common.Models
{
    public class BiosurveyReferenceModel
    {
        [Required]
        public string Id { get; set; }

        [Required]
        public int Version { get; set; }
    }
}
