/*
 * Invitation recipient; a non-null Prospect makes the query handler use its name instead of
 * loading a client by Id.
 */
namespace Bratalor.Insights.Cloud.Domain.Invitation.Models
{
  public class InvitationClientModel
  {
    public string Id { get; set; }

    public string ParentId { get; set; }

    public string ParentRemoteAccountId { get; set; }

    public InvitationClientProspectModel Prospect { get; set; }
  }
}
