/*
 * Required name and email of a prospective client, matching the fields of
 * InvitationClientProspectModel.
 */
namespace Bratalor.Insights.Cloud.Domain.Invitation.Models
{
  using System.ComponentModel.DataAnnotations;
  using Bratalor.Insights.Cloud.Domain.Common.Models;

  public class InvitationProspectiveClientModel
  {
    [Required]
    public PersonNameModel Name { get; set; }

    [Required]
    public string Email { get; set; }
  }
}
