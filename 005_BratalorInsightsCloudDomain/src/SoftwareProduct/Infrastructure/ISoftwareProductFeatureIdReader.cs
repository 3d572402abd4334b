/*
 * Declares a synchronous read of all feature ids as strings.
 */
using System.Collections.Generic;

namespace Bratalor.Insights.Cloud.Domain.SoftwareProduct.Infrastructure
{
  public interface ISoftwareProductFeatureIdReader
  {
    IEnumerable<string> GetAll();
  }
}
