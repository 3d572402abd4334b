/*
 * Holds the metric state of one customer in three independent slots: two of the software product
 * metrics type and one of the pro metrics type. The constructor fills all three from an add
 * request, and each Apply overload replaces exactly one slot from its change request. Every
 * non-null incoming model is copied into a new value object whose constructor checks it, so a bad
 * model throws before the slot is assigned. A null model sets the slot to null.
 */
using System;
using Bratalor.Central.Cloud.Domain.CustomerMetric.Commands;
using Bratalor.Central.Cloud.Domain.CustomerMetric.Commands.Requests;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.CustomerMetric.Aggregate
{
    public class CustomerMetricAggregate : IAggregate
    {
        private string id;
        private CustomerMetricAggregate() { }

        [Identifier("CustomerMetrics")]
        public string Id
        {
            get => id;
            private set
            {
                // Every assignment, including the one in the public constructor, passes through
                // RequiredStringValidator before the field is set.
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }

        public CustomerMetricSoftwareProductMetricsValueObject Compass2Metrics { get; set; }
        public CustomerMetricProMetricsValueObject ProMetrics { get; set; }
        public CustomerMetricSoftwareProductMetricsValueObject LucidMetrics { get; set; }

        public CustomerMetricAggregate(CustomerMetricIdentifier identifier, CustomerMetricAddRequest request)
        {
            // Id is assigned first, so an invalid identifier throws before any metric model is
            // examined.
            Id = identifier.Id;
            Compass2Metrics = request.Compass2Metrics == null ? null : new CustomerMetricSoftwareProductMetricsValueObject(request.Compass2Metrics);
            LucidMetrics = request.LucidMetrics == null ? null : new CustomerMetricSoftwareProductMetricsValueObject(request.LucidMetrics);
            ProMetrics = request.ProMetrics == null ? null : new CustomerMetricProMetricsValueObject(request.ProMetrics);
        }

        /// <summary>
        /// Replaces rather than merges: a request whose Compass2Metrics is null clears the slot,
        /// and a non-null one discards the previous value object.
        /// </summary>
        public void Apply(CustomerMetricChangeCompass2MetricsRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            Compass2Metrics = request.Compass2Metrics == null ? null : new CustomerMetricSoftwareProductMetricsValueObject(request.Compass2Metrics);
        }

        public void Apply(CustomerMetricChangeProMetricsRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            ProMetrics = request.ProMetrics == null ? null : new CustomerMetricProMetricsValueObject(request.ProMetrics);
        }

        public void Apply(CustomerMetricChangeLucidMetricsRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            LucidMetrics = request.LucidMetrics == null ? null : new CustomerMetricSoftwareProductMetricsValueObject(request.LucidMetrics);
        }
    }
}
