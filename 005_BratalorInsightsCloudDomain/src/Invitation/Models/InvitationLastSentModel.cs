/*
 * Records which email address an invitation was last sent to and when; both fields are required.
 */
namespace Bratalor.Insights.Cloud.Domain.Invitation.Models
{
  using System;
  using System.ComponentModel.DataAnnotations;

  public class InvitationLastSentModel
  {
    [Required]
    public string Email { get; set; }

    [Required]
    public DateTime Date { get; set; }
  }
}
