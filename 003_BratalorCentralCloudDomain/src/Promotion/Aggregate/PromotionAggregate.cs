/*
 * Holds a promotion's settings as an aggregate whose state changes only through its public
 * constructor and Apply, apart from FreeTrialDays, which has a public setter. Each private setter
 * checks its own value: required strings, a single allowed family handle, unique coupon ids capped
 * at ten, software products from a fixed allow-list, and unique library names stored sorted. After
 * every field is assigned, the constructor and Apply run the same four cross-field checks. These
 * cover library names against software products, start before end, at least one subscription
 * frequency, and free-trial exclusivity. A failing check throws after earlier fields were already
 * assigned.
 */
using System.Linq;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.Promotion.Commands;
using Bratalor.Central.Cloud.Domain.Promotion.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.Promotion.Aggregate
{
    public class PromotionAggregate : IAggregate
    {
        /// <summary>
        /// Backing fields for the validating properties; writing them directly would skip the
        /// setter checks.
        /// </summary>
        private string id;
        private string productFamilyHandle;
        private string productFamilyId;
        private IEnumerable<string> softwareProductIds;
        private IEnumerable<string> compass2LibraryNames;
        private IEnumerable<string> compass5LibraryNames;
        private IEnumerable<string> balanceLibraryNames;
        private IEnumerable<string> lucidLibraryNames;
        private string name;
        private IEnumerable<string> couponIds;
        private int? freeTrialDays;

        /// <summary>
        /// Only reachable from inside the class. It presets defaults without running any validating
        /// setter, so Id, Name and SoftwareProductIds stay null.
        /// </summary>
        private PromotionAggregate()
        {
            //Default values
            AllowMonthlySubscription = true;
            AllowYearlySubscription = true;
            BlockReferrals = false;
            BlockHandCradle = false;
        }

        [Identifier("Promotions")]
        public string Id
        {
            get => id;
            private set
            {
                // Id is set only by the public constructor; Apply never changes it.
                RequiredStringValidator.Validate(value, nameof(Id));

                id = value;
            }
        }


        public string Name
        {
            get => name;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Name));

                name = value;
            }
        }

        public string ProductFamilyHandle
        {
            get => productFamilyHandle;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(ProductFamilyHandle));

                // The comparison is ordinal and case-sensitive, so "FAM_PRO_COMPASS" is rejected.
                // Neither this nor ProductFamilyId is touched by Apply, so both are fixed at
                // creation.
                if (value != "fam_pro_compass")
                {
                    throw new ArgumentException("ProductFamilyHandle must be fam_pro_compass");
                }

                productFamilyHandle = value;
            }
        }

        public string ProductFamilyId
        {
            get => productFamilyId;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(ProductFamilyId));

                productFamilyId = value;
            }
        }

        public IEnumerable<string> CouponIds
        {
            get => couponIds;
            private set
            {
                // Null and empty lists both become null, so readers never see an empty coupon
                // list.
                if (value == null || !value.Any())
                {
                    couponIds = null;
                    return;
                }

                // Duplicates are found with the default string equality, so "A" and "a" count as
                // different. For example, ["x","x"] throws.
                if (value.Count() != value.Distinct().Count())
                {
                    throw new ArgumentException("CouponIds must contain unique entries.");
                }

                // Checked after uniqueness, so 11 distinct ids throw here. The list is stored as
                // given, not sorted.
                if (value.Count() > 10)
                {
                    throw new ArgumentException("CouponIds cannot contain more than 10.");
                }

                couponIds = value;
            }
        }

        /// <summary>
        /// Neither date is checked on assignment; ValidateStartDateWithEndDate and
        /// ValidateFreeTrial compare them once all fields are set.
        /// </summary>
        public DateTime? StartDate { get; private set; }
        public DateTime? EndDate { get; private set; }
        public bool AllowPickUp { get; private set; }

        /// <summary>
        /// At least one of these must end up true, which ValidateAllowSubscriptionFrequency
        /// enforces after assignment.
        /// </summary>
        public bool AllowMonthlySubscription { get; private set; }
        public bool AllowYearlySubscription { get; private set; }

        public bool BlockReferrals { get; private set; }

        public bool BlockHandCradle { get; private set; }

        public IEnumerable<string> SoftwareProductIds
        {
            get => softwareProductIds;
            private set
            {
                // Unlike coupon and library lists, null or empty is an error here rather than
                // normalized to null.
                if (value == null || !value.Any())
                {
                    throw new ArgumentException("SoftwareProductIds cannot be empty.");
                }

                if (value.Count() != value.Distinct().Count())
                {
                    throw new ArgumentException("SoftwareProductIds must contain unique entries.");
                }

                // The allow-list uses the default case-sensitive comparer, so "Balance" is
                // rejected while "balance" passes.
                var allowedSoftwareProductIds = new HashSet<string>
                {
                    "balance",
                    "compass5",
                    "compass2",
                    "link_business",
                    "link_personal"
                };

                // Stops at the first disallowed entry and names it in the message.
                foreach (var item in value)
                {
                    if (!allowedSoftwareProductIds.Contains(item))
                    {
                        throw new ArgumentException($"SoftwareProductIds does not allow {item}");
                    }
                }

                softwareProductIds = value;
            }
        }

        /// <summary>
        /// All four library lists go through ValidateAndNormalizeLibraryNames. Their link to
        /// SoftwareProductIds is checked later by ValidateLibraryNameWithSoftwareProducts.
        /// </summary>
        public IEnumerable<string> Compass2LibraryNames
        {
            get => compass2LibraryNames;
            private set => compass2LibraryNames = ValidateAndNormalizeLibraryNames(value, nameof(Compass2LibraryNames));
        }

        public IEnumerable<string> Compass5LibraryNames
        {
            get => compass5LibraryNames;
            private set => compass5LibraryNames = ValidateAndNormalizeLibraryNames(value, nameof(Compass5LibraryNames));
        }

        public IEnumerable<string> BalanceLibraryNames
        {
            get => balanceLibraryNames;
            private set => balanceLibraryNames = ValidateAndNormalizeLibraryNames(value, nameof(BalanceLibraryNames));
        }

        public IEnumerable<string> LucidLibraryNames
        {
            get => lucidLibraryNames;
            private set => lucidLibraryNames = ValidateAndNormalizeLibraryNames(value, nameof(LucidLibraryNames));
        }

        public int? FreeTrialDays
        {
            get => freeTrialDays;
            // This setter is public, so outside code can change the value. Only the range check
            // below then runs, not ValidateFreeTrial.
            set
            {

                // The pattern matches only a non-null value of zero or less. For example, 0 and -3
                // throw, while null (no trial) and 1 are accepted.
                if (value is <= 0)
                {
                    throw new ArgumentException("FreeTrialDays must be 1 or greater if set.");
                }

                freeTrialDays = value;
            }
        }

        /// <summary>
        /// Checked against FreeTrialDays and StartDate only inside ValidateFreeTrial.
        /// </summary>
        public DateTime? FreeTrialEndDate { get; private set; }

        /// <summary>
        /// Null or empty becomes null, and duplicates throw with the property's name. Otherwise a
        /// new list is returned, sorted by the default string comparer: ["b","a"] is stored as
        /// ["a","b"]. The stored list is therefore independent of the caller's sequence.
        /// </summary>
        private IEnumerable<string> ValidateAndNormalizeLibraryNames(IEnumerable<string> value, string propertyName)
        {
            if (value == null || !value.Any())
            {
                return null;
            }

            if (value.Count() != value.Distinct().Count())
            {
                throw new ArgumentException($"{propertyName} must contain unique entries.");
            }

            return value.OrderBy(x => x).ToList();
        }

        /// <summary>
        /// Reads the already-assigned properties, so it must run after every setter. Each non-empty
        /// library list needs its product in SoftwareProductIds. For example, BalanceLibraryNames
        /// ["x"] with SoftwareProductIds ["compass5"] throws.
        /// </summary>
        private void ValidateLibraryNameWithSoftwareProducts()
        {
            if (BalanceLibraryNames != null && BalanceLibraryNames.Any() &&
                (SoftwareProductIds == null || SoftwareProductIds.All(s => s != "balance")))
            {
                throw new InvalidOperationException("Cannot set BalanceLibraryNames without balance in SoftwareProductIds.");
            }

            if (Compass2LibraryNames != null && Compass2LibraryNames.Any() &&
                (SoftwareProductIds == null || SoftwareProductIds.All(s => s != "compass2")))
            {
                throw new InvalidOperationException("Cannot set Compass2LibraryNames without compass2 in SoftwareProductIds.");
            }

            if (Compass5LibraryNames != null && Compass5LibraryNames.Any() &&
                (SoftwareProductIds == null || SoftwareProductIds.All(s => s != "compass5")))
            {
                throw new InvalidOperationException("Cannot set Compass5LibraryNames without compass5 in SoftwareProductIds.");
            }

            // Lucid names are accepted with either link product; only when both link_business and
            // link_personal are absent does it throw.
            if (LucidLibraryNames != null && LucidLibraryNames.Any() &&
                (SoftwareProductIds == null || SoftwareProductIds.All(s => s != "link_business" && s != "link_personal")))
            {
                throw new InvalidOperationException("Cannot set LucidLibraryNames without link_business or link_personal in SoftwareProductIds.");
            }
        }

        /// <summary>
        /// False at creation; only Apply can change it, and it may set it either way.
        /// </summary>
        public bool Archived { get; private set; }

        /// <summary>
        /// Does not chain to the private constructor, so those defaults do not apply; every flag
        /// comes from the request. Single-field errors throw from the setters before any
        /// cross-field check runs.
        /// </summary>
        public PromotionAggregate(PromotionIdentifier identifier, PromotionCreateForAggregateRequest request)
        {
            Id = identifier.Id;
            Archived = false;
            Name = request.Name;
            ProductFamilyHandle = request.ProductFamilyHandle;
            ProductFamilyId = request.ProductFamilyId;
            CouponIds = request.CouponIds;
            StartDate = request.StartDate;
            EndDate = request.EndDate;
            AllowPickUp = request.AllowPickUp;
            AllowMonthlySubscription = request.AllowMonthlySubscription;
            AllowYearlySubscription = request.AllowYearlySubscription;
            SoftwareProductIds = request.SoftwareProductIds;
            Compass2LibraryNames = request.Compass2LibraryNames;
            Compass5LibraryNames = request.Compass5LibraryNames;
            BalanceLibraryNames = request.BalanceLibraryNames;
            LucidLibraryNames = request.LucidLibraryNames;
            FreeTrialDays = request.FreeTrialDays;
            FreeTrialEndDate = request.FreeTrialEndDate;
            BlockReferrals = request.BlockReferrals;
            BlockHandCradle = request.BlockHandCradle;

            // When several rules fail at once, this order decides which exception is thrown.
            ValidateLibraryNameWithSoftwareProducts();
            ValidateStartDateWithEndDate();
            ValidateAllowSubscriptionFrequency();
            ValidateFreeTrial();

        }

        private void ValidateAllowSubscriptionFrequency()
        {
            // For example, monthly false with yearly true passes; only both false throws.
            if (!AllowMonthlySubscription && !AllowYearlySubscription)
            {
                throw new InvalidOperationException(
                    "AllowMonthlySubscription and AllowYearlySubscription cannot both be false. Set one or both to true.");
            }
        }

        private void ValidateStartDateWithEndDate()
        {
            // Open-ended ranges are allowed: a missing start or end skips the check.
            if (!StartDate.HasValue || !EndDate.HasValue)
            {
                return;
            }

            // The comparison is strict, so equal start and end instants throw.
            if (StartDate.Value < EndDate.Value)
            {
                return;
            }

            throw new InvalidOperationException(
                $"StartDate must be before EndDate if both are used.");
        }

        /// <summary>
        /// Replaces every mutable field from the request, including with null: a null CouponIds
        /// clears the coupons. Id, ProductFamilyHandle and ProductFamilyId are left unchanged. If a
        /// setter or check throws, the fields assigned before it keep their new values.
        /// </summary>
        public void Apply(PromotionChangeRequest request)
        {
            Name = request.Name;
            CouponIds = request.CouponIds;
            StartDate = request.StartDate;
            EndDate = request.EndDate;
            AllowPickUp = request.AllowPickUp;
            AllowMonthlySubscription = request.AllowMonthlySubscription;
            AllowYearlySubscription = request.AllowYearlySubscription;
            SoftwareProductIds = request.SoftwareProductIds;
            Compass2LibraryNames = request.Compass2LibraryNames;
            Compass5LibraryNames = request.Compass5LibraryNames;
            BalanceLibraryNames = request.BalanceLibraryNames;
            LucidLibraryNames = request.LucidLibraryNames;
            Archived = request.Archived;
            FreeTrialEndDate = request.FreeTrialEndDate;
            // Here the end date is assigned before the days, the reverse of the constructor. This
            // has no effect, because the checks run only after both are set.
            FreeTrialDays = request.FreeTrialDays;
            BlockReferrals = request.BlockReferrals;
            BlockHandCradle = request.BlockHandCradle;


            ValidateLibraryNameWithSoftwareProducts();
            ValidateStartDateWithEndDate();
            ValidateAllowSubscriptionFrequency();
            ValidateFreeTrial();

        }


        /// <summary>
        /// Neither value set passes. Both set throws. An end date before StartDate throws.
        /// FreeTrialDays alone has no further check here.
        /// </summary>
        private void ValidateFreeTrial()
        {
            if (!FreeTrialDays.HasValue && !FreeTrialEndDate.HasValue)
            {
                return;
            }

            if (FreeTrialDays.HasValue && FreeTrialEndDate.HasValue)
            {
                throw new InvalidOperationException("Cannot set both FreeTrialDays and FreeTrialEndDate");
            }

            // Skipped when StartDate is null. The comparison is strict, so an end date equal to
            // the start is allowed.
            if (FreeTrialEndDate.HasValue && StartDate.HasValue &&
                FreeTrialEndDate.Value < StartDate.Value)
            {
                throw new InvalidOperationException("FreeTrialEndDate cannot be before StartDate");
            }
        }
    }
}
