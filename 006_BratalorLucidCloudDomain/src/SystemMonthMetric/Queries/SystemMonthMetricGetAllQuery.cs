/*
 * Describes a list request for month metrics. A new query is paged and in descending order by
 * default. With Paged false the query handler reads every page itself and overwrites
 * PageParameters as it goes. Year, Month and BeforeMonthId are optional.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Queries
{
    [Identifier("SystemMonthMetrics")]
    public class SystemMonthMetricGetAllQuery
    {
        public SystemMonthMetricGetAllQuery()
        {
            Paged = true;
            OrderByDirection = OrderByDirectionEnum.Desc;
        }

        public PageParametersModel PageParameters { get; set; }

        public int? Year { get; set; }

        public int? Month { get; set; }

        public OrderByDirectionEnum OrderByDirection { get; set; }

        public string BeforeMonthId { get; set; }

        public bool Paged { get; set; }
    }
}
