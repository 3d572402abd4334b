/*
 * Rerun details for the aggregate: whether the lock check was bypassed, and the customer's
 * last-modified date. The constructor sets Force to false.
 */
using System;

namespace Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Commands.Requests
{
    public class CustomerNetSuiteImportRerunForAggregateRequest
    {
        public CustomerNetSuiteImportRerunForAggregateRequest()
        {
            Force = false;
        }

        public bool Force { get; set; }
        public DateTime CustomerLastModifiedDate { get; set; }
    }
}
