/*
 * Input for creating a month-metric orchestration; its one flag, Full, defaults to false.
 */
namespace Bratalor.Lucid.Cloud.Domain.MonthMetricOrchestration.Models
{

    public class MonthMetricOrchestrationCreateInputModel
    {

        public MonthMetricOrchestrationCreateInputModel()
        {
            Full = false;
        }

        public bool Full { get; set; }
    }
}
