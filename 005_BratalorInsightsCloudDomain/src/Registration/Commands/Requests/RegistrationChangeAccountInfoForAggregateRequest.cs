/*
 * Passes account info to the aggregate; AccountInfo has no [Required], and a null value clears the
 * registration's account info.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Insights.Cloud.Domain.Registration.Models;

namespace Bratalor.Insights.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationChangeAccountInfoForAggregateRequest : IRegistrationRequest, IAggregateRequest
    {
        #region Properties

        public RegistrationAccountInfoModel AccountInfo { get; set; }

        #endregion
    }
}
