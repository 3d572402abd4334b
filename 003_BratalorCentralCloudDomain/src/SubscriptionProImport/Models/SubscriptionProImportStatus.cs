using System.ComponentModel;
using System.Text.Json.Serialization;

namespace Bratalor.Central.Cloud.Domain.SubscriptionProImport.Models;

/// <summary>
///     The enum that represents all of the statuses of the SubscriptionProImport
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
public enum SubscriptionProImportStatusEnum
{
    /// <summary>
    ///     The status of the model when a subscription is imported by Pro from Lucid
    /// </summary>
    [Description("Upload to Pro")]
    ImportedSuccessfully
}

/// <summary>
///     The interface that represents a SubscriptionProImport's metadata or status
/// </summary>
public interface ISubscriptionProImportModelWithStatus
{
    /// <summary>
    ///     The enum representing the current status of a SubscriptionProImport job
    /// </summary>
    public SubscriptionProImportStatusEnum Status { get; init; }

    /// <summary>
    ///     The error message that occurred during the process
    /// </summary>
    public string? ErrorMessage { get; init; }
}

/// <summary>
///     The class that represents the status of a SubscriptionProImport job
/// </summary>
public class SubscriptionProImportStatus : ISubscriptionProImportModelWithStatus
{
    /// <summary>
    ///     The enum representing the current status of a SubscriptionProImport job
    /// </summary>
    public SubscriptionProImportStatusEnum Status { get; init; }

    /// <summary>
    ///     The error message that occurred during the process
    /// </summary>
    public string? ErrorMessage { get; init; }
}
