using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Registration.Models
{
  /// <summary>
  /// Lifecycle of a registration processing run; Error and Completed are the two end states.
  /// </summary>
  public enum RegistrationProcessInfoStatusEnum
  {
    /// <summary>
    /// Processes should be processed
    /// </summary>
    Waiting,

    /// <summary>
    /// Processing
    /// </summary>
    Processing,

    /// <summary>
    /// Processed with error
    /// </summary>
    Error,

    /// <summary>
    /// Processed successfully
    /// </summary>
    Completed,
  }
}
