/*
 * Wraps a spark scan request in an aggregate command. The type parameter must implement
 * ISparkScanRequest, and the identifier, request and user id go unchanged to AggregateCommand.
 */
namespace Bratalor.Insights.Cloud.Domain.SparkScan.Commands
{
  using ZettaVision.CloudCore.Domain;
  using Bratalor.Insights.Cloud.Domain.SparkScan.Commands.Requests;

  public class SparkScanCommand<T> : AggregateCommand<SparkScanIdentifier, T>
    where T : ISparkScanRequest
  {
    public SparkScanCommand(
      SparkScanIdentifier identifier,
      T request,
      string userId)
      : base(identifier, request, userId)
    {
    }
  }
}
