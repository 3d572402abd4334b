/*
 * Filter and paging parameters for listing registrations, handed unchanged to the registration
 * reader. Every filter is a string or a nullable value, so each can be left unset. The handler's
 * pending-registration lookup sets UserId, ProcessInfoStatus Processing and a page size of one.
 */
using System;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.Registration.Models;

namespace Bratalor.Insights.Cloud.Domain.Registration.Queries
{
    [Identifier("Registrations")]
    public class RegistrationGetAllQuery
    {
        #region Public Properties  

        public PageParametersModel PageParameters { get; set; }

        public DateTime? CreatedOnOrAfter { get; set; }

        public DateTime? CreatedBefore { get; set; }

        public string SearchText { get; set; }

        public RegistrationStatusEnum? Status { get; set; }

        public  RegistrationProcessInfoStatusEnum? ProcessInfoStatus { get; set; }

        public string UserId { get; set; }

        public string Email { get; set; }

        public bool? HasAccountInfo { get; set; }
        
        public bool? HasAccountId { get; set; }

        public bool? HasLicense { get; set; }

        #endregion
    }
}
