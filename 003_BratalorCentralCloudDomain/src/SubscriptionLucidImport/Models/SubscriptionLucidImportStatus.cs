using System.ComponentModel;
using System.Text.Json.Serialization;

namespace Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Models;

/// <summary>
///     The enum that represents all of the statuses of the SubscriptionLucidImport
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
public enum SubscriptionLucidImportStatusEnum
{
    /// <summary>
    ///     The status of the model when a subscription is uploaded
    /// </summary>
    [Description("Subscription Uploaded")]
    SubscriptionUploaded = 1,

    /// <summary>
    ///     The status of the model when a subscription was imported by Lucid and is waiting for credits to be imported
    /// </summary>
    [Description("Waiting For Credits Being Imported")]
    WaitingForCreditsBeingImported = 2,

    /// <summary>
    ///     The status of the model when a subscription was imported and currently importing invoices from Lucid
    /// </summary>
    [Description("Importing Invoices From Lucid")]
    ImportingInvoicesFromLucid = 3,

    /// <summary>
    ///     The status of the model when a subscription is imported by Lucid from NetSuite
    /// </summary>
    [Description("Imported Successfully")]
    ImportedSuccessfully = 4,

    /// <summary>
    ///     The status of the model when a subscription has no invoices
    /// </summary>
    [Description("Imported No Invoices From NetSuite")]
    ImportedNoInvoicesFromNetSuite = 5,

    /// <summary>
    ///     The status of the model when a subscription fails to import from NetSuite
    /// </summary>
    [Description("Failed Lucid Import")]
    FailedLucidImport = 6
}

/// <summary>
///     The interface that represents a SubscriptionLucidImport's metadata or status
/// </summary>
public interface ISubscriptionLucidImportModelWithStatus
{
    /// <summary>
    ///     The enum representing the current status of a SubscriptionLucidImport job
    /// </summary>
    public SubscriptionLucidImportStatusEnum Status { get; init; }

    /// <summary>
    ///     The error message that occurred during the process
    /// </summary>
    public string? ErrorMessage { get; init; }
}

/// <summary>
///     The class that represents the status of a SubscriptionLucidImport job
/// </summary>
public class SubscriptionLucidImportStatus : ISubscriptionLucidImportModelWithStatus
{
    /// <summary>
    ///     The enum representing the current status of a SubscriptionLucidImport job
    /// </summary>
    public SubscriptionLucidImportStatusEnum Status { get; init; }

    /// <summary>
    ///     The error message that occurred during the process
    /// </summary>
    public string? ErrorMessage { get; init; }
}
