/*
 * Statistics contract returning either the median or the mean of a sequence of doubles.
 */
using System.Collections.Generic;

#nullable enable

namespace Bratalor.Insights.Cloud.Domain.Common.Infrastructure
{
    public interface IAdvancedMath
    {
        double GetMedian(IEnumerable<double> numbers);
        double GetMean(IEnumerable<double> enumerable);
    }
}
