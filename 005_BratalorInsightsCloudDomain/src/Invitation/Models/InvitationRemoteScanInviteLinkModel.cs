/*
 * Link for a remote scan invite, keyed by account id and id, carrying a required URL.
 */
namespace Bratalor.Insights.Cloud.Domain.Invitation.Models
{
  using System.ComponentModel.DataAnnotations;

  public class InvitationRemoteScanInviteLinkModel
  {
    [Required]
    public string AccountId { get; set; }

    [Required]
    public string Id { get; set; }

    [Required]
    public string Url { get; set; }
  }
}
