/*
 * Carries the data for creating a program: a required name and description, plus an optional
 * questionnaire id list that may be null or empty.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Program.Commands.Requests
{
    public class ProgramAddRequest : IProgramRequest
    {
        [Required]
        public string Name { get; set; }

        [Required]
        public string Description { get; set; }

        public IEnumerable<string> QuestionnaireIds { get; set; }
    }
}
