namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Models
{
    /// <summary>
    /// The collection program runs are stored in.
    /// </summary>
    public static class ProgramRunModelDataContainer
    {
        public const string ContainerName = "ProgramRuns";
    }
}
