/*
 * Names the outcomes that a client import can assign.
 */
namespace Bratalor.Central.Cloud.Domain.Customer.Models;

public enum CustomerClientImportResultStatusEnum
{
    /// <summary>
    /// Created is the zero value, so an unassigned field of this type reads as Created.
    /// </summary>
    Created,
    Changed,
    Skipped,
    Error
}
