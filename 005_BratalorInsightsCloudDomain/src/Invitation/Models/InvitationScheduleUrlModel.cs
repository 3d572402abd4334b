/*
 * Wraps the required schedule URL built by the invitation query handler.
 */
namespace Bratalor.Insights.Cloud.Domain.Invitation.Models
{
  using System.ComponentModel.DataAnnotations;

  public class InvitationScheduleUrlModel
  {
    [Required]
    public string Url { get; set; }
  }
}
