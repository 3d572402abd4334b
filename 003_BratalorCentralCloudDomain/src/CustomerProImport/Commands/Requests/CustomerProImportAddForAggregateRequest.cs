/*
 * Carries the customer's last-modified date into a newly created import aggregate.
 */
using System;

namespace Bratalor.Central.Cloud.Domain.CustomerProImport.Commands.Requests;

public class CustomerProImportAddForAggregateRequest
{
    public DateTime CustomerLastModifiedDate { get; set; }
}
