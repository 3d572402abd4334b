/*
 * Article reference for an invitation: the id is required, the message optional.
 */
namespace Bratalor.Insights.Cloud.Domain.Invitation.Models
{
  using System.ComponentModel.DataAnnotations;

  public class InvitationArticleModel
  {
    [Required]
    public string ArticleId { get; set; }

    public string Message { get; set; }
  }
}
