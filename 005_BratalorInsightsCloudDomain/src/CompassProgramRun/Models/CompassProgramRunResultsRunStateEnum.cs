namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Models
{
    /// <summary>
    /// Lifecycle of a results run; Completed and Error are the end states.
    /// </summary>
    public enum CompassProgramRunResultsRunStateEnum
    {
        Waiting,
        Running,
        Completed,
        Error
    }
}
