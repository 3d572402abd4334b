/*
 * Email and name of a recipient who is not yet a client; both are marked required for validation.
 */
namespace Bratalor.Insights.Cloud.Domain.Invitation.Models
{
  using System.ComponentModel.DataAnnotations;
  using Bratalor.Insights.Cloud.Domain.Common.Models;

  public class InvitationClientProspectModel
  {
    [Required]
    public string Email { get; set; }

    [Required]
    public PersonNameModel Name { get; set; }
  }
}
