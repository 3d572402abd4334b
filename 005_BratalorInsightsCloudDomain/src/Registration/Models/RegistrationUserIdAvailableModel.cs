/*
 * Availability result for a user id: UserId and Available are [Required], while UsedAs and
 * ObjectId are optional and stay null when not set.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Registration.Models
{
    public class RegistrationUserIdAvailableModel
    {
        #region Constructors
        #endregion
        #region Public Properties

        [Required]
        public string UserId { get; set; }

        [Required]
        public bool Available { get; set; }

        public RegistrationEmailAvailableUsedAsEnum? UsedAs { get; set; }
        
        public string ObjectId { get; set; }

        #endregion
    }
}
