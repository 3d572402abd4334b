namespace Bratalor.Insights.Cloud.Domain.Orchestration.Queries
{
    /// <summary>
    /// Orchestration sequential get by id query.
    /// </summary>
    public class OrchestrationSequentialGetByIdQuery
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OrchestrationSequentialGetByIdQuery"/> class.
        /// </summary>
        public OrchestrationSequentialGetByIdQuery()
        {
            // History is left out by default and is loaded only when the caller asks for it.
            IncludeHistory = false;
        }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the include history.
        /// </summary>
        public bool IncludeHistory { get; set; }
    }
}
