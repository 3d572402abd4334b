/*
 * Turns a signature string into a double deviation ratio.
 */
namespace Bratalor.Lucid.Cloud.Domain.Common.Infrastructure;

public interface IDeviationRatioCalculator
{
    double Calculate(string signature);
}
