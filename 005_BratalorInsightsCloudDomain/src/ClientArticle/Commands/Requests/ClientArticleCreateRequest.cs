/*
 * Carries what the aggregate's constructor reads (client id, article id, message), plus a
 * SendEmail flag that the aggregate itself never reads.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ClientArticle.Commands.Requests
{
  public class ClientArticleCreateRequest : IClientArticleRequest, IAggregateRequest
  {
    public ClientArticleCreateRequest()
    {
      // Unless a caller sets it otherwise, SendEmail is true.
      SendEmail = true;
    }

    [Required]
    public string ClientId { get; set; }

    [Required]
    public string ArticleId { get; set; }

    [MaxLength(600)]
    public string Message { get; set; }

    public bool SendEmail { get; set; }
  }
}
