/*
 * Carries a program's new name and description, which are applied together and leave the
 * questionnaire ids untouched.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Program.Commands.Requests
{
    public class ProgramChangeRequest : IProgramRequest
    {
        [Required]
        public string Name { get; set; }

        [Required]
        public string Description { get; set; }
    }
}
