using System.Text.Json.Serialization;

namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Models;

/// <summary>
///     The enum that represents all of the statuses of the SubscriptionServiceCreditNetSuiteImport
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
public enum SubscriptionServiceCreditNetSuiteImportStatusEnum
{
}

/// <summary>
///     The interface that represents a SubscriptionServiceCreditNetSuiteImport's metadata or status
/// </summary>
public interface ISubscriptionServiceCreditNetSuiteImportModelWithStatus
{
    /// <summary>
    ///     The enum representing the current status of a SubscriptionServiceCreditNetSuiteImport job
    /// </summary>
    public SubscriptionServiceCreditNetSuiteImportStatusEnum Status { get; init; }

    /// <summary>
    ///     The error message that occurred during the process
    /// </summary>
    public string? ErrorMessage { get; init; }
}

/// <summary>
///     The class that represents the status of a SubscriptionServiceCreditNetSuiteImport job
/// </summary>
public class SubscriptionServiceCreditNetSuiteImportStatus : ISubscriptionServiceCreditNetSuiteImportModelWithStatus
{
    /// <summary>
    ///     The enum representing the current status of a SubscriptionServiceCreditNetSuiteImport job
    /// </summary>
    public SubscriptionServiceCreditNetSuiteImportStatusEnum Status { get; init; }

    /// <summary>
    ///     The error message that occurred during the process
    /// </summary>
    public string? ErrorMessage { get; init; }
}
