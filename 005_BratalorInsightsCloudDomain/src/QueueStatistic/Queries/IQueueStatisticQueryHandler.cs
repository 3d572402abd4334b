/*
 * Declares one query for queue statistics that returns QueueStatisticModel entries as a plain
 * sequence rather than a paged result, with optional cancellation.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.QueueStatistic.Models;

namespace Bratalor.Insights.Cloud.Domain.QueueStatistic.Queries
{
  /// <summary>
  /// Provides the query handlers for QueueStatistic.
  /// </summary>
  public interface IQueueStatisticQueryHandler
  {
    Task<IEnumerable<QueueStatisticModel>> HandleAsync(QueueStatisticGetAllQuery query, CancellationToken cancellationToken = default);
  }
}
