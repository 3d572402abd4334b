/*
 * Account details captured in a registration: four properties are marked [Required] for
 * data-annotation validation, and the constructor turns on ShowProfessionalProducts.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Client.Models;

namespace Bratalor.Insights.Cloud.Domain.Registration.Models
{
    public class RegistrationAccountInfoModel
    {
        #region Constructors


        public RegistrationAccountInfoModel()
        {
            // Opt-out default, so a new instance shows professional products unless a caller sets
            // false.
            ShowProfessionalProducts = true;
        }

        #endregion

        #region Public Properties

        [Required]
        public string UserId { get; set; }

        [Required]
        public string Name { get; set; }

        [Required]
        public ClientPersonInfoModel PersonInfo { get; set; }

        [Required]
        public ClientContactInfoModel ContactInfo { get; set; }

        public bool ShowProfessionalProducts{ get; set; }
        #endregion
    }
}
