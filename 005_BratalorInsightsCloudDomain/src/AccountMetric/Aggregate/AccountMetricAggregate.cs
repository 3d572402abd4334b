namespace Bratalor.Insights.Cloud.Domain.AccountMetric.Aggregate
{
    using System;

    using Bratalor.Insights.Cloud.Domain.AccountMetric.Aggregate.ValueObjects;
    using Bratalor.Insights.Cloud.Domain.AccountMetric.Commands;
    using Bratalor.Insights.Cloud.Domain.AccountMetric.Commands.Requests;
    using ZettaVision.CloudCore.Domain;
    using ZettaVision.CloudCore.Domain.Models;

    /// <summary>
    /// Defines the Account Metric Aggregate.
    /// </summary>
    public class AccountMetricAggregate : IAggregate
    {
        /// <summary>
        /// Defines the id.
        /// </summary>
        private string id;

        /// <summary>
        /// Prevents a default instance of the <see cref="AccountMetricAggregate"/> class from being created.
        /// </summary>
        private AccountMetricAggregate()
        {
            // Dirty starts false so an instance rebuilt through this parameterless constructor
            // reads as clean unless its stored state says otherwise.
            this.Dirty = false;
        }

        /// <summary>
        /// Gets the Id.
        /// </summary>
        [Identifier("AccountMetrics")]
        public string Id
        {
            get
            {
                return this.id;
            }

            private set
            {
                // The setter validates the value, so an aggregate cannot be given an identifier
                // that fails the required-string check, whether it is built or rehydrated.
                RequiredStringValidator.Validate(value, nameof(this.Id));

                this.id = value;
            }
        }

        /// <summary>
        /// Gets the Aggregate Info.
        /// </summary>
        public AggregateInfoModel AggregateInfo { get; private set; }

        /// <summary>
        /// Gets the As Of.
        /// </summary>
        public DateTime AsOf { get; private set; }

        /// <summary>
        /// Gets the Professional.
        /// </summary>
        public AccountMetricProfessionalValueObject Professional { get; private set; }

        /// <summary>
        /// Gets the Personal.
        /// </summary>
        public AccountMetricPersonalValueObject Personal { get; private set; }

        /// <summary>
        /// Gets a value indicating whether Dirty.
        /// </summary>
        public bool Dirty { get; private set; }

        /// <summary>
        /// The Constructor.
        /// </summary>
        /// <param name="identifier">The <see cref="AccountMetricIdentifier"/>.</param>
        /// <param name="request">The <see cref="AccountMetricAddRequest"/>.</param>
        public AccountMetricAggregate(AccountMetricIdentifier identifier, AccountMetricAddRequest request)
        {
            this.Id = identifier.Id;
            this.AsOf = request.AsOf;
            // Professional is optional, so a request without it leaves the aggregate's
            // Professional null rather than an empty value object; readers must handle null.
            this.Professional = request.Professional != null ? new AccountMetricProfessionalValueObject(request.Professional) : null;
            // Personal is not null-checked here, because the request marks it Required and the
            // value object constructor reads its fields directly.
            this.Personal = new AccountMetricPersonalValueObject(request.Personal);
            // A freshly added aggregate carries current figures, so it starts clean.
            this.Dirty = false;
        }

        /// <summary>
        /// The Apply.
        /// </summary>
        /// <param name="request">The <see cref="AccountMetricChangeRequest"/>.</param>
        public void Apply(AccountMetricChangeRequest request)
        {
            this.AsOf = request.AsOf;
            // A change that omits Professional clears any earlier Professional figures instead of
            // keeping them.
            this.Professional = request.Professional != null ? new AccountMetricProfessionalValueObject(request.Professional) : null;
            this.Personal = new AccountMetricPersonalValueObject(request.Personal);
            // Applying a change resets Dirty, so a metric marked dirty becomes clean again once
            // new figures are written.
            this.Dirty = false;
        }

        /// <summary>
        /// The Apply.
        /// </summary>
        /// <param name="request">The <see cref="AccountMetricMarkDirtyRequest"/>.</param>
        public void Apply(AccountMetricMarkDirtyRequest request)
        {
            // Only the flag changes here; AsOf and the figures keep their last values until the
            // next change request.
            this.Dirty = true;
        }
    }
}
