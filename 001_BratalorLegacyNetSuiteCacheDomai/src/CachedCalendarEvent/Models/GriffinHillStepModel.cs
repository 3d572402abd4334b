namespace Bratalor.LegacyNetSuiteCache.Domain.CachedCalendarEvent.Models
{
    /// <summary>
    /// Details regarding a Griffin Hill step.
    /// </summary>
    public class GriffinHillStepModel
    {
        public GriffinHillStepTypeEnum Type { get; set; }

        public DateTime? CreatedDate { get; set; }

        /// <summary>
        /// Amount used for the step estimated entitlement7.
        /// </summary>
        public double? Amount { get; set; }
    }

    /// <summary>
    /// Values must match integers from NetSuite.
    /// </summary>
    public enum GriffinHillStepTypeEnum
    {
        /// <summary>
        /// The numbers are not in order and skip 7; each name must keep its NetSuite integer, so
        /// never renumber or reorder.
        /// </summary>
        CaseOpen = 9,
        NeedsAudit = 1,
        SolutionPresentation = 2,
        AdaptedSolution = 3,
        ClosingInteraction1 = 4,
        ClosingInteraction2 = 5,
        ClosingInteraction3 = 6,
        Close = 10,
        FulfillmentFollowup = 8
    }
}
