namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Commands.Requests
{
    /// <summary>
    /// Change version of program run questionnaire result request.
    /// </summary>
    public class ProgramRunQuestionnaireResultChangeVersionRequest
    {
        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        public int? Version { get; set; }
    }
}
