using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.EmailTemplate.Queries
{
    /// <summary>
    /// EmailTemplate query handler
    /// </summary>
    public interface IEmailTemplateQueryHandler
    {
        /// <summary>
        /// Queries EmailTemplate by the specified query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<EmailTemplateModel> HandleAsync(EmailTemplateGetByIdAndVersionQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Queries EmailTemplate by the specified query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<EmailTemplateModel> HandleAsync(EmailTemplateGetByIdQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets the paged filtered query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<PagedResult<EmailTemplateModel>> HandleAsync(EmailTemplateGetAllQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Exports email templates as a spreadsheet file and returns its bytes. Unlike the other
        /// query overloads, this one does not return a model or a paged result.
        /// </summary>
        Task<byte[]> HandleAsync(EmailTemplateExportExcelFileQuery query, CancellationToken cancellationToken = default);
    }
}
