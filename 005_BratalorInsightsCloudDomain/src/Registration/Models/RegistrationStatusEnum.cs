using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Registration.Models
{
  /// <summary>
  /// Complete is declared first, so it holds the underlying value 0 and is the default.
  /// </summary>
  public enum RegistrationStatusEnum
  {
    /// <summary>
    /// Complete
    /// </summary>
    Complete,

    /// <summary>
    /// Incomplete
    /// </summary>
    Incomplete
  }
}
