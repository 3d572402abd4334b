namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Models
{
    /// <summary>
    /// Kinds of systems in the results.
    /// </summary>
    public enum CompassProgramRunResultsSystemTypeEunm
    {
        Foundational,
        Lifestyle
    }
}
