/*
 * Holds the state of one registration and checks every change to it against rules on demo
 * accounts, promotions, users and processing. A registration starts from one of two public
 * constructors, a full create request or a preview request. Each sets its properties through
 * validating setters and then runs ValidateDemo and
 * ValidatePromotionWithLibraryAndPaymentFrequency. Later changes arrive as request objects passed
 * to the many Apply overloads. Most of these first call ValidateNotRunningOrCompleted, so they are
 * refused once ProcessInfo exists with a Running or Completed status. ProcessInfo is created by
 * the first process request, and later process results are delegated to it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Central.Cloud.Domain.Common;
using Bratalor.Central.Cloud.Domain.Common.Validators;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Promotion.Models;
using Bratalor.Central.Cloud.Domain.Registration.Aggregate.Entities;
using Bratalor.Central.Cloud.Domain.Registration.Aggregate.ValueObjects;
using Bratalor.Central.Cloud.Domain.Registration.Commands;
using Bratalor.Central.Cloud.Domain.Registration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Subscription.Models;

namespace Bratalor.Central.Cloud.Domain.Registration.Aggregate
{
    /// <summary>
    /// Registration Aggregate
    /// </summary>
    public class RegistrationAggregate : IAggregate
    {
        /// <summary>
        /// Backing field for Currency, whose setter rejects a missing value through
        /// RequiredStringValidator.
        /// </summary>
        private string currency;
        /// <summary>
        /// Backing field for Plan; only the Plan setter writes it, and that setter rejects null.
        /// The serializer constructor leaves this field null.
        /// </summary>
        private RegistrationPlanEntity plan;

        /// <summary>
        /// Private constructor for serializers.
        /// </summary>
        private RegistrationAggregate()
        {
            // Explicit defaults for the serializer path, which skips both public constructors and
            // their validation.
            Assisted = false;
            Discount = 0m;
            IsDemo = false;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="identifier"></param>
        /// <param name="request"></param>
        public RegistrationAggregate(RegistrationIdentifier identifier, RegistrationCreateForAggregateRequest request)
        {
            // A customer id lets a user id or email stand alone. The two checks below apply only
            // when no customer id is supplied.
            var customerId = request.Customer?.Id;
            if (request.Plan == null)
            {
                throw new ArgumentNullException("Plan");
            }
            // Without a customer id, UserId and UserEmail must be given together. UserId without
            // an email is refused here, and an email without a UserId is refused by the next
            // check.
            if (string.IsNullOrEmpty(customerId) && !string.IsNullOrEmpty(request.UserId) && string.IsNullOrEmpty(request.UserEmail))
            {
                throw new InvalidOperationException("Cannot create with UserId and not UserEmail");
            }
            if (string.IsNullOrEmpty(customerId) && string.IsNullOrEmpty(request.UserId) && !string.IsNullOrEmpty(request.UserEmail))
            {
                throw new InvalidOperationException("Cannot create with empty UserId and UserEmail is set");
            }
            // Demo registrations never ship a hand cradle. The flag is cleared on the caller's
            // request before the plan entity is built from it, so ValidateDemo's hand-cradle check
            // passes.
            if (request.IsDemo && request.Plan != null)
            {
                request.Plan.IncludeHandCradle = false;
            }

            // Assignments go through the property setters. UserEmail is normalized and validated,
            // Currency must be non-empty, duplicate item ids throw, and empty strings or empty
            // item lists become null.
            Id = identifier.Id;
            UserId = request.UserId;
            UserEmail = request.UserEmail;
            Currency = request.Currency;
            Items = request.Items?.Select(i => new RegistrationItemValueObject(i)).ToList();
            // The false argument marks this as a real registration plan; the preview constructor
            // passes true.
            Plan = request == null ? null : new RegistrationPlanEntity(request.Plan, false);
            Promotion = request.Promotion;
            Customer = request.Customer == null ? null : new RegistrationCustomerEntity(request.Customer);
            Assisted = request.Assisted;
            IsDemo = request.IsDemo;
            DemoExpirationDate = request.DemoExpirationDate;
            Referral = request.Referral == null ? null : new RegistrationReferralValueObject(request.Referral);
            // Validation runs only after every property is set, because both validators read
            // several properties together (IsDemo, Promotion, Items, Plan, Discount).
            ValidateDemo();
            ValidatePromotionWithLibraryAndPaymentFrequency();
        }

        /// <summary>
        /// Checks the plan against the attached promotion, if any. The promotion must be active,
        /// and it must list the plan's software product. For some products it must also allow the
        /// plan's library, and it must allow the payment frequency. Each failure throws
        /// InvalidOperationException with an "Error" code in its Data, plus the offending value.
        /// </summary>
        private void ValidatePromotionWithLibraryAndPaymentFrequency()
        {
            if (Promotion != null)
            {
                if (!Promotion.Promotion.Active)
                {
                    throw new InvalidOperationException("Cannot create with an inactive promotion").AddToData("Error", "RegistrationPromotionInactive");
                }

                // The flag is true when the promotion lists no software products or none of them
                // equals the plan's product, and in that case the next lines throw.
                bool softwareProductValid = Promotion.Promotion.SoftwareProductIds == null || Promotion.Promotion.SoftwareProductIds.All(s => s != Plan.SoftwareProduct.Id);
                if (softwareProductValid)
                {
                    throw new InvalidOperationException("Cannot create the software product in the plan if not in the promotion").AddToData("Error", "RegistrationPromotionSoftwareProductNotInPromotion").AddToData("SoftwareProductId", Plan.SoftwareProduct.Id);
                }

                // The library check applies only when the plan names a library. Each known product
                // id maps to its own library list on the promotion.
                if (!string.IsNullOrEmpty(Plan.LibraryName))
                {
                    IEnumerable<string> libraryNames = null;

                    if (Plan.SoftwareProduct.Id == "balance")
                    {
                        libraryNames = Promotion.Promotion.BalanceLibraryNames;
                    }
                    else if (Plan.SoftwareProduct.Id == "compass2")
                    {
                        libraryNames = Promotion.Promotion.Compass2LibraryNames;
                    }
                    else if (Plan.SoftwareProduct.Id == "compass5")
                    {
                        libraryNames = Promotion.Promotion.Compass5LibraryNames;
                    }
                    else if (Plan.SoftwareProduct.Id == "link_business" || Plan.SoftwareProduct.Id == "link_personal")
                    {
                        libraryNames = Promotion.Promotion.LucidLibraryNames;
                    }

                    // A null list, either from an unmapped product id or from a null list on the
                    // promotion, skips the library check. Otherwise the plan's library must appear
                    // in the list. For example, with list ["A","B"] and library "C", All(l => l !=
                    // "C") is true and the call throws.
                    if (libraryNames != null)
                    {
                        var libraryNameValid = libraryNames != null ? libraryNames.All(l => l != Plan.LibraryName) : false;
                        if (libraryNameValid)
                        {
                            throw new InvalidOperationException("Cannot create the registration as the promotion does not allow library " + Plan.LibraryName + " for software product " + Plan.SoftwareProduct.Id).AddToData("Error", "RegistrationPromotionLibraryNameNotInPromotion").AddToData("LibraryName", Plan.LibraryName).AddToData("SoftwareProductId", Plan.SoftwareProduct.Id);
                        }
                    }
                }

                // Each of the Month and Year frequencies needs its own allow flag on the
                // promotion. Other frequency values are not checked here.
                if ((Plan.PaymentFrequency == SubscriptionPaymentFrequencyEnum.Month && !Promotion.Promotion.AllowMonthlySubscription) ||
                    (Plan.PaymentFrequency == SubscriptionPaymentFrequencyEnum.Year && !Promotion.Promotion.AllowYearlySubscription))
                {
                    throw new InvalidOperationException($"Cannot create the registration as the promotion does not allow PaymentFrequency {Plan.PaymentFrequency}")
                          .AddToData("Error", "RegistrationPromotionPaymentFrequencyNotAllowedInPromotion")
                          .AddToData("PaymentFrequency", Plan.PaymentFrequency.ToString());
                }
            }
        }

        /// <summary>
        /// Constructor for Preview.
        /// </summary>
        /// <param name="identifier"></param>
        /// <param name="request"></param>
        public RegistrationAggregate(RegistrationIdentifier identifier, RegistrationCreatePreviewForAggregateRequest request)
        {
            // The preview path copies only currency, items, plan, promotion and demo flag.
            // Assisted, DemoExpirationDate and Discount keep their defaults (false, null, 0) when
            // ValidateDemo runs below.
            if (request.Plan == null)
            {
                throw new ArgumentNullException("Plan");
            }
            if (request.IsDemo && request.Plan != null)
            {
                request.Plan.IncludeHandCradle = false;
            }

            Id = identifier.Id;
            Currency = request.Currency;
            Items = request.Items?.Select(i => new RegistrationItemValueObject(i)).ToList();
            // The true argument marks the plan entity as built for a preview.
            Plan = request == null ? null : new RegistrationPlanEntity(request.Plan, true);
            Promotion = request.Promotion;
            IsDemo = request.IsDemo;
            ValidateDemo();
            ValidatePromotionWithLibraryAndPaymentFrequency();
        }

        /// <summary>
        /// Keeps the demo rules. A demo registration must be assisted and have an expiration date.
        /// It must have no promotion, items, plan addons, hand cradle or discount. A non-demo
        /// registration must have no expiration date. The first rule broken throws
        /// InvalidOperationException. It is re-run after each change that can affect these fields:
        /// plan, items and discount.
        /// </summary>
        private void ValidateDemo()
        {
            if (IsDemo)
            {
                if (Promotion != null)
                {
                    throw new InvalidOperationException("Promotion cannot be used when IsDemo is true.");
                }

                if (!Assisted)
                {
                    throw new InvalidOperationException("Assisted must be true if IsDemo is true.");
                }

                if (Items != null && Items.Any())
                {
                    throw new InvalidOperationException("Cannot add items if IsDemo is true.");
                }

                if (Plan != null)
                {
                    if (Plan.AddonIds != null && Plan.AddonIds.Any())
                    {
                        throw new InvalidOperationException("Cannot add Plan.AddonIds if IsDemo is true.");
                    }

                    if (Plan.IncludeHandCradle)
                    {
                        throw new InvalidOperationException("Plan.IncludeHandCradle cannot be true if IsDemo is true.");
                    }
                }

                // Discount defaults to 0, so this can only fail after a discount change request.
                if (Discount != 0m)
                {
                    throw new InvalidOperationException("Discount must be 0 if IsDemo is true.");
                }

                if (!DemoExpirationDate.HasValue)
                {
                    throw new InvalidOperationException("DemoExpirationDate cannot be null is IsDemo is true.");
                }
            }
            else if (DemoExpirationDate.HasValue)
            {
                throw new InvalidOperationException("DemoExpirationDate cannot be set is IsDemo is false.");
            }
        }

        /// <summary>
        /// The Agreement of the registration.
        /// </summary>
        public RegistrationAgreementValueObject Agreement { get; set; }

        /// <summary>
        /// The currency the registration will use.
        /// </summary>
        public string Currency
        {
            get { return currency; }
            private set
            {
                RequiredStringValidator.Validate(value, "Currency");
                currency = value;
            }
        }

        /// <summary>
        /// True if registration of the preview is only assisted even if the customer has a userid.
        /// </summary>
        public bool Assisted { get; private set; }

        /// <summary>
        /// The Customer to create or update.
        /// </summary>
        public RegistrationCustomerEntity Customer { get; private set; }

        /// <summary>
        /// Backing field for EncryptedPassword; the setter stores an empty string as null.
        /// </summary>
        private string encryptedPassword;
        public string EncryptedPassword
        {
            get
            {
                return encryptedPassword;
            }
            private set
            {
                if (string.IsNullOrEmpty(value))
                {
                    encryptedPassword = null;
                    return;
                }
                encryptedPassword = value;
            }
        }

        /// <summary>
        /// The unique identifier of the registration.
        /// </summary>
        [Identifier("Registrations")]
        public string Id { get; private set; }

        /// <summary>
        /// True if this is for a Demo account registration.
        /// </summary>
        public bool IsDemo { get; private set; }

        /// <summary>
        /// Optional expiration date for demo accounts
        /// </summary>
        public DateTime? DemoExpirationDate { get; private set; }

        /// <summary>
        /// Backing field for Items; holds null rather than an empty collection.
        /// </summary>
        private IEnumerable<RegistrationItemValueObject> items;

        /// <summary>
        /// The Items to include in the registration.
        /// </summary>
        public IEnumerable<RegistrationItemValueObject> Items
        {
            get { return items; }
            private set
            {
                // Ids must be unique. For example, ids [a, b, a] give 2 distinct against a count
                // of 3, so the setter throws. A null or empty sequence is stored as null, so
                // readers test only for null.
                if (value != null && value.Any())
                {
                    if (value.Select(i => i.Id).Distinct().Count() != value.Count())
                    {
                        throw new ArgumentException("Items cannot contain duplicates ids.");
                    }
                    items = value;
                    return;
                }
                else
                {
                    items = null;
                }
            }
        }

        /// <summary>
        /// The Plan to include in the registration.
        /// </summary>
        public RegistrationPlanEntity Plan
        {
            get { return plan; }
            private set
            {
                // Null is refused, so after either public constructor Plan is always set. Only the
                // serializer constructor can leave it null.
                if (value == null)
                {
                    throw new ArgumentNullException("Plan");
                }
                plan = value;
            }
        }

        /// <summary>
        /// The ProcessInfo to include on the registration.
        /// </summary>
        public RegistrationProcessInfoEntity ProcessInfo { get; private set; }

        /// <summary>
        /// The Referral to include on the registration.
        /// </summary>
        public RegistrationReferralValueObject Referral { get; set; }

        /// <summary>
        /// The Shipping address to have the equipment shipped to in the registration.
        /// </summary>
        public RegistrationShippingValueObject Shipping { get; private set; }

        /// <summary>
        /// The tax to apply to the registration, overridden the calculated tax applied to shipping and hand cradle.
        /// </summary>
        public decimal? Tax { get; set; }

        /// <summary>
        /// The discount to apply to the registration.
        /// </summary>
        public decimal Discount { get; set; }

        /// <summary>
        /// Backing field for PaymentTokenError; blank or whitespace-only errors are stored as null.
        /// </summary>
        private string paymentTokenError;
        /// <summary>
        /// The error from the payment token that needs to be shown to the customer.
        /// </summary>
        public string PaymentTokenError
        {
            get { return paymentTokenError; }
            set
            {
                // Whitespace counts as no error here, unlike the other string setters, which null
                // out only empty strings.
                if (string.IsNullOrWhiteSpace(value))
                {
                    value = null;
                }
                paymentTokenError = value;
            }
        }

        /// <summary>
        /// Backing field for UserEmail; holds either null or the normalized address returned by
        /// EmailValidator.
        /// </summary>
        private string userEmail;
        /// <summary>
        /// The email address of the user trying to activate software with the registration.
        /// </summary>
        public string UserEmail
        {
            get { return userEmail; }
            set
            {
                // Empty input clears the email without validation. Any other value is normalized
                // and must pass EmailValidator, which receives the property name "UserEmail" for
                // its error.
                if (string.IsNullOrEmpty(value))
                {
                    userEmail = null;
                    return;
                }
                userEmail = EmailValidator.NormalizeAndValidate(value, "UserEmail");
            }
        }

        /// <summary>
        /// Backing field for UserId; empty strings are stored as null.
        /// </summary>
        private string userId;
        /// <summary>
        /// The user id of the user trying to activate software with the registration.
        /// </summary>
        public string UserId
        {
            get { return userId; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    userId = null;
                    return;
                }
                userId = value;
            }
        }

        /// <summary>
        /// The Promotion to include in the registration.
        /// </summary>
        public PromotionWithDetailsModel Promotion { get; set; }

        /// <summary>
        /// Applies a change to the Plan to this registration.
        /// </summary>
        /// <param name="request"></param>
        public void Apply(RegistrationChangePlanForAggregateRequest request)
        {
            // The plan is changed first and then re-validated against the demo and promotion
            // rules, since a new product, library, addon or payment frequency can break either
            // set.
            ValidateNotRunningOrCompleted("change plan");
            Plan.Apply(request, false);
            ValidateDemo();
            ValidatePromotionWithLibraryAndPaymentFrequency();
        }

        /// <summary>
        /// Applies a change to the Currency to this registration.
        /// </summary>
        /// <param name="request"></param>
        public void Apply(RegistrationChangeCurrencyForAggregateRequest request)
        {
            // Replaces currency and items with the repriced values from the request and refreshes
            // the plan's software product. The demo and promotion validators are not re-run here.
            ValidateNotRunningOrCompleted("change currency");
            Currency = request.Currency;
            Items = request.Items?.Select(i => new RegistrationItemValueObject(i)).ToList();
            Plan.Apply(new RegistrationRefreshPlanSoftwareProductRequest()
            {
                SoftwareProduct = request.SoftwareProduct,
            });
        }

        /// <summary>
        /// Applies a change to the prices base on pricebook and currency to this registration.
        /// </summary>
        /// <param name="request"></param>
        public void Apply(RegistrationRefreshPricesForAggregateRequest request)
        {
            // Same as the currency change but keeps the current currency. Items and the plan's
            // software product are replaced with values priced from the request.
            ValidateNotRunningOrCompleted("refresh prices");
            Items = request.Items?.Select(i => new RegistrationItemValueObject(i)).ToList();
            Plan.Apply(new RegistrationRefreshPlanSoftwareProductRequest()
            {
                SoftwareProduct = request.SoftwareProduct,
            });
        }

        /// <summary>
        /// Applies a change to the Items to this registration.
        /// </summary>
        /// <param name="request"></param>
        public void Apply(RegistrationChangeItemsForAggregateRequest request)
        {
            // Demo rules are re-checked because a demo registration must have no items. A null or
            // empty list clears Items.
            ValidateNotRunningOrCompleted("change items");
            Items = request.Items?.Select(i => new RegistrationItemValueObject(i)).ToList();
            ValidateDemo();
        }

        /// <summary>
        /// Applies a change to the Tax to this registration.
        /// </summary>
        /// <param name="request"></param>
        public void Apply(RegistrationChangeTaxRequest request)
        {
            // Only the processing state is checked; any tax value, including null, is accepted.
            ValidateNotRunningOrCompleted("change tax");
            Tax = request.Tax;
        }

        /// <summary>
        /// Applies a change to the Discount to this registration.
        /// </summary>
        /// <param name="request"></param>
        public void Apply(RegistrationChangeDiscountRequest request)
        {
            ValidateNotRunningOrCompleted("change discount");
            // ValidateDemo runs after assignment, so a non-zero discount on a demo registration
            // throws.
            Discount = request.Discount;
            ValidateDemo();
        }

        /// <summary>
        /// Applies a change to the Customer to this registration.
        /// </summary>
        /// <param name="request"></param>
        public void Apply(RegistrationChangeCustomerRequest request)
        {
            ValidateNotRunningOrCompleted("change customer");
            // A customer id on ProcessInfo means the customer was already saved during processing,
            // so customer data is locked from then on.
            if (ProcessInfo?.CustomerId != null)
            {
                throw new InvalidOperationException("Cannot change customer if partially processed. At this point you can only change payment info and process again.");
            }
            // The plan's software product decides which personal fields are mandatory. Date of
            // birth and gender are required only when the product says so.
            if (Plan.SoftwareProduct.DateOfBirthRequired && request.DateOfBirth == null)
            {
                throw new ArgumentNullException("DateOfBirth");
            }
            if (Plan.SoftwareProduct.GenderRequired)
            {
                if (!request.Gender.HasValue)
                {
                    throw new ArgumentNullException("Gender");
                }
            }
            // The age check runs only when both a minimum age and a date of birth exist. For
            // example, with a minimum of 18, an age of 17 from AgeCalculator.GetAge throws, and
            // the error carries MinimumAge 18 and Age 17 in its Data.
            if (Plan.SoftwareProduct.MinimumAge.HasValue && request.DateOfBirth != null)
            {
                var age = AgeCalculator.GetAge(request.DateOfBirth);
                if (age < Plan.SoftwareProduct.MinimumAge.Value)
                {
                    throw new InvalidOperationException($"Must be {Plan.SoftwareProduct.MinimumAge.Value} years or older to register for {Plan.SoftwareProduct.Id}.").AddToData("Error", "RegistrationAgeRequirement").AddToData("MinimumAge", Plan.SoftwareProduct.MinimumAge).AddToData("Age", age);
                }
            }

            // The first customer change creates the entity from the request. Later changes are
            // applied to the existing entity.
            if (Customer == null)
            {
                Customer = new RegistrationCustomerEntity(request);
                return;
            }

            Customer.Apply(request);
        }

        /// <summary>
        /// Applies a change to the UserId to this registration.
        /// </summary>
        /// <param name="request"></param>
        public void Apply(RegistrationChangeUserIdForAggregateRequest request)
        {
            // The partially-processed check comes before the running or completed check, so a
            // saved user id gives that message first.
            if (ProcessInfo?.UserId != null)
            {
                throw new InvalidOperationException("Cannot change UserId if partially processed. At this point you can only change payment info and process again.");
            }
            ValidateNotRunningOrCompleted("change user id");

            // Empty strings on the request are turned into null in place, so the branches below
            // need only test for null.
            if (string.IsNullOrEmpty(request.UserId))
            {
                request.UserId = null;
            }
            if (string.IsNullOrEmpty(request.UserEmail))
            {
                request.UserEmail = null;
            }

            // A null UserId clears the user identity together with its customer. An email without
            // a user id is refused, mirroring the constructor's rule.
            if (request.UserId == null)
            {
                if (request.UserEmail != null)
                {
                    throw new InvalidOperationException("Cannot clear UserId if UserEmail is set");
                }

                Customer = null;
                UserId = null;
                UserEmail = null;
            }
            else if (request.UserEmail == null)
            {
                throw new InvalidOperationException("Cannot set user id without user email");
            }
            else
            {
                // Setting a user id drops any stored password, so a registration never keeps both
                // a UserId and an EncryptedPassword from this path. The password change request
                // refuses to run while UserId is set.
                EncryptedPassword = null;
                UserId = request.UserId;
                UserEmail = request.UserEmail;
                if (request.Customer != null)
                {
                    // The request's customer email is overwritten with the normalized UserEmail
                    // before the entity is built, so the two stay equal. Without a customer on the
                    // request, any existing customer is removed.
                    request.Customer.Email = UserEmail;
                    Customer = new RegistrationCustomerEntity(request.Customer);
                }
                else
                {
                    Customer = null;
                }
            }
        }

        /// <summary>
        /// Applies a change to the Shipping to this registration.
        /// </summary>
        /// <param name="request"></param>
        public void Apply(RegistrationChangeShippingForAggregateRequest request)
        {
            // Shipping cannot be removed through this request; only a replacement is accepted.
            if (request.Shipping == null)
            {
                throw new ArgumentException("Shipping");
            }
            if (ProcessInfo?.CustomerId != null)
            {
                throw new InvalidOperationException("Cannot change Shipping if partially processed. At this point you can only change payment info and process again.");
            }
            ValidateNotRunningOrCompleted("change shipping");
            Shipping = new RegistrationShippingValueObject(request.Shipping);
        }

        /// <summary>
        /// Applies a change to password to this registration.
        /// </summary>
        /// <param name="request"></param>
        public void Apply(RegistrationChangeEncryptedPasswordRequest request)
        {
            // A password is only for unassisted registrations that have no user id and no user
            // saved during processing. The empty-string check runs first, before any state checks.
            RequiredStringValidator.Validate(request.EncryptedPassword, "EncryptedPassword");

            if (Assisted)
            {
                throw new InvalidOperationException("Cannot Change Password if Assisted is true.");
            }
            if (!string.IsNullOrEmpty(UserId))
            {
                throw new InvalidOperationException("Cannot Change Password if UserId is set.");
            }
            if (ProcessInfo?.UserId != null)
            {
                throw new InvalidOperationException("Cannot change Password if partially processed. At this point you can only change payment info and process again.");
            }
            ValidateNotRunningOrCompleted("change password");
            EncryptedPassword = request.EncryptedPassword;
        }

        /// <summary>
        /// Apply a change to agree to agreement
        /// </summary>
        /// <param name="request"></param>
        public void Apply(RegistrationAgreeToAgreementForAggregateRequest request)
        {
            // The agreement is rebuilt as a value object from the request, replacing any earlier
            // agreement.
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }
            ValidateNotRunningOrCompleted("agree to agreement");
            Agreement = new RegistrationAgreementValueObject(request.Agreement);
        }

        /// <summary>
        /// Applies a change to start processing this registration.
        /// </summary>
        /// <param name="request"></param>
        public void Apply(RegistrationProcessRequest request)
        {
            // Checks the minimum data for processing before creating or updating ProcessInfo. A
            // plan, customer and agreement are required, plus shipping when anything physical is
            // ordered. Medical credentials are needed when the product or library requires them,
            // and an unassisted registration needs either a user id or a password. This overload
            // does not call ValidateNotRunningOrCompleted.
            if (Plan == null)
            {
                throw new InvalidOperationException("Cannot process if Plan is null.");
            }
            if (Customer == null)
            {
                throw new InvalidOperationException("Cannot process if Customer is null.");
            }
            if (Agreement == null)
            {
                throw new InvalidOperationException("Cannot process if there is no agreement");
            }
            // Shipping counts as required when there is at least one item or the plan includes a
            // hand cradle.
            if ((Items?.Any() == true || Plan.IncludeHandCradle) && Shipping == null)
            {
                throw new InvalidOperationException("Cannot process if Shipping is null and shipping required is true.");
            }
            if ((Plan.SoftwareProduct.MedicalCredentialsRequired || Plan.LibraryRequiresMedicalCredentials) && Customer.MedicalCredentials == null)
            {
                throw new InvalidOperationException("Cannot process if Customer.MedicalCredentials is null and Plan.SoftwareProduct.MedicalCredentialsRequired or Plan.LibraryRequiresMedicalCredentials is true.");
            }
            // Assisted registrations may process with neither credential. Otherwise either an
            // existing user id or an encrypted password is needed to create the account.
            if (!Assisted && UserId == null && EncryptedPassword == null)
            {
                throw new InvalidOperationException("Cannot process if both UserId and Password are null");
            }

            // The first process request creates ProcessInfo, passing the demo flag along. Repeat
            // requests, such as a retry after an error, are handed to the existing entity.
            if (ProcessInfo == null)
            {
                ProcessInfo = new RegistrationProcessInfoEntity(request, IsDemo);
                return;
            }
            ProcessInfo.Apply(request);
        }

        /// <summary>
        /// Applies a change to the ProcessInfo to mark it as waiting for customer.
        /// </summary>
        /// <param name="request"></param>
        public void Apply(RegistrationProcessStrongCustomerAuthenticationRequest request)
        {
            // This and the following result handlers make sense only after processing has started.
            // Without ProcessInfo they throw ObjectNotFoundException and do not create one. The
            // work itself is delegated to ProcessInfo.
            if (ProcessInfo == null)
            {
                throw new ObjectNotFoundException("Process Info not found");
            }
            ProcessInfo.Apply(request);
        }

        /// <summary>
        /// Applies a completed process info result to this registration.
        /// </summary>
        /// <param name="request"></param>
        public void Apply(RegistrationProcessInfoCompletedRequest request)
        {
            if (ProcessInfo == null)
            {
                throw new ObjectNotFoundException("Process Info not found");
            }
            ProcessInfo.Apply(request);
        }

        /// <summary>
        /// Applies a saved customer result to this registration.
        /// </summary>
        /// <param name="request"></param>
        public void Apply(RegistrationProcessInfoSavedCustomerRequest request)
        {
            if (ProcessInfo == null)
            {
                throw new ObjectNotFoundException("Process Info not found");
            }
            ProcessInfo.Apply(request);
        }

        /// <summary>
        /// Applies a saved user result to this registration.
        /// </summary>
        /// <param name="request"></param>
        public void Apply(RegistrationProcessInfoSavedUserRequest request)
        {
            if (ProcessInfo == null)
            {
                throw new ObjectNotFoundException("Process Info not found");
            }
            ProcessInfo.Apply(request);
        }

        /// <summary>
        /// Apply an Error result to this registration.
        /// </summary>
        /// <param name="request"></param>
        public void Apply(RegistrationProcessInfoErrorRequest request)
        {
            if (ProcessInfo == null)
            {
                throw new ObjectNotFoundException("Process Info not found");
            }
            ProcessInfo.Apply(request);
        }

        /// <summary>
        /// Applies a change in referral to the registration.
        /// </summary>
        /// <param name="request"></param>
        public void Apply(RegistrationReferralChangeForAggregateRequest request)
        {
            // The processing state is checked before the request null check, so a running or
            // completed registration refuses the change even for a null request.
            ValidateNotRunningOrCompleted("change referral");
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }
            // Both the promotion wrapper and its inner promotion may be null. The referral is
            // refused only when a promotion is attached and explicitly blocks referrals.
            if (Promotion?.Promotion?.BlockReferrals == true)
            {
                throw new InvalidOperationException("Cannot set referral if Promotion.Promotion.BlockReferrals is true");
            }
            if (Plan.SoftwareProduct.HasReferralProgram == false)
            {
                throw new InvalidOperationException("Cannot set referral if Plan.SoftwareProduct.HasReferralProgram is false");
            }
            // Replaces any existing referral with one built from this request.
            Referral = new RegistrationReferralValueObject(request);
        }

        /// <summary>
        /// Applies a change in payment token error to the registration.
        /// </summary>
        /// <param name="request"></param>
        public void Apply(RegistrationChangePaymentTokenErrorRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }
            // The error is stored through PaymentTokenError's setter, so a blank error clears it.
            ValidateNotRunningOrCompleted("payment token error");
            PaymentTokenError = request.Error;
        }

        /// <summary>
        /// Shared guard for editing requests. A registration with no ProcessInfo, or whose
        /// ProcessInfo is in any status other than Running or Completed, may be changed. The action
        /// text goes into the message, for example "Cannot change tax while processing." or "Cannot
        /// change tax if completed.".
        /// </summary>
        private void ValidateNotRunningOrCompleted(string action)
        {
            if (ProcessInfo != null)
            {
                if(ProcessInfo.Status == ProcessStatusEnum.Running)
                {
                    throw new InvalidOperationException($"Cannot {action} while processing.");
                }
                if(ProcessInfo.Status == ProcessStatusEnum.Completed)
                {
                    throw new InvalidOperationException($"Cannot {action} if completed.");
                }
            }
        }

        /// <summary>
        /// Applies a removal of the referral to the registration.
        /// </summary>
        /// <param name="request"></param>
        public void Apply(RegistrationRemoveReferralRequest request)
        {
            // Removal skips the promotion and referral-program checks that setting a referral
            // needs; only the processing state is checked.
            ValidateNotRunningOrCompleted("remove referral");
            Referral = null;
        }
    }
}
