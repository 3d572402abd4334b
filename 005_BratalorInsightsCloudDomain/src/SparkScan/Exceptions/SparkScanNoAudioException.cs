/*
 * A spark scan exception that derives from InvalidOperationException, so handlers catching that
 * base type also catch it.
 */
namespace Bratalor.Insights.Cloud.Domain.SparkScan.Exceptions
{
  using System;

  /// <summary>
  /// All three constructors pass their arguments straight to the base exception.
  /// </summary>
  public class SparkScanNoAudioException : InvalidOperationException
  {
    public SparkScanNoAudioException()
      : base()
    {
    }

    public SparkScanNoAudioException(string message)
      : base(message)
    {
    }

    public SparkScanNoAudioException(string message, Exception inner)
      : base(message, inner)
    {
    }
  }
}
