/*
 * Creates and resends client articles, and notifies the client about them by email or text
 * message. Each public handler validates its command, builds or loads the aggregate, runs the
 * shared notification path and only then inserts or updates through the repository, so any
 * exception thrown while notifying leaves nothing persisted. The notification path loads the
 * article, the sending account and the client (plus its parent, if any), follows their remote
 * links to the linked account and profiles, and enforces the feature, linking and blocking rules.
 * It then picks text or email from the linked account's communication preference. Both channels
 * fill a template from the same placeholder dictionary.
 */
namespace Bratalor.Insights.Cloud.Domain.ClientArticle.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Bratalor.Insights.Cloud.Domain.Account.Models;
    using Bratalor.Insights.Cloud.Domain.Account.Queries;
    using Bratalor.Insights.Cloud.Domain.Article.Queries;
    using Bratalor.Insights.Cloud.Domain.Client.Queries;
    using Bratalor.Insights.Cloud.Domain.ClientArticle.Commands.Requests;
    using Bratalor.Insights.Cloud.Domain.ClientArticle.Exceptions;
    using Bratalor.Insights.Cloud.Domain.ClientArticle.Infrastructure;
    using Bratalor.Insights.Cloud.Domain.ClientArticle.Models;
    using Bratalor.Insights.Cloud.Domain.ClientArticle.Queries;
    using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;
    using Bratalor.Insights.Cloud.Domain.Common.Models;
    using Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands;
    using Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands.Requests;
    using Bratalor.Insights.Cloud.Domain.TextTemplate.Commands;
    using Bratalor.Insights.Cloud.Domain.TextTemplate.Commands.Requests;

    /// <summary>
    /// Stateless apart from the injected collaborators, so one instance can serve both command
    /// types.
    /// </summary>
    public class ClientArticleCommandHandler : IClientArticleCommandHandler
    {
        /// <summary>
        /// Feature id that must appear in the sending account's license feature list before any
        /// client article can be created or resent.
        /// </summary>
        private const string SubFeatureId = "clientengagement";

        private readonly IClientArticleRepository clientArticleRepository;
        private readonly IClientArticleReader clientArticleReader;
        private readonly IAccountQueryHandler accountQueryHandler;
        private readonly IClientQueryHandler clientQueryHandler;
        private readonly IClientArticleQueryHandler clientArticleQueryHandler;
        private readonly IArticleQueryHandler articleQueryHandler;
        private readonly IEmailTemplateCommandHandler emailTemplateCommandHandler;
        private readonly ITextTemplateCommandHandler textTemplateCommandHandler;
        private readonly IUrlShortener urlShortener;
        private readonly ITexter texter;
        private readonly IEmailer emailer;

        public ClientArticleCommandHandler(
            IClientArticleRepository clientArticleRepository,
            IClientArticleReader clientArticleReader,
            IAccountQueryHandler accountQueryHandler,
            IClientQueryHandler clientQueryHandler,
            IClientArticleQueryHandler clientArticleQueryHandler,
            IArticleQueryHandler articleQueryHandler,
            IEmailTemplateCommandHandler emailTemplateCommandHandler,
            ITextTemplateCommandHandler textTemplateCommandHandler,
            IUrlShortener urlShortener,
            ITexter texter,
            IEmailer emailer)
        {
            this.clientArticleRepository = clientArticleRepository;
            this.clientArticleReader = clientArticleReader;
            this.accountQueryHandler = accountQueryHandler;
            this.clientQueryHandler = clientQueryHandler;
            this.clientArticleQueryHandler = clientArticleQueryHandler;
            this.articleQueryHandler = articleQueryHandler;
            this.emailTemplateCommandHandler = emailTemplateCommandHandler;
            this.textTemplateCommandHandler = textTemplateCommandHandler;
            this.urlShortener = urlShortener;
            this.texter = texter;
            this.emailer = emailer;
        }

        /// <summary>
        /// Create flow: the aggregate is built in memory, the notification is attempted, and the
        /// record is inserted last, so a failed lookup, rule check or send means no insert.
        /// </summary>
        public async Task<ClientArticleModel> HandleAsync(ClientArticleCommand<ClientArticleCreateRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(ClientArticleCommand<ClientArticleCreateRequest>.Request));
            }

            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(command.Request.ClientId, nameof(command.Request.ClientId));
            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(command.Request.ArticleId, nameof(command.Request.ArticleId));

            // The id is the client id and article id joined by a dot, e.g. client "c7" and article
            // "a3" give "c7.a3"; the notification path splits this string back into its two parts.
            command.Identifier.Id = $"{command.Request.ClientId}.{command.Request.ArticleId}";
            var clientArticleAggregate = new Aggregate.ClientArticleAggregate(command.Identifier, command.Request);

            // Runs even when SendEmail is false: the lookups and the feature, link and block
            // checks still happen and can throw, and only the actual sending is skipped.
            await this.SendClientArticleNotificationToClientAsync(
              command.Identifier.AccountId,
              command.Identifier.Id,
              command.Request.Message,
              command.Request.SendEmail,
              cancellationToken).ConfigureAwait(false);

            // Inserts with the creating user and default values for the remaining optional
            // arguments.
            return await this.clientArticleRepository.InsertAsync(clientArticleAggregate, command.CreatedByUserId, default(DateTime?), default(string), default(DateTime?), cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Resend flow: loads the stored aggregate, applies the resend request to it, notifies and
        /// then updates the stored record.
        /// </summary>
        public async Task<ClientArticleModel> HandleAsync(ClientArticleCommand<ClientArticleResendRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(ClientArticleCommand<ClientArticleResendRequest>.Request));
            }

            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(command.Identifier.AccountId, nameof(command.Identifier.AccountId));
            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));
            // A resend requires an ETag on the identifier, which is handed to LoadAsync together
            // with the id.
            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            var clientArticleAggregateWithMetadata = await this.clientArticleRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            clientArticleAggregateWithMetadata.Aggregate.Apply(command.Request);

            // Unlike create, resend always passes true for sending, so a message is sent on every
            // successful resend.
            await this.SendClientArticleNotificationToClientAsync(
              command.Identifier.AccountId,
              command.Identifier.Id,
              command.Request.Message,
              true,
              cancellationToken).ConfigureAwait(false);

            // Update happens only after the notification returns without an exception.
            return await this.clientArticleRepository.UpdateAsync(clientArticleAggregateWithMetadata, command.CreatedByUserId, default(DateTime?), cancellationToken).ConfigureAwait(false);
        }

        private async Task SendClientArticleNotificationToClientAsync(
            string wpAccountId,
            string clientArticleId,
            string message,
            bool sendEmail,
            CancellationToken cancellationToken)
        {
            // Do not load aggregate using client engagement repository, as it could be "blocked" by archived account
            // The sent article clientArticleId field is composite field, that contains both, clientId and articleId
            var clientId = clientArticleId.Split('.')[0];
            // Index 0 is the client id and index 1 the article id, matching the format built in
            // the create handler.
            var articleId = clientArticleId.Split('.')[1];

            // The article is loaded without its body; only its name is used later, as the article
            // title placeholder.
            var article = await this.articleQueryHandler.HandleAsync(
              new ArticleGetByIdWithoutBodyQuery
              {
                  Id = articleId
              }).ConfigureAwait(false);

            var wpAccount = await this.accountQueryHandler.HandleAsync(
              new AccountGetByIdQuery
              {
                  Id = wpAccountId
              }).ConfigureAwait(false);

            // The `!= true` comparison also rejects a missing license or a missing feature list,
            // because a null result is not equal to true.
            if (wpAccount.License?.FeatureIds?.Any(f => f == SubFeatureId) != true)
            {
                throw new InvalidOperationException($"Cannot create ClientArticle without the '{SubFeatureId}' feature.");
            }

            var client = await this.clientQueryHandler.HandleAsync(
              new ClientGetByIdQuery
              {
                  AccountId = wpAccountId,
                  Id = clientId,
              }).ConfigureAwait(false);

            // The parent is looked up in the same sending account as the child; it stays null for
            // a client without a parent id.
            Client.Models.ClientModel parentClient = null;
            if (client.ParentId != null)
            {
                parentClient = await this.clientQueryHandler.HandleAsync(
                  new ClientGetByIdQuery
                  {
                      AccountId = wpAccountId,
                      Id = client.ParentId,
                  }).ConfigureAwait(false);
            }

            // These three locals are filled only through remote links: the linked account, and the
            // linked profiles for the parent and for the child or the client itself.
            AccountModel clientRemoteAccount = null;
            Client.Models.ClientModel effectiveParentClient = null;
            Client.Models.ClientModel effectiveClient = null;
            if (parentClient != null)
            {
                // With a parent, the linked account comes from the parent's remote link, and the
                // parent's contact profile is read from that account.
                if (parentClient.RemoteClient != null)
                {
                    clientRemoteAccount = await this.accountQueryHandler.HandleAsync(new AccountGetByIdQuery
                    {
                        Id = parentClient.RemoteClient.AccountId
                    }).ConfigureAwait(false);

                    var parentClientRemoteClient = await this.clientQueryHandler.HandleAsync(new ClientGetByIdQuery
                    {
                        AccountId = clientRemoteAccount.Id,
                        Id = "1" // parent (consumer) client contact info is stored in the main profile
                    }).ConfigureAwait(false);

                    effectiveParentClient = parentClientRemoteClient;

                    // The child's linked profile is read using the child's own remote account id
                    // and client id, not the main profile.
                    if (client.RemoteClient != null)
                    {
                        var childClientRemoteClient = await this.clientQueryHandler.HandleAsync(new ClientGetByIdQuery
                        {
                            AccountId = client.RemoteClient.AccountId,
                            Id = client.RemoteClient.Id
                        }).ConfigureAwait(false);

                        effectiveClient = childClientRemoteClient;
                    }
                }
            }
            else
            {
                // Without a parent, both the linked account and the effective client come from the
                // client's own remote link and that account's main profile.
                if (client.RemoteClient != null)
                {
                    clientRemoteAccount = await this.accountQueryHandler.HandleAsync(new AccountGetByIdQuery
                    {
                        Id = client.RemoteClient.AccountId
                    }).ConfigureAwait(false);

                    var consumerClient = await this.clientQueryHandler.HandleAsync(new ClientGetByIdQuery
                    {
                        AccountId = client.RemoteClient.AccountId,
                        Id = "1" // parent (consumer) client contact info is stored in the main profile
                    }).ConfigureAwait(false);

                    effectiveClient = consumerClient;
                }
            }

            // Linking rules: a client without a parent must itself be linked, and a client with a
            // parent needs both the parent and the child linked; each case has its own message.
            if (parentClient == null && effectiveClient == null)
            {
                throw new InvalidOperationException("Cannot send article to the client if the client not linked");
            }
            else if (parentClient != null && effectiveParentClient == null)
            {
                throw new InvalidOperationException("Cannot send article to the client about child if the parent client not linked");
            }
            else if (parentClient != null && effectiveClient == null)
            {
                throw new InvalidOperationException("Cannot send article to the client about child if the child client not linked");
            }

            // If client article is created on client account, it is sent to provider account. On sending request, provider might have
            // added client account to remote account black list. In that case, just fail the request.
            var remoteAccount = clientRemoteAccount.RemoteAccounts?.SingleOrDefault(r => r.Id == wpAccountId);
            // Only an entry for the sending account that is marked archived blocks the request; a
            // missing list or no matching entry lets it through. SingleOrDefault throws if more
            // than one entry has the sending account's id.
            if (remoteAccount?.Archived == true)
            {
                throw new ClientArticleCannotCreateAccountIsBlockedException($"Cannot create client article. Account {wpAccountId} is blocked by remote account {client.RemoteClient.AccountId}");
            }

            // The linked profiles are preferred over the local client records for addressing and
            // for naming in the templates.
            var keyAccountForComms = clientRemoteAccount;
            var keyClientForComms = effectiveClient ?? client;
            var keyParentClientForComms = effectiveParentClient ?? parentClient;

            if (sendEmail)
            {
                // Text is chosen only when a preference exists and its method is Text; a missing
                // preference falls through to email.
                if (keyAccountForComms != null
                    && keyAccountForComms.Settings.CommunicationPreference != null
                    && keyAccountForComms.Settings.CommunicationPreference.Method == AccountSettingsCommunicationPreferenceMethodEnum.Text)
                {
                    await this.SendClientArticleTextNotificationAsync(
                        wpAccount,
                        clientArticleId,
                        keyAccountForComms,
                        keyClientForComms,
                        keyParentClientForComms,
                        message,
                        article,
                        cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    await this.SendClientArticleEmailNotificationAsync(
                        wpAccount,
                        clientArticleId,
                        keyAccountForComms,
                        keyClientForComms,
                        keyParentClientForComms,
                        message,
                        article,
                        cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Email channel: fetches the article URL, fills the placeholders, resolves the recipient
        /// and template, renders the template and sends it with the sending account's primary
        /// contact as reply-to.
        /// </summary>
        private async Task SendClientArticleEmailNotificationAsync(
            AccountModel wpAccount,
            string clientArticleId,
            AccountModel clientRemoteAccount,
            Client.Models.ClientModel effectiveClient,
            Client.Models.ClientModel effectiveParentClient,
            string message,
            Article.Models.ArticleWithoutBodyModel article,
            CancellationToken cancellationToken)
        {
            // The URL is looked up under the sending account and the composite client article id.
            var clientArticleUrlModel = await this.clientArticleQueryHandler.HandleAsync(new ClientArticleGetUrlQuery { AccountId = wpAccount.Id, Id = clientArticleId }).ConfigureAwait(false);

            var placeholderDictionary = GetPlaceholderDictionary(wpAccount, effectiveClient, effectiveParentClient, clientArticleUrlModel.Url, message, article);

            var toEmailId = this.GetToEmail(clientRemoteAccount, effectiveClient, effectiveParentClient);
            var emailTemplateId = this.GetNotificationTemplateId(effectiveParentClient);

            var populatedEmailTemplateModel = await this.emailTemplateCommandHandler.HandleAsync(
                new EmailTemplateCommand<EmailTemplateCreatePopulatedEmailTemplateRequest>(
                    new EmailTemplateIdentifier(emailTemplateId),
                    new EmailTemplateCreatePopulatedEmailTemplateRequest { PlaceholderDictionary = placeholderDictionary }), cancellationToken).ConfigureAwait(false);

            // The template id is passed as DebugText alongside the rendered subject and body.
            await this.emailer.SendAsync(
                new EmailSendRequestModel
                {
                    Body = populatedEmailTemplateModel.Body,
                    To = new[] { toEmailId },
                    Subject = populatedEmailTemplateModel.Subject,
                    DebugText = emailTemplateId,
                    ReplyTo = Account.AccountPrimaryContactEmailGetter.GetEmail(wpAccount),
                }).ConfigureAwait(false);
        }

        /// <summary>
        /// Text channel: same lookups as email, but the URL is shortened before it goes into the
        /// message and the number comes from the linked account's text preference.
        /// </summary>
        private async Task SendClientArticleTextNotificationAsync(
            AccountModel wpAccount,
            string clientArticleId,
            AccountModel clientRemoteAccount,
            Client.Models.ClientModel effectiveClient,
            Client.Models.ClientModel effectiveParentClient,
            string message,
            Article.Models.ArticleWithoutBodyModel article,
            CancellationToken cancellationToken)
        {
            var clientArticleUrlModel = await this.clientArticleQueryHandler.HandleAsync(new ClientArticleGetUrlQuery { AccountId = wpAccount.Id, Id = clientArticleId }, cancellationToken).ConfigureAwait(false);

            string shortenedUrl = null;
            // An empty or missing URL is not shortened, so the placeholder is then null.
            if (!string.IsNullOrEmpty(clientArticleUrlModel.Url))
            {
                shortenedUrl = await this.urlShortener.ShortenAsync(clientArticleUrlModel.Url, cancellationToken).ConfigureAwait(false);
            }

            var toSms = this.GetToText(clientRemoteAccount);
            var textTemplateId = this.GetNotificationTemplateId(effectiveParentClient);

            var placeholder = GetPlaceholderDictionary(wpAccount, effectiveClient, effectiveParentClient, shortenedUrl, message, article);

            var populatedTextTemplateModel = await this.textTemplateCommandHandler.HandleAsync(
                new TextTemplateCommand<TextTemplateCreatePopulatedTextTemplateRequest>(
                    new TextTemplateIdentifier(textTemplateId),
                    new TextTemplateCreatePopulatedTextTemplateRequest { PlaceholderDictionary = placeholder }), cancellationToken).ConfigureAwait(false);

            await this.texter.SendAsync(
                toSms,
                populatedTextTemplateModel.Body,
                cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// A parent present means the message is about a child, so the child variant of the
        /// template is used; the same ids serve both email and text templates.
        /// </summary>
        private string GetNotificationTemplateId(Client.Models.ClientModel effectiveParentClient)
        {
            if (effectiveParentClient != null)
            {
                return "clientarticleaboutchild";
            }

            return "clientarticle";
        }

        /// <summary>
        /// Builds the values substituted into the templates; the linked account's settings play no
        /// part here, only the sending account, the client and parent profiles, the URL, the
        /// message and the article name.
        /// </summary>
        private static Dictionary<string, string> GetPlaceholderDictionary(
            AccountModel wpAccount,
            Client.Models.ClientModel effectiveClient,
            Client.Models.ClientModel effectiveParentClient,
            string articleUrl,
            string message,
            Article.Models.ArticleWithoutBodyModel article)
        {
            var placeholderDictionary = new Dictionary<string, string> {
                { "wpname", wpAccount.MasterClientInfo.PersonInfo.Name.ToLong() },
                { "clientname", effectiveClient.PersonInfo.Name.ToShort() },
                { "wpcontactinfo", Account.AccountContactInfoEmailSignatureGenerator.Generate(wpAccount) },
                { "articleurl", articleUrl },
                { "articletitle", article.Name },
                { "message", message }
            };

            // For a child, "clientname" is overwritten with the parent's name and
            // "childclientname" is set from the child's short name.
            if (effectiveParentClient != null)
            {
                // Example: for a child whose parent is linked, "clientname" becomes the parent's
                // short name and "childclientname" holds the child's short name, so the message
                // can address the parent about the child.
                placeholderDictionary.Add("childclientname", effectiveClient.PersonInfo.Name.ToShort());
                placeholderDictionary["clientname"] = effectiveParentClient.PersonInfo.Name.ToShort();
            }

            return placeholderDictionary;
        }

        /// <summary>
        /// Recipient order: the linked account's master contact email first, then the parent's
        /// contact email, then the client's own.
        /// </summary>
        private string GetToEmail(AccountModel clientRemoteAccount, Client.Models.ClientModel effectiveClient, Client.Models.ClientModel effectiveParentClient)
        {
            if (clientRemoteAccount != null)
            {
                return clientRemoteAccount.MasterClientInfo.ContactInfo.Email;
            }

            if (effectiveParentClient != null)
            {
                return effectiveParentClient.ContactInfo.Email;
            }

            return effectiveClient.ContactInfo.Email;
        }

        /// <summary>
        /// Only called on the text branch, where the communication preference has already been
        /// checked to exist with method Text.
        /// </summary>
        private string GetToText(AccountModel clientRemoteAccount)
        {
            return clientRemoteAccount.Settings.CommunicationPreference.Text;
        }
    }
}
