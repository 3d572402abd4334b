/*
 * Groups the metrics of five sub-products under one pro metrics slot. The constructor converts
 * each sub-model into its own software product metrics value object, and the public setters then
 * refuse null, so an instance made by the public constructor has all five present. A null
 * sub-model is not skipped: the ternary yields null, the setter throws ArgumentNullException, and
 * construction fails.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.CustomerMetric.Models;

namespace Bratalor.Central.Cloud.Domain.CustomerMetric.Aggregate
{
    public class CustomerMetricProMetricsValueObject
    {
        private CustomerMetricSoftwareProductMetricsValueObject balance;
        private CustomerMetricSoftwareProductMetricsValueObject compass5;
        private CustomerMetricSoftwareProductMetricsValueObject select;
        private CustomerMetricSoftwareProductMetricsValueObject elite;
        private CustomerMetricSoftwareProductMetricsValueObject evox;

        private CustomerMetricProMetricsValueObject() { }

        public CustomerMetricProMetricsValueObject(CustomerMetricProMetricsModel model)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            // Example: a model with Balance set but Compass5 null assigns Balance, then throws
            // from the Compass5 setter naming Compass5.
            Balance = model.Balance == null ? null : new CustomerMetricSoftwareProductMetricsValueObject(model.Balance);
            Compass5 = model.Compass5 == null ? null : new CustomerMetricSoftwareProductMetricsValueObject(model.Compass5);
            Select = model.Select == null ? null : new CustomerMetricSoftwareProductMetricsValueObject(model.Select);
            Elite = model.Elite == null ? null : new CustomerMetricSoftwareProductMetricsValueObject(model.Elite);
            Evox = model.Evox == null ? null : new CustomerMetricSoftwareProductMetricsValueObject(model.Evox);
        }

        /// <summary>
        /// Only Balance carries the attribute, but each of the five setters enforces non-null on
        /// its own.
        /// </summary>
        [Required]
        public CustomerMetricSoftwareProductMetricsValueObject Balance
        {
            get => balance;
            // Setters are public, so callers may swap in a new sub-product value object later, but
            // never null.
            set => balance = value ?? throw new ArgumentNullException(nameof(Balance));
        }

        public CustomerMetricSoftwareProductMetricsValueObject Compass5
        {
            get => compass5;
            set
            {
                compass5 = value ?? throw new ArgumentNullException(nameof(Compass5));
            }
        }

        public CustomerMetricSoftwareProductMetricsValueObject Select
        {
            get => select;
            set
            {
                select = value ?? throw new ArgumentNullException(nameof(Select));
            }
        }

        public CustomerMetricSoftwareProductMetricsValueObject Elite
        {
            get => elite;
            set
            {
                elite = value ?? throw new ArgumentNullException(nameof(Elite));
            }
        }

        public CustomerMetricSoftwareProductMetricsValueObject Evox
        {
            get => evox;
            set
            {
                evox = value ?? throw new ArgumentNullException(nameof(Evox));
            }
        }
    }
}
