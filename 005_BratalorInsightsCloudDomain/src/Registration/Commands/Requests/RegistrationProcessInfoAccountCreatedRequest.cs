/*
 * Records the created account id, and the entity that accepts it marks the run Completed.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationProcessInfoAccountCreatedRequest : IRegistrationRequest, IAggregateRequest
    {
        #region Properties

        [Required]
        public string AccountId { get; set; }

        #endregion
    }

}
