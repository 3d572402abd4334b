using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Models;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.EmailTemplate.Infrastructure
{
    /// <summary>
    /// EmailTemplate read interface.
    /// </summary>
    public interface IEmailTemplateReader
    {
        /// <summary>
        /// Queries EmailTemplate by the specified query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<EmailTemplateModel> HandleAsync(EmailTemplateGetByIdQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Queries EmailTemplate by the specified query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<EmailTemplateModel> HandleAsync(EmailTemplateGetByIdAndVersionQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets the paged filtered query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<PagedResult<EmailTemplateModel>> HandleAsync(EmailTemplateGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
