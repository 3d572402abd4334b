/*
 * Aggregate holding an id and a list of customer ids. It is created from an add request and
 * changed by passing a change request to Apply. Both routes assign through the same setters, so
 * the same rules apply to each. The Id setter validates before storing. The list setter turns null
 * or empty input into null, and otherwise validates the entries and stores a sorted copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bratalor.Central.Cloud.Domain.Common;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Commands;
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Aggregate
{
    public class CustomerMetricSyncOrchestrationExtendedAggregate : IAggregate
    {
        private string id;
        /// <summary>
        /// Either null or a sorted, validated list; never an empty list.
        /// </summary>
        private IEnumerable<string> customerIdsNotFoundInSalesforce;


        private CustomerMetricSyncOrchestrationExtendedAggregate()
        {
        }

        [Identifier("CustomerMetricSyncOrchestrationExtendeds")]
        public string Id
        {
            get { return id; }
            private set
            {
                // Validation runs before assignment, so a value the validator rejects throws and
                // leaves id unchanged.
                RequiredStringValidator.Validate(value, nameof(Id));

                id = value;
            }
        }

        public IEnumerable<string> CustomerIdsNotFoundInSalesforce { 
            get { return customerIdsNotFoundInSalesforce; }
            set {
                // Stores no empty list, so readers see null whenever there are no ids.
                if (value.IsNullOrEmpty())
                {
                    customerIdsNotFoundInSalesforce = null;
                }
                else
                {
                    // Runs before sorting and storing, so input this check rejects is never kept.
                    value.ValidateUniqueWithoutEmptyEntries(nameof(CustomerIdsNotFoundInSalesforce));

                    // ToList stores a sorted snapshot, so later changes to the caller's sequence
                    // do not reach the aggregate. Example: the input {"c","a","b"} is stored as
                    // ["a","b","c"].
                    customerIdsNotFoundInSalesforce = value.OrderBy(i => i).ToList();
                }
            }
        }

        public CustomerMetricSyncOrchestrationExtendedAggregate(CustomerMetricSyncOrchestrationExtendedIdentifier identifier, CustomerMetricSyncOrchestrationExtendedAddRequest request)
        {
            Id = identifier.Id;

            // Id is assigned first, so a rejected id fails before the list is examined.
            CustomerIdsNotFoundInSalesforce = request.CustomerIdsNotFoundInSalesforce;
        }

        public void Apply(CustomerMetricSyncOrchestrationExtendedChangeRequest request)
        {
            // Rejects a null request before any field changes.
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            CustomerIdsNotFoundInSalesforce = request.CustomerIdsNotFoundInSalesforce;
        }
    }
}
