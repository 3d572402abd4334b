using Bratalor.Insights.Cloud.Domain.TextTemplate.Aggregate;
using Bratalor.Insights.Cloud.Domain.TextTemplate.Commands;
using Bratalor.Insights.Cloud.Domain.TextTemplate.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.TextTemplate.Infrastructure
{
    /// <summary>
    /// Loads and saves TextTemplate aggregates.
    /// </summary>
    public interface ITextTemplateRepository : IAggregateRepository<TextTemplateIdentifier, TextTemplateAggregate, TextTemplateModel>
    {
    }
}
