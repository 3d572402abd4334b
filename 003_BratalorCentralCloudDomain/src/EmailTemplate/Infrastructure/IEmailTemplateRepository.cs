using Bratalor.Central.Cloud.Domain.EmailTemplate.Aggregate;
using Bratalor.Central.Cloud.Domain.EmailTemplate.Commands;
using Bratalor.Central.Cloud.Domain.EmailTemplate.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.EmailTemplate.Infrastructure
{
    /// <summary>
    /// Loads and saves email template aggregates.
    /// </summary>
    public interface IEmailTemplateRepository : IAggregateRepository<EmailTemplateIdentifier, EmailTemplateAggregate, EmailTemplateModel>
    {
    }
}
