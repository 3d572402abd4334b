using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Models;

namespace Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands
{
    /// <summary>
    /// EmailTemplate command handler.
    /// </summary>
    public interface IEmailTemplateCommandHandler
    {
        /// <summary>
        /// EmailTemplate create command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<EmailTemplateModel> HandleAsync(EmailTemplateCommand<EmailTemplateAddRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// EmailTemplate change command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<EmailTemplateModel> HandleAsync(EmailTemplateCommand<EmailTemplateChangeRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// Builds a populated email template from the request and returns it as a
        /// PopulatedEmailTemplateModel rather than an EmailTemplateModel.
        /// </summary>
        Task<PopulatedEmailTemplateModel> HandleAsync(EmailTemplateCommand<EmailTemplateCreatePopulatedEmailTemplateRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// Sends an email from a template and returns the send result as an
        /// EmailTemplateSendResponseModel.
        /// </summary>
        Task<EmailTemplateSendResponseModel> HandleAsync(EmailTemplateCommand<EmailTemplateSendRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// Imports templates from a spreadsheet and returns every template the import produced, so
        /// one file can yield many templates.
        /// </summary>
        Task<IEnumerable<EmailTemplateModel>> HandleAsync(EmailTemplateCommand<EmailTemplateImportExcelFileRequest> command, CancellationToken cancellationToken = default);
    
        /// <summary>
        /// Changes whether a template is archived and returns the changed template.
        /// </summary>
        Task<EmailTemplateModel> HandleAsync(EmailTemplateCommand<EmailTemplateChangeArchivedRequest> command, CancellationToken cancellationToken = default);
    }
}
