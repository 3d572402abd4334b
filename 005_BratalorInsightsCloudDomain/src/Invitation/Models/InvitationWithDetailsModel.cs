/*
 * Invitation paired with its resolved client name and, when its program run names a program, that
 * program's name.
 */
namespace Bratalor.Insights.Cloud.Domain.Invitation.Models
{
  using System.ComponentModel.DataAnnotations;
  using Bratalor.Insights.Cloud.Domain.Common.Models;

  public class InvitationWithDetailsModel
  {
    [Required]
    public InvitationModel Invitation { get; set; }

    [Required]
    public PersonNameModel ClientName { get; set; }

    public string ProgramName { get; set; }
  }
}
