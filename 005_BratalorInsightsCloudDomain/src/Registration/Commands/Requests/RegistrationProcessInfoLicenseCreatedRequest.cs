/*
 * Carries the license to record; the entity accepts it only while Processing and only once, and
 * throws on null.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Insights.Cloud.Domain.Account.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationProcessInfoLicenseCreatedRequest : IRegistrationRequest, IAggregateRequest
    {
        #region Properties

        [Required]
        public AccountCreateLicenseRequest License { get; set; }

        #endregion
    }

}
