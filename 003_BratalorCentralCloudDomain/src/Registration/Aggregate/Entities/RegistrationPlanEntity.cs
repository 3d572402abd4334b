/*
 * Holds the plan chosen during a registration: the software product, hand cradle, payment
 * frequency, library and addons. The constructor sets the product first and then reuses the change
 * Apply, so creation and change share one set of checks against the product. Those checks allow
 * the hand cradle only when the product has one, yearly payment only when a year price exists, and
 * a library name exactly when the product or a selected addon needs one. The refresh Apply swaps
 * in a new product and downgrades choices it no longer supports instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bratalor.Central.Cloud.Domain.Registration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Registration.Models;
using Bratalor.Central.Cloud.Domain.SoftwareProduct;
using Bratalor.Central.Cloud.Domain.SoftwareProduct.Models;
using Bratalor.Central.Cloud.Domain.Subscription.Models;

namespace Bratalor.Central.Cloud.Domain.Registration.Aggregate.Entities
{
    public class RegistrationPlanEntity
    {
        private SoftwareProductModel softwareProduct;
        private IEnumerable<string> addonIds;

        private RegistrationPlanEntity() { }

        /// <summary>
        /// SoftwareProduct must be set before Apply because every check reads it; a null product
        /// throws from its setter.
        /// </summary>
        public RegistrationPlanEntity(RegistrationCreatePlanForAggregateRequest request, bool preview = false)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            SoftwareProduct = request.SoftwareProduct;

            Apply(new RegistrationChangePlanForAggregateRequest
            {
                IncludeHandCradle = request.IncludeHandCradle,
                PaymentFrequency = request.PaymentFrequency,
                LibraryName = request.LibraryName,
                LibraryRequiresMedicalCredentials = request.LibraryRequiresMedicalCredentials,
                AddonIds = request.AddonIds
            }, preview);
        }

        /// <summary>
        /// Each field is assigned right after its own check, so a later failure leaves earlier
        /// fields, such as IncludeHandCradle, already changed.
        /// </summary>
        public void Apply(RegistrationChangePlanForAggregateRequest request, bool preview = false)
        {
            if (this.SoftwareProduct.HandCradle == null && request.IncludeHandCradle)
            {
                throw new InvalidOperationException($"Cannot {nameof(request.IncludeHandCradle)} if software product does not support the hand cradle.");
            }

            IncludeHandCradle = request.IncludeHandCradle;

            if(!this.SoftwareProduct.Subscription.YearPrice.HasValue && request.PaymentFrequency == SubscriptionPaymentFrequencyEnum.Year)
            {
                throw new InvalidOperationException($"Cannot set {nameof(PaymentFrequency)} to {SubscriptionPaymentFrequencyEnum.Year} if {nameof(this.SoftwareProduct)}.{nameof(SoftwareProductModel.Subscription)}.{nameof(SoftwareProductSubscriptionModel.YearPrice)} is null.");
            }

            PaymentFrequency = request.PaymentFrequency;

            // Preview skips only the library checks; the hand cradle, frequency and prerequisite
            // checks still run.
            if (!preview)
            {
                // Example: product LibraryRequired false, but one selected addon has
                // LibraryRequired true, so libraryRequired is true and an empty LibraryName
                // throws.
                var libraryRequired = this.SoftwareProduct.LibraryRequired || AddonsRequiredLibrary(request.AddonIds);
                if (!libraryRequired && !string.IsNullOrEmpty(request.LibraryName))
                {
                    throw new InvalidOperationException($"Cannot set {nameof(request.LibraryName)} if it is not needed by either the addon or software.");
                }

                if (libraryRequired && string.IsNullOrEmpty(request.LibraryName))
                {
                    throw new InvalidOperationException($"{nameof(request.LibraryName)} required if needed by either the addon or software.");
                }

                // Only the product's own flag is consulted here, so a library needed just by an
                // addon cannot carry the medical credentials flag.
                if (!this.SoftwareProduct.LibraryRequired && request.LibraryRequiresMedicalCredentials)
                {
                    throw new InvalidOperationException($"{nameof(request.LibraryRequiresMedicalCredentials)} must be false if {nameof(this.SoftwareProduct)}.{nameof(SoftwareProductModel.LibraryRequired)} is false.");
                }
            }

            LibraryName = request.LibraryName;
            LibraryRequiresMedicalCredentials = request.LibraryRequiresMedicalCredentials;

            // Prerequisites are validated before AddonIds is stored; the setter then turns an
            // empty list into null and rejects duplicate ids.
            SoftwareProductPrerequisiteValidator.Validate(this.SoftwareProduct, request.AddonIds);
            AddonIds = request.AddonIds;
        }

        /// <summary>
        /// Counts only addons that are both selected and offered by the product, so unknown ids are
        /// ignored. Example: ids a and b against product addons a (no library) and c (library) give
        /// false.
        /// </summary>
        private bool AddonsRequiredLibrary(IEnumerable<string> addonIds)
        {
            if (addonIds == null || !addonIds.Any())
            {
                return false;
            }

            if (this.SoftwareProduct?.Addons == null || !this.SoftwareProduct.Addons.Any())
            {
                return false;
            }

            var selectedAddons = this.SoftwareProduct.Addons.Where(a => addonIds.Contains(a.Id)).ToList();
            if (selectedAddons == null || !selectedAddons.Any())
            {
                return false;
            }

            return selectedAddons.Any(a => a.LibraryRequired);
        }

        /// <summary>
        /// Resets only what the new product cannot support: hand cradle off, frequency to Month,
        /// and, when the product needs no library, the medical credentials flag cleared and
        /// LibraryName cleared unless a selected addon still needs it.
        /// </summary>
        public void Apply(RegistrationRefreshPlanSoftwareProductRequest request)
        {
            this.SoftwareProduct = request.SoftwareProduct;

            if(this.SoftwareProduct.HandCradle == null)
            {
                IncludeHandCradle = false;
            }

            if(!this.SoftwareProduct.Subscription.YearPrice.HasValue)
            {
                PaymentFrequency = SubscriptionPaymentFrequencyEnum.Month;
            }

            if(!this.SoftwareProduct.LibraryRequired)
            {
                if (!AddonsRequiredLibrary(AddonIds))
                {
                    LibraryName = null;
                }
                LibraryRequiresMedicalCredentials = false;
            }
        }

        public SoftwareProductModel SoftwareProduct
        {
            get => softwareProduct;
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(SoftwareProduct));
                }
                softwareProduct = value;
            }
        }
        public IEnumerable<string> AddonIds
        {
            get => addonIds;
            private set
            {
                // Null and empty both store null; the count comparison detects duplicates, e.g. a,
                // b, a gives 3 against 2 distinct and throws.
                if (value == null || !value.Any())
                {
                    addonIds = null;
                    return;
                }

                if (value.Count() != value.Distinct().Count())
                {
                    throw new ArgumentException($"{nameof(AddonIds)} must be unique.");
                }

                addonIds = value;
            }
        }
        public bool IncludeHandCradle { get; set; }
        public SubscriptionPaymentFrequencyEnum PaymentFrequency { get; set; }
        public string LibraryName { get; set; }
        public bool LibraryRequiresMedicalCredentials { get; set; }
    }
}
