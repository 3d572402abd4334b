/*
 * Declares the asynchronous client operations for email templates as HandleAsync overloads
 * selected by argument type. It offers lookups by id or by id and version, a paged list, and
 * commands to add, change and change the archived state of a template. Two further commands return
 * other result types: a populated template and a send response. Every member here requires an
 * explicit cancellation token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.EmailTemplate.Commands;
using Bratalor.Central.Cloud.Domain.EmailTemplate.Commands.Requests;
using Bratalor.Central.Cloud.Domain.EmailTemplate.Models;
using Bratalor.Central.Cloud.Domain.EmailTemplate.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Domain.EmailTemplate
{
    /// <summary>
    /// What EmailTemplateWebClient answers over HTTP.
    /// </summary>
    public interface IEmailTemplateWebClient
    {
        /// <summary>
        /// No parameter in this interface has a default, so callers must always pass a token, for
        /// example CancellationToken.None.
        /// </summary>
        Task<EmailTemplateModel> HandleAsync(EmailTemplateGetByIdQuery query, CancellationToken cancellationToken);

        /// <summary>
        /// Adds a version to the id lookup. Both lookups return the same EmailTemplateModel type.
        /// </summary>
        Task<EmailTemplateModel> HandleAsync(EmailTemplateGetByIdAndVersionQuery query, CancellationToken cancellationToken);

        Task<PagedResult<EmailTemplateModel>> HandleAsync(EmailTemplateGetAllQuery query, CancellationToken cancellationToken);

        Task<EmailTemplateModel> HandleAsync(EmailTemplateCommand<EmailTemplateAddRequest> command, CancellationToken cancellationToken);

        Task<EmailTemplateModel> HandleAsync(EmailTemplateCommand<EmailTemplateChangeRequest> command, CancellationToken cancellationToken);

        /// <summary>
        /// Returns PopulatedEmailTemplateModel, a different type from EmailTemplateModel.
        /// </summary>
        Task<PopulatedEmailTemplateModel> HandleAsync(EmailTemplateCommand<EmailTemplateCreatePopulatedEmailTemplateRequest> command, CancellationToken cancellationToken);

        /// <summary>
        /// Returns an EmailTemplateSendResponseModel rather than the template.
        /// </summary>
        Task<EmailTemplateSendResponseModel> HandleAsync(EmailTemplateCommand<EmailTemplateSendRequest> command, CancellationToken cancellationToken);

        /// <summary>
        /// Changing the archived state has its own request type, separate from
        /// EmailTemplateChangeRequest, and returns the template model.
        /// </summary>
        Task<EmailTemplateModel> HandleAsync(EmailTemplateCommand<EmailTemplateChangeArchivedRequest> command, CancellationToken cancellationToken);
    }
}
