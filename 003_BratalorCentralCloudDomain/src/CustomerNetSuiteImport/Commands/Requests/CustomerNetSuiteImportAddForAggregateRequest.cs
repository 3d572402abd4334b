/*
 * Carries into a new import aggregate the customer's last-modified date, read when the add handler
 * fetched the customer.
 */
using System;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Commands.Requests
{
    public class CustomerNetSuiteImportAddForAggregateRequest
    {
        public DateTime CustomerLastModifiedDate { get; set; }
    }
}
