/*
 * Carries account details plus an optional user id and password, and validation requires both
 * person info and contact info.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Insights.Cloud.Domain.Client.Models;

namespace Bratalor.Insights.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationChangeAccountInfoRequest : IRegistrationRequest, IAggregateRequest
    {
        #region Constructors

        /// <summary>
        /// ShowProfessionalProducts defaults to true, as in RegistrationAccountInfoValueObject, so
        /// an omitted value means true.
        /// </summary>
        public RegistrationChangeAccountInfoRequest()
        {
            // Force the client to make the decision
            this.ShowProfessionalProducts = true;
        }

        #endregion

        #region Properties

        public string UserId { get; set; }

        public string Password { get; set; }

        [Required]
        public ClientPersonInfoModel PersonInfo { get; set; }

        [Required]
        public ClientContactInfoModel ContactInfo { get; set; }

        public bool ShowProfessionalProducts { get; set; }

        #endregion
    }
}
