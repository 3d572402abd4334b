/*
 * Carries one required Email for an administrator email change request.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Administrator.Commands.Requests
{
    public class AdministratorChangeEmailRequest : IAdministratorRequest, IAggregateRequest
    {
        [Required]
        public string Email { get; set; }
    }
}
