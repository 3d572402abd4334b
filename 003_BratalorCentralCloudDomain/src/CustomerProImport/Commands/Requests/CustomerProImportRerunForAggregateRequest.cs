/*
 * Rerun data passed to the aggregate: the Force flag, which is false unless set, and the
 * customer's last-modified date.
 */
using System;

namespace Bratalor.Central.Cloud.Domain.CustomerProImport.Commands.Requests;

public class CustomerProImportRerunForAggregateRequest
{
    public CustomerProImportRerunForAggregateRequest()
    {
        Force = false;
    }

    public bool Force { get; set; }
    public DateTime CustomerLastModifiedDate { get; set; }
}
