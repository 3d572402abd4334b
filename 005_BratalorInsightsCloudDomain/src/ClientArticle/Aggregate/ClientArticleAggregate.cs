/*
 * Models one article shared with one client under an account: four required ids, an optional
 * message and the time it was last sent. The public constructor fills everything from an
 * identifier plus a create request. Apply then takes a resend request, replacing only the message
 * and the send time. All assignments go through private setters that check their values, so
 * invalid input fails while the aggregate is being built or updated.
 */
using System;
using Newtonsoft.Json;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.ClientArticle.Commands;
using Bratalor.Insights.Cloud.Domain.ClientArticle.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.ClientArticle.Aggregate
{
  public class ClientArticleAggregate : IAggregate
  {
    private string accountId;
    private string id;

    private string clientId;

    private string articleId;

    private string message;

    private ClientArticleAggregate()
    {
    }

    [Identifier("Accounts")]
    public string AccountId
    {
      get => accountId;
      private set
      {
        RequiredStringValidator.Validate(value, nameof(AccountId));
        accountId = value;
      }
    }

    [Identifier("ClientArticles")]
    public string Id
    {
      get => id;
      private set
      {
        RequiredStringValidator.Validate(value, nameof(Id));
        id = value;
      }
    }

    public string ClientId
    {
      get => clientId;
      private set
      {
        RequiredStringValidator.Validate(value, nameof(ClientId));
        clientId = value;
      }
    }

    public string ArticleId
    {
      get => articleId;
      private set
      {
        RequiredStringValidator.Validate(value, nameof(ArticleId));
        articleId = value;
      }
    }

    public DateTime LastSentDate { get; private set; }

    public string Message
    {
      get => message;
      private set
      {
        // Null and empty both end up as null, so Message never holds an empty string.
        if (string.IsNullOrEmpty(value))
        {
          message = null;
          return;
        }

        // The 600-character limit is the same as the MaxLength on the request types; for example,
        // a 601-character message throws here.
        if (value.Length > 600)
        {
          throw new InvalidOperationException(string.Format("Invalid length {0} characters for Message. Max length is 600", value.Length));
        }

        message = value;
      }
    }

    public ClientArticleAggregate(ClientArticleIdentifier identifier, ClientArticleCreateRequest request)
    {
      // The ids come from the identifier, while the client, article and message come from the
      // request.
      AccountId = identifier.AccountId;
      ClientId = request.ClientId;
      ArticleId = request.ArticleId;
      Id = identifier.Id;
      Message = request.Message;
      // Time is taken in UTC.
      LastSentDate = DateTime.UtcNow;
    }

    public void Apply(ClientArticleResendRequest request)
    {
      // The old message is not kept: a resend with a null or empty message clears it to null.
      Message = request.Message;
      LastSentDate = DateTime.UtcNow;
    }
  }
}
