using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.Common.Validators;

namespace Bratalor.Insights.Cloud.Domain.Associate.Commands.Requests
{
    /// <summary>
    /// A non-empty UserId takes precedence, and Email and Password are then ignored. Otherwise the
    /// handler fills UserId after creating a user.
    /// </summary>
    public class AssociateAcceptInvitationRequest : IAssociateRequest
    {
        public string UserId {get;set;} // When provided -> Attach the associate to this user

        public string Email {get; set;} // When provided with password -> create a new user account.
        public string Password {get; set;}
    }
}
