namespace Bratalor.Insights.Cloud.Domain
{
    /// <summary>
    /// Collection names used in [Identifier] attributes.
    /// </summary>
    public static class EntityNames
    {
        public const string Accounts = "Accounts";

        public const string BasicFoodProgramRuns = "BasicFoodProgramRuns";

        /// <summary>
        /// The same collection as BasicFoodProgramRuns: the runs are stored once.
        /// </summary>
        public const string BasicFoodRuns = BasicFoodProgramRuns;
    }
}
