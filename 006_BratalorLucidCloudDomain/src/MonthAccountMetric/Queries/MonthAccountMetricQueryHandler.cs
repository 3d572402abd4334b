/*
 * Serves reads of month account metrics. Each query's required strings are checked with
 * RequiredStringValidator, then the query is handed unchanged to the reader and the reader's
 * result is returned as is.
 */
using Bratalor.Lucid.Cloud.Domain.Client.Queries;
using Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Queries
{
    public class MonthAccountMetricQueryHandler : IMonthAccountMetricQueryHandler
    {
        private readonly IMonthAccountMetricReader monthAccountMetricReader;
        private readonly IClientQueryHandler clientQueryHandler;

        public MonthAccountMetricQueryHandler(
            IMonthAccountMetricReader monthAccountMetricReader,
            IClientQueryHandler clientQueryHandler)
        {
            this.monthAccountMetricReader = monthAccountMetricReader;
            this.clientQueryHandler = clientQueryHandler;
        }

        public async Task<MonthAccountMetricModel> HandleAsync(MonthAccountMetricGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            // Both ids are checked before the reader is called, so a missing MonthId or Id fails
            // here without any read.
            RequiredStringValidator.Validate(query.MonthId, nameof(query.MonthId));
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));
            return await this.monthAccountMetricReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Only MonthId is required for the list; PageParameters goes to the reader as given, null
        /// included.
        /// </summary>
        public async Task<PagedResult<MonthAccountMetricModel>> HandleAsync(MonthAccountMetricGetAllQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.MonthId, nameof(query.MonthId));
            return await this.monthAccountMetricReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }
    }
}
