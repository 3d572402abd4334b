/*
 * Wraps the host's email template handlers as async calls, each of which posts one body to a fixed
 * route under central/EmailTemplate and returns the typed SwaggerResponse. Reads send a plain
 * anonymous object. Writes pass two parts to Command: the keys (Id, plus ETag for changes to an
 * existing template) and the request. The class keeps no state of its own beyond what the
 * constructor gives the base class, so calls need no set order.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.EmailTemplate.Commands;
using Bratalor.Central.Cloud.Domain.EmailTemplate.Commands.Requests;
using Bratalor.Central.Cloud.Domain.EmailTemplate.Models;
using Bratalor.Central.Cloud.Domain.EmailTemplate.Queries;
using Bratalor.Central.WebClient.Infrastructure.Common;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Infrastructure.EmailTemplate
{
    /// <summary>
    /// The HTTP calls of EmailTemplateWebClient: each posts to the host's route of the handler it stands for.
    /// </summary>
    public class EmailTemplatesClient : CentralApiClient
    {
        /// <summary>
        /// Hands the HttpClient to CentralApiClient; this class adds no fields.
        /// </summary>
        public EmailTemplatesClient(HttpClient httpClient)
            : base(httpClient)
        {
        }

        /// <summary>
        /// The id is nullable here, unlike the other methods, and is posted as the Id field without
        /// any check.
        /// </summary>
        public Task<SwaggerResponse<EmailTemplateModel>> GetByIdAsync(string? id, CancellationToken cancellationToken = default) =>
            PostAsync<EmailTemplateModel>("central/EmailTemplate/EmailTemplateGetByIdQuery", new { Id = id }, cancellationToken);

        /// <summary>
        /// Same route pattern as GetByIdAsync, with Version added to the posted body next to Id.
        /// </summary>
        public Task<SwaggerResponse<EmailTemplateModel>> GetByIdAndVersionAsync(string? id, int version, CancellationToken cancellationToken = default) =>
            PostAsync<EmailTemplateModel>("central/EmailTemplate/EmailTemplateGetByIdAndVersionQuery", new { Id = id, Version = version }, cancellationToken);

        /// <summary>
        /// Paging is nested under PageParameters rather than sent at the top level; archived stays
        /// nullable, so the filter can be left out.
        /// </summary>
        public Task<SwaggerResponse<ICollection<EmailTemplateModel>>> GetAllAsync(bool? archived, int? maxItemCount, string continuationToken, CancellationToken cancellationToken = default) =>
            PostAsync<ICollection<EmailTemplateModel>>("central/EmailTemplate/EmailTemplateGetAllQuery", new { Archived = archived, PageParameters = new { MaxItemCount = maxItemCount, ContinuationToken = continuationToken } }, cancellationToken);

        /// <summary>
        /// Only Id goes in the key part, with no ETag, because this call adds a template rather
        /// than changing one.
        /// </summary>
        public Task<SwaggerResponse<EmailTemplateModel>> AddAsync(string id, EmailTemplateAddRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<EmailTemplateModel>("central/EmailTemplate/EmailTemplateAddRequest", Command(new { Id = id }, request), cancellationToken);

        /// <summary>
        /// Id and ETag make up the key part and the request is the second part, the same shape as
        /// the other change calls below.
        /// </summary>
        public Task<SwaggerResponse<EmailTemplateModel>> ChangeAsync(string id, string eTag, EmailTemplateChangeRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<EmailTemplateModel>("central/EmailTemplate/EmailTemplateChangeRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);

        /// <summary>
        /// Returns a PopulatedEmailTemplateModel rather than the template model, though it is keyed
        /// by Id and ETag like a change.
        /// </summary>
        public Task<SwaggerResponse<PopulatedEmailTemplateModel>> CreatePopulatedEmailTemplateAsync(string id, string eTag, EmailTemplateCreatePopulatedEmailTemplateRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<PopulatedEmailTemplateModel>("central/EmailTemplate/EmailTemplateCreatePopulatedEmailTemplateRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);

        /// <summary>
        /// Gets back an EmailTemplateSendResponseModel; the key and request shape match the other
        /// change calls.
        /// </summary>
        public Task<SwaggerResponse<EmailTemplateSendResponseModel>> SendAsync(string id, string eTag, EmailTemplateSendRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<EmailTemplateSendResponseModel>("central/EmailTemplate/EmailTemplateSendRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);

        /// <summary>
        /// Same Id and ETag key as ChangeAsync, but posts to the route for changing the archived
        /// flag.
        /// </summary>
        public Task<SwaggerResponse<EmailTemplateModel>> ChangeArchivedAsync(string id, string eTag, EmailTemplateChangeArchivedRequest request, CancellationToken cancellationToken = default) =>
            PostAsync<EmailTemplateModel>("central/EmailTemplate/EmailTemplateChangeArchivedRequest", Command(new { Id = id, ETag = eTag }, request), cancellationToken);
    }
}
