/*
 * Holds a program entry with an id, a professional flag, a flag for use while inactive, and a name
 * and description.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Account.Models
{
    /* PredefinedCodeFileWriter.WritePartialClass()
     * AvailableProgram (name: AvailableProgram; is aggregate: False) */
    public partial class AccountAvailableProgramModel
    {
        public string Id { get; set; }
    
        public bool IsProfessional { get; set; }
    
        public bool AllowedWhenInactive { get; set; }
    
        /// <summary>
        /// By default Required rejects null, empty and whitespace-only strings, so an entry with a
        /// blank Name or Description fails validation.
        /// </summary>
        [Required]
        public string Name { get; set; }
    
        [Required]
        public string Description { get; set; }
    }
}
