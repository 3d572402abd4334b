/*
 * Result of an email check, built by RegistrationQueryHandler with the caller's raw email rather
 * than its normalized form.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Registration.Models
{
    public class RegistrationEmailAvailableModel
    {
        #region Constructors
        #endregion
        #region Public Properties

        [Required]
        public string Email { get; set; }

        [Required]
        public bool Available { get; set; }

        #endregion
    }
}
