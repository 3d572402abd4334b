/*
 * Wraps the required invitation URL built by the invitation query handler.
 */
namespace Bratalor.Insights.Cloud.Domain.Invitation.Models
{
  using System.ComponentModel.DataAnnotations;

  public class InvitationUrlModel
  {
    [Required]
    public string Url { get; set; }
  }
}
