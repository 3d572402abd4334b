/*
 * Answers client-article queries by validating the required ids, passing storage reads to the
 * client-article reader, and enriching some results through other handlers. The
 * listing-with-summary path calls this handler's own listing method, then fetches every referenced
 * article in one unpaged article query and joins the results by id. The URL path splits a
 * composite id, loads the client to reach its linked remote client, and formats a customer-portal
 * link from configuration. The summary path calls the listing method page by page until no
 * continuation token is left. Beyond the injected collaborators, no state is kept between calls.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.Article.Models;
using Bratalor.Insights.Cloud.Domain.Article.Queries;
using Bratalor.Insights.Cloud.Domain.ClientArticle.Infrastructure;
using Bratalor.Insights.Cloud.Domain.ClientArticle.Models;
using Bratalor.Insights.Cloud.Domain.Client.Queries;
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.ClientArticle.Queries
{

    public class ClientArticleQueryHandler : IClientArticleQueryHandler
    {
        private readonly IClientArticleReader clientArticleReader;

        private readonly IArticleQueryHandler articleQueryHandler;

        private readonly ICustomerPortalConfiguration customerPortalConfiguration;

        private readonly IClientQueryHandler clientQueryHandler;

        public ClientArticleQueryHandler(IClientArticleReader clientArticleReader, IArticleQueryHandler articleQueryHandler, ICustomerPortalConfiguration customerPortalConfiguration, IClientQueryHandler clientQueryHandler)
        {
            this.clientArticleReader = clientArticleReader;
            this.articleQueryHandler = articleQueryHandler;
            this.customerPortalConfiguration = customerPortalConfiguration;
            this.clientQueryHandler = clientQueryHandler;
        }

        /// <summary>
        /// Both ids go through the validator before the reader is called, so a missing value is
        /// reported here rather than during the storage lookup.
        /// </summary>
        public async Task<ClientArticleModel> HandleAsync(ClientArticleGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            return await this.clientArticleReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Only AccountId is checked; ClientId, ArticleId and the page parameters pass to the
        /// reader as given.
        /// </summary>
        public async Task<PagedResult<ClientArticleModel>> HandleAsync(ClientArticleGetAllQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));

            return await this.clientArticleReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Enriches one page of client articles; that page's continuation token is copied into the
        /// result, so callers page through the same listing.
        /// </summary>
        public async Task<PagedResult<ClientArticleWithArticleSummaryModel>> HandleAsync(ClientArticleGetAllWithArticleSummaryQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.Query.AccountId, nameof(query.Query.AccountId));

            PagedResult<ClientArticleModel> clientArticles = await this.HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);

            PagedResult<ClientArticleWithArticleSummaryModel> result = new PagedResult<ClientArticleWithArticleSummaryModel>()
            {
                ContinuationToken = clientArticles.ContinuationToken,
                Items = new List<ClientArticleWithArticleSummaryModel>()
            };

            // An empty page returns at once, keeping the token, and skips the article lookup.
            if (!clientArticles.Items.Any())
            {
                return result;
            }

            // Ids are collected in page order and repeat when several rows point at the same
            // article; all of them go into one unpaged article query.
            List<string> articleIds = clientArticles.Items.Select(x => x.ArticleId).ToList();
            // ToDictionary keys the articles by Id, and it throws if the article handler returns
            // two items with the same Id.
            Dictionary<string, ArticleWithoutBodyModel> articles =
                (await this.articleQueryHandler.HandleAsync(new ArticleGetAllQuery()
                {
                    Ids = articleIds,
                    Paged = false
                })
                .ConfigureAwait(false))
                .Items
                .ToDictionary(x => x.Id);

            List<ClientArticleWithArticleSummaryModel> data = new List<ClientArticleWithArticleSummaryModel>();
            foreach (ClientArticleModel clientArticle in clientArticles.Items)
            {
                // The output keeps the page's order and its row count; for rows pointing at
                // articles a1 and a2 where only a1 is found, the second row gets a null Article.
                data.Add(new ClientArticleWithArticleSummaryModel()
                {
                    ClientArticle = clientArticle,
                    Article = articles.ContainsKey(clientArticle.ArticleId) ? articles[clientArticle.ArticleId] : null
                });
            }

            result.Items = data;

            return result;
        }

        public async Task<ClientArticleUrlModel> HandleAsync(ClientArticleGetUrlQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));

            // The id is read as clientId.articleId: "c1.a9" gives client c1 and article a9,
            // anything after a second dot is ignored, and an id without a dot throws
            // IndexOutOfRangeException at ids[1].
            string[] ids = query.Id.Split('.');
            string clientId = ids[0];
            string articleId = ids[1];

            Client.Models.ClientModel client = await this.clientQueryHandler.HandleAsync(new ClientGetByIdQuery
            {
                AccountId = query.AccountId,
                Id = clientId
            }, cancellationToken).ConfigureAwait(false);

            // The link needs the remote client's id, so a client that is not linked to a remote
            // client is refused with InvalidOperationException.
            if (client.RemoteClient == null)
            {
                throw new System.InvalidOperationException("Cannot get client article url if the client not linked");
            }

            // The path uses the remote client id and the article id, while the query string
            // carries the local account id and local client id as context. For example, remote
            // client r5, article a9, account acc1 and client c1 give BaseUrl followed by
            // /clients/r5/articles/a9/detail?accountcontext=acc1&clientcontext=c1.
            string url = $"{this.customerPortalConfiguration.BaseUrl}/clients/{client.RemoteClient.Id}/articles/{articleId}/detail?accountcontext={query.AccountId}&clientcontext={clientId}";

            // The URL is built synchronously; Task.FromResult only wraps it to fit the async
            // signature.
            return await Task.FromResult(new ClientArticleUrlModel{ Url = url });
        }

        /// <summary>
        /// Every page of the underlying query is read, so all of the client's articles are
        /// returned and the continuation token is always null.
        /// </summary>
        public async Task<PagedResult<ClientArticleSummaryModel>> HandleAsync(ClientArticleGetAllSummaryQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
            // Unlike the general listing, this path requires ClientId, so the loop only walks one
            // client's rows.
            RequiredStringValidator.Validate(query.ClientId, nameof(query.ClientId));

            List<ClientArticleSummaryModel> items = new List<ClientArticleSummaryModel>();
            string continuationToken = null;
            // The first pass sends a null token to start at the beginning, and each page's token
            // feeds the next request. Tokens t1, t2 and then null give three reads, with their
            // items appended in order.
            do
            {
                PagedResult<ClientArticleModel> page = await this.HandleAsync(new ClientArticleGetAllQuery
                {
                    PageParameters = new PageParametersModel { ContinuationToken = continuationToken },
                    AccountId = query.AccountId,
                    ClientId = query.ClientId
                }, cancellationToken).ConfigureAwait(false);
                items.AddRange(page.Items
                    .Select(x => new ClientArticleSummaryModel
                    {
                        Id = x.Id,
                        LastSentDate = x.LastSentDate
                    }));
                continuationToken = page.ContinuationToken;
            }
            while (continuationToken != null);

            return new PagedResult<ClientArticleSummaryModel>()
            {
                Items = items,
                ContinuationToken = null
            };
        }
    }
}
