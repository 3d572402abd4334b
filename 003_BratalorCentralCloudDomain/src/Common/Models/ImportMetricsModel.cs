namespace Bratalor.Central.Cloud.Domain.Common.Models
{
    /// <summary>
    /// How often an import ran, was forced to run, completed and failed.
    /// </summary>
    public class ImportMetricsModel
    {
        public int RunCount { get; set; }

        public int ForceRunCount { get; set; }

        public int CompletedCount { get; set; }

        public int ErrorCount { get; set; }
    }
}
