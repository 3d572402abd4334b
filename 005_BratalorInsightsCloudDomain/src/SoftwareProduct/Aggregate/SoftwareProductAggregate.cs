/*
 * Holds a software product's state as an aggregate whose property setters enforce its rules. The
 * public constructor copies every value from an add request through those setters, so an invalid
 * value throws during construction. Apply later changes only the names, description, Archived and
 * NetSuiteItemId. Validated strings go through Validate, the price must not be negative, and each
 * id list is stored as null when empty and rejects duplicates.
 */
using System;
using System.Linq;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Commands;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Commands.Requests;
using IAggregate = ZettaVision.CloudCore.Domain.IAggregate;

namespace Bratalor.Insights.Cloud.Domain.SoftwareProduct.Aggregate
{
    public class SoftwareProductAggregate: IAggregate
    {
        #region Constructors

        /// <summary>
        /// Private, so ordinary callers must use the request constructor; this one leaves every
        /// field at its default.
        /// </summary>
        private SoftwareProductAggregate() { }

        /// <summary>
        /// A null identifier or request throws NullReferenceException on first access;
        /// identifier.Id then passes through the same Validate as the other strings.
        /// </summary>
        public SoftwareProductAggregate(SoftwareProductIdentifier identifier, SoftwareProductAddRequest request)
        {
            Id = identifier.Id;
            Name = request.Name;
            DisplayName = request.DisplayName;
            Description = request.Description;
            StripeProductId = request.StripeProductId;
            StripePlanId = request.StripePlanId;
            StripePlanPrice = request.StripePlanPrice;
            Archived = request.Archived;
            IsProfessional = request.IsProfessional;
            // The id lists go through their setters: an empty sequence is stored as null, and a
            // duplicate entry throws ArgumentException.
            ProgramIds = request.ProgramIds;
            FeatureIds = request.FeatureIds;
            PrerequisiteIds = request.PrerequisiteIds;
            NetSuiteItemId = request.NetSuiteItemId;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Partial update: Stripe fields, price, IsProfessional and the three id lists keep their
        /// creation values. Setters run in order, so if Description fails Validate, Name and
        /// DisplayName have already changed.
        /// </summary>
        public void Apply(SoftwareProductChangeRequest request)
        {
            Name = request.Name;
            DisplayName = request.DisplayName;
            Description = request.Description;
            Archived = request.Archived;
            NetSuiteItemId = request.NetSuiteItemId;
        }

        #endregion

        #region Public Properties
        [Identifier("SoftwareProducts")]
        public string Id
        {
            get
            {
                return id;
            }
            private set
            {
                value.Validate(nameof(Id));
                id = value;
            }
        }
        /// <summary>
        /// Id, Name, DisplayName and Description have private setters, so after construction only
        /// Apply changes the last three, each through Validate.
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
            private set
            {
                value.Validate(nameof(Name));
                name = value;
            }
        }
        public string DisplayName
        {
            get
            {
                return displayName;
            }
            private set
            {
                value.Validate(nameof(DisplayName));
                displayName = value;
            }
        }
        public string Description
        {
            get
            {
                return description;
            }
            private set
            {
                value.Validate(nameof(Description));
                description = value;
            }
        }
        /// <summary>
        /// Unlike the name fields these setters are public, so other code can change Stripe ids and
        /// price directly, still through the same checks.
        /// </summary>
        public string StripeProductId
        {
            get
            {
                return stripeProductId;
            }
            set
            {
                value.Validate(nameof(StripeProductId));
                stripeProductId = value;
            }
        }
        public string StripePlanId
        {
            get
            {
                return stripePlanId;
            }
            set
            {
                value.Validate(nameof(StripePlanId));
                stripePlanId = value;
            }
        }
        public decimal StripePlanPrice
        {
            get
            {
                return stripePlanPrice;
            }
            set
            {
                // Zero passes and only negatives throw. Example: -0.01m throws, while 0m and 9.99m
                // are stored.
                if (value < 0)
                {
                    throw new ArgumentException("StripePlanPrice must be 0 or Positive.");
                }
                stripePlanPrice = value;
            }
        }

        /// <summary>
        /// No checks: any value, including null, is accepted for these three.
        /// </summary>
        public string NetSuiteItemId { get; set; }
        public bool Archived { get; set; }
        public bool IsProfessional { get; set; }

        public System.Collections.Generic.IEnumerable<string> ProgramIds
        {
            get
            {
                return programIds;
            }
            set
            {
                // Null and empty both normalize to null, so an empty input is read back as null.
                if (value == null || !value.Any())
                {
                    programIds = null;
                    return;
                }
                // Compares distinct and total counts: ["p1","p2","p1"] gives 2 versus 3 and
                // throws. The sequence is enumerated more than once and kept by reference, not
                // copied.
                if (value.Distinct().Count() != value.Count())
                {
                    throw new ArgumentException($"{nameof(ProgramIds)} must be unique");
                }

                programIds = value;
            }
        }

        /// <summary>
        /// Same rules as ProgramIds, and PrerequisiteIds below follows them too: empty becomes null
        /// and duplicates throw.
        /// </summary>
        public System.Collections.Generic.IEnumerable<string> FeatureIds
        {
            get
            {
                return featureIds;
            }
            set
            {
                if (value == null || !value.Any())
                {
                    featureIds = null;
                    return;
                }
                if (value.Distinct().Count() != value.Count())
                {
                    throw new ArgumentException($"{nameof(FeatureIds)} must be unique");
                }

                featureIds = value;
            }
        }

        public System.Collections.Generic.IEnumerable<string> PrerequisiteIds
        {
            get
            {
                return prerequisiteIds;
            }
            set
            {
                if (value == null || !value.Any())
                {
                    prerequisiteIds = null;
                    return;
                }
                if (value.Distinct().Count() != value.Count())
                {
                    throw new ArgumentException($"{nameof(PrerequisiteIds)} must be unique");
                }

                prerequisiteIds = value;
            }
        }
        #endregion

        #region Private Fields
        private string name;
        private string displayName;
        private string description;
        private string id;
        private string stripeProductId;
        private string stripePlanId;
        private decimal stripePlanPrice;
        /// <summary>
        /// No access modifier, so these three fields are private by C# default, like the ones
        /// above.
        /// </summary>
        System.Collections.Generic.IEnumerable<string> programIds;
        System.Collections.Generic.IEnumerable<string> featureIds;
        System.Collections.Generic.IEnumerable<string> prerequisiteIds;
        #endregion
    }
}
