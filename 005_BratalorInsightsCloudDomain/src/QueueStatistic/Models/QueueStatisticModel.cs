/*
 * Describes one queue for reporting: its id and display name, plus approximate counts of waiting
 * and poison messages that QueueStatisticQueryHandler fills in after the object is built.
 */
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.Common.Extensions;

namespace Bratalor.Insights.Cloud.Domain.QueueStatistic.Models
{
    public class QueueStatisticModel
    {
        #region Constructors

        public QueueStatisticModel()
        {
        }

        #endregion

        #region Properties

        public string Id { get; set; }

        public string Name { get; set; }

        public int ApproximateMessageCount { get; set; }

        public int ApproximatePoisonMessageCount { get; set; }

        #endregion
    }

}
