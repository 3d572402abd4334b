using Bratalor.Insights.Cloud.Domain.EmailTemplate.Aggregate;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.EmailTemplate.Infrastructure
{
    /// <summary>
    /// Loads and saves EmailTemplate aggregates.
    /// </summary>
    public interface IEmailTemplateRepository : IAggregateRepository<EmailTemplateIdentifier, EmailTemplateAggregate, EmailTemplateModel>
    {
    }
}
