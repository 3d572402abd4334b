/*
 * Reports message backlogs for a fixed set of command queues. The query type carries no data;
 * QueueStatisticQueryHandler builds a hard-coded list of queue ids and display names, then asks
 * the injected ICommandEnqueuer for the approximate message count of each queue and of its poison
 * queue. Counts are fetched one queue at a time, so six queues cost twelve sequential calls, and
 * the result is the same list with its counts filled in.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Infrastructure;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.QueueStatistic.Models;
using Bratalor.Insights.Cloud.Domain.Registration.Commands;

namespace Bratalor.Insights.Cloud.Domain.QueueStatistic.Queries
{
    /// <summary>
    /// Empty marker query; every input the handler needs is built into the handler itself.
    /// </summary>
    [Identifier("QueueStatistics")]
    public class QueueStatisticGetAllQuery
    {
    }

    public class QueueStatisticQueryHandler : IQueueStatisticQueryHandler
    {
        #region Fields

        /// <summary>
        /// Used only to read queue lengths; the handler never enqueues anything through it.
        /// </summary>
        private readonly ICommandEnqueuer commandEnqueuer;

        #endregion

        #region Constructors

        public QueueStatisticQueryHandler(
            ICommandEnqueuer commandEnqueuer)
        {
            this.commandEnqueuer = commandEnqueuer;
        }

        #endregion

        #region Methods
        public async Task<IEnumerable<QueueStatisticModel>> HandleAsync(QueueStatisticGetAllQuery query, CancellationToken cancellationToken = default)
        {
            // Each Id is passed unchanged to the enqueuer as a queue name, so a new queue is
            // reported by adding an entry to this list.
            var queueStatistics = new List<QueueStatisticModel>()
            {
                new QueueStatisticModel()
                {
                    Id = "core-registrationrunprocesscommand",
                    Name = "Registration Run Process Command"
                },
                new QueueStatisticModel()
                {
                    Id = "core-sparkscanvoiceprocessinforuncommand",
                    Name = "Spark Scan Voice Process Info Run Command"
                },
                new QueueStatisticModel()
                {
                    Id = "core-advancedfoodprogramrunresultsrunruncommand",
                    Name = "Advanced Food Program Run Results Run Run Command"
                },
                new QueueStatisticModel()
                {
                    Id = "core-basicfoodprogramrunresultsrunruncommand",
                    Name = "Basic Food Program Run Results Run Run Command"
                },
                new QueueStatisticModel()
                {
                    Id = "core-compassprogramrunresultsrunruncommand",
                    Name = "Compass Program Run Results Run Run Command"
                },
                new QueueStatisticModel()
                {
                    Id = "core-methylationprogramrunresultsrunruncommand",
                    Name = "Methylation Program Run Results Run Run Command"
                }
            };

            foreach (var queueStatistic in queueStatistics)
            {
                // Checks each entry's Id and Name with RequiredStringValidator before any count is
                // requested for that entry.
                RequiredStringValidator.Validate(queueStatistic.Id, nameof(queueStatistic.Id));
                RequiredStringValidator.Validate(queueStatistic.Name, nameof(queueStatistic.Name));

                // The poison queue name is derived by suffix, for example
                // core-registrationrunprocesscommand becomes
                // core-registrationrunprocesscommand-poison.
                var poisonQueueId = queueStatistic.Id + "-poison";

                // The two awaits run in sequence; if either call throws or is cancelled, the loop
                // ends and no partial list is returned.
                queueStatistic.ApproximateMessageCount = await this.commandEnqueuer.GetApproximateMessageCountAsync(queueStatistic.Id, cancellationToken).ConfigureAwait(false);
                queueStatistic.ApproximatePoisonMessageCount = await this.commandEnqueuer.GetApproximateMessageCountAsync(poisonQueueId, cancellationToken).ConfigureAwait(false);
            }

            return queueStatistics;
        }

        #endregion
    }
}
