/*
 * Answers month-metric queries by passing them to the reader. A by-id read goes straight through
 * after the Id check. A list read returns one page, or every page gathered by
 * AggregateReaderIterator when paging is off. The last-record query reuses the list query in
 * descending order and takes a single result from it.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.Common;
using Bratalor.Lucid.Cloud.Domain.Common.Models;
using Bratalor.Lucid.Cloud.Domain.Client.Queries;
using Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Models;
using Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Infrastructure;

namespace Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Queries
{
    public class SystemMonthMetricQueryHandler : ISystemMonthMetricQueryHandler
    {
        private readonly ISystemMonthMetricReader systemMonthMetricReader;
        private readonly IClientQueryHandler clientQueryHandler;

        public SystemMonthMetricQueryHandler(ISystemMonthMetricReader systemMonthMetricReader, IClientQueryHandler clientQueryHandler)
        {
            this.systemMonthMetricReader = systemMonthMetricReader;
            this.clientQueryHandler = clientQueryHandler;
        }

        public async Task<SystemMonthMetricModel> HandleAsync(SystemMonthMetricGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));
            return await systemMonthMetricReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<PagedResult<SystemMonthMetricModel>> HandleAsync(SystemMonthMetricGetAllQuery query, CancellationToken cancellationToken = default)
        {
            PagedResult<SystemMonthMetricModel> result;

            // With Paged true the caller gets one page and whatever continuation token the reader
            // returns. With Paged false all pages are collected into one result with a null token.
            if (query.Paged)
            {
                result = await systemMonthMetricReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                var systemMonthMetricModels = await AggregateReaderIterator
                    .GetAllAsync(
                        async p =>
                        {
                            // The lambda writes each page's parameters into the caller's query
                            // object, so after the call query.PageParameters holds those of the
                            // last page read.
                            query.PageParameters = p;
                            return await systemMonthMetricReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
                        },
                        1000
                    ).ConfigureAwait(false);
                result = new PagedResult<SystemMonthMetricModel>() { ContinuationToken = null, Items = systemMonthMetricModels };
            }
            return result;
        }

        public async Task<SystemMonthMetricModel> HandleAsync(SystemMonthMetricGetLastQuery query, CancellationToken cancellationToken = default)
        {
            // Paged keeps its constructor default of true here, so each iterator step asks the
            // reader for one page in descending order.
            var getAllQuery = new SystemMonthMetricGetAllQuery() { BeforeMonthId = query.BeforeMonthId, OrderByDirection = OrderByDirectionEnum.Desc };
            // The second argument is the message GetSingleAsync receives for the not-found case.
            return await AggregateReaderIterator.GetSingleAsync(
                    async p =>
                    {
                        getAllQuery.PageParameters = p;
                        return await systemMonthMetricReader.HandleAsync(getAllQuery, cancellationToken).ConfigureAwait(false);
                    },
                    "Last SystemMonthMetric not found"
                ).ConfigureAwait(false);
        }
    }
}
