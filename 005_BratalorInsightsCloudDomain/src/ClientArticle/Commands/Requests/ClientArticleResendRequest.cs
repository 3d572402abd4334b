/*
 * Carries only the replacement message, limited to 600 characters, which Apply writes while
 * refreshing LastSentDate.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ClientArticle.Commands.Requests
{
  public class ClientArticleResendRequest : IClientArticleRequest, IAggregateRequest
  {
    [MaxLength(600)]
    public string Message { get; set; }
  }
}
