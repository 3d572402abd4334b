/*
 * An exception type for a basic food program run's two-week requirement. It derives from
 * InvalidOperationException, so callers catching that type also catch it, and its three
 * constructors mirror the base ones.
 */
using System;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Exceptions
{
    public class BasicFoodProgramRunTwoWeekRequirementException
        : InvalidOperationException
    {
        public BasicFoodProgramRunTwoWeekRequirementException()
            : base()
        {
        }

        public BasicFoodProgramRunTwoWeekRequirementException(string message)
            : base(message)
        {
        }

        public BasicFoodProgramRunTwoWeekRequirementException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
