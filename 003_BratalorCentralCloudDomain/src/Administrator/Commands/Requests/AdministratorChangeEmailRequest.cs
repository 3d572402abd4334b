/*
 * Carries a new email for an administrator; the aggregate's matching Apply overload swaps in this
 * email and keeps the current person name.
 */
namespace Bratalor.Central.Cloud.Domain.Administrator.Commands.Requests
{
    using System.ComponentModel.DataAnnotations;
    using ZettaVision.CloudCore.Domain.Requests;
    using Bratalor.Central.Cloud.Domain.Administrator.Models;
    using Bratalor.Central.Cloud.Domain.Common.Models;

    public class AdministratorChangeEmailRequest : IAdministratorRequest, IAggregateRequest
    {
        [Required]
        public string Email { get; set; }
    }
}
