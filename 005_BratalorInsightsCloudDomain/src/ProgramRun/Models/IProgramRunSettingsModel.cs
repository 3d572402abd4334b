namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Models
{
    /// <summary>
    /// Marks the per-program settings a program run can be started with (Compass, advanced food).
    /// </summary>
    public interface IProgramRunSettingsModel
    {
    }
}
