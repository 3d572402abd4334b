/*
 * Holds one shopping cart's state and changes it through a constructor and a set of Apply
 * overloads, one per request type. Property setters enforce per-field rules: currency is required,
 * item ids and coupon values must be unique, emails are normalized, and empty input is stored as
 * null. The Apply overloads that edit cart contents first call ValidateNotRunningOrCompleted, so
 * those edits fail while ProcessInfo is Running or Completed. Process requires items, a customer
 * and shipping, and creates ProcessInfo. The completion, error and authentication steps require
 * ProcessInfo to exist. Whenever both exist, Customer.Email must equal UserEmail.
 */
namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Aggregate
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Commands;
    using Commands.Requests;
    using Common.Models;
    using Common.Validators;
    using ValueObjects;
    using Entities;
    using ZettaVision.CloudCore.Domain;
    using ZettaVision.CloudCore.Domain.Exceptions;

    public class ShoppingCartAggregate : IAggregate
    {
        private string currency;
        private IEnumerable<ShoppingCartItemValueObject> items;
        private string userEmail;
        private string userId;
        private IEnumerable<string> couponIds;
        private IEnumerable<string> couponCodes;
        private string paymentTokenError;

        public ShoppingCartAggregate(ShoppingCartIdentifier identifier, ShoppingCartCreateForAggregateRequest request)
        {
            // With no customer id, UserId and UserEmail must be both set or both empty; for
            // example, UserId "u1" with an empty UserEmail throws. When a customer id is present,
            // neither check applies.
            var customerId = request.Customer?.Id;
            if (string.IsNullOrEmpty(customerId) && !string.IsNullOrEmpty(request.UserId) && string.IsNullOrEmpty(request.UserEmail))
            {
                throw new InvalidOperationException("Cannot create with UserId and not UserEmail");
            }

            if (string.IsNullOrEmpty(customerId) && string.IsNullOrEmpty(request.UserId) && !string.IsNullOrEmpty(request.UserEmail))
            {
                throw new InvalidOperationException("Cannot create with empty UserId and UserEmail is set");
            }

            // The email match check runs only after UserEmail and Customer are both assigned. A
            // null or empty item list is stored as null by the Items setter.
            Id = identifier.Id;
            UserId = request.UserId;
            UserEmail = request.UserEmail;
            Currency = request.Currency;
            Items = request.Items?.Select(i => new ShoppingCartItemValueObject(i)).ToList();
            Customer = request.Customer == null ? null : new ShoppingCartCustomerEntity(request.Customer);
            CouponIds = request.CouponIds;
            CouponCodes = request.CouponCodes;
            Discount = 0;
            ValidateCustomerEmailMatchUserEmailIfItExist();
        }

        /// <summary>
        /// Ids and codes are replaced together. Either list, if null or empty, becomes null, and a
        /// duplicate value throws from its setter.
        /// </summary>
        public void Apply(ShoppingCartChangeCouponIdsForAggregateRequest request)
        {
            ValidateNotRunningOrCompleted("change CouponIds");
            CouponIds = request.CouponIds;
            CouponCodes = request.CouponCodes;
        }

        /// <summary>
        /// Only Discount is set here; every other field keeps its default, and no setter validation
        /// runs.
        /// </summary>
        private ShoppingCartAggregate()
        {
            Discount = 0;
        }

        public string Currency
        {
            get { return currency; }
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Currency));
                currency = value;
            }
        }

        public ShoppingCartCustomerEntity Customer { get; private set; }

        [Identifier("ShoppingCarts")]
        public string Id { get; private set; }

        /// <summary>
        /// Null and empty are both stored as null, so code that reads Items must test for null.
        /// Duplicate ids are found by comparing counts: ids a, b, a give 2 distinct against 3
        /// items, so it throws.
        /// </summary>
        public IEnumerable<ShoppingCartItemValueObject> Items
        {
            get { return items; }
            private set
            {
                if (value == null || !value.Any())
                {
                    items = null;
                    return;
                }

                if (value.Select(i => i.Id).Distinct().Count() != value.Count())
                {
                    throw new ArgumentException("Items cannot contain duplicates ids.");
                }

                items = value;
            }
        }

        public ShoppingCartProcessInfoEntity ProcessInfo { get; private set; }
        public ShoppingCartShippingValueObject Shipping { get; private set; }
        /// <summary>
        /// The setter is public, so a direct assignment bypasses the processing-state check that
        /// Apply for tax performs.
        /// </summary>
        public decimal? Tax { get; set; }

        /// <summary>
        /// An empty value clears the email; anything else must pass EmailValidator, which may also
        /// change its form. Later equality checks compare against this stored form.
        /// </summary>
        public string UserEmail
        {
            get { return userEmail; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    userEmail = null;
                    return;
                }

                userEmail = EmailValidator.NormalizeAndValidate(value, "Email");
            }
        }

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
        /// Same rules as Items: null or empty becomes null, and duplicates throw. Strings are
        /// compared with the default case-sensitive equality.
        /// </summary>
        public IEnumerable<string> CouponIds
        {
            get { return couponIds; }
            set
            {
                if (value == null || !value.Any())
                {
                    couponIds = null;
                    return;
                }

                if (value.Distinct().Count() != value.Count())
                {
                    throw new ArgumentException("CouponIds must be unique.");
                }

                couponIds = value;
            }
        }

        public IEnumerable<string> CouponCodes
        {
            get { return couponCodes; }
            private set
            {
                if (value == null || !value.Any())
                {
                    couponCodes = null;
                    return;
                }

                if (value.Distinct().Count() != value.Count())
                {
                    throw new ArgumentException("CouponCodes must be unique.");
                }

                couponCodes = value;
            }
        }

        public decimal Discount { get; private set; }
        /// <summary>
        /// Blank or whitespace-only text is stored as null, which clears the error.
        /// </summary>
        public string PaymentTokenError
        {
            get { return paymentTokenError; }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    value = null;
                }
                paymentTokenError = value;
            }
        }

        public void Apply(ShoppingCartChangeDiscountRequest request)
        {
            ValidateNotRunningOrCompleted("change discount");
            Discount = request.Discount;
        }

        public void Apply(ShoppingCartChangeCurrencyRequest request)
        {
            ValidateNotRunningOrCompleted("change currency");
            Currency = request.Currency;
        }

        /// <summary>
        /// The whole item list is replaced, not merged. A null or empty list empties the cart.
        /// </summary>
        public void Apply(ShoppingCartChangeItemsForAggregateRequest request)
        {
            ValidateNotRunningOrCompleted("change items");
            Items = request.Items?.Select(i => new ShoppingCartItemValueObject(i)).ToList();
        }

        /// <summary>
        /// The request is normalized in place, turning empty strings into null. Clearing UserId
        /// requires that the request carries no email and no customer, and clearing also drops the
        /// stored Customer. Setting UserId requires an email. A request without a customer also
        /// drops the stored Customer.
        /// </summary>
        public void Apply(ShoppingCartChangeUserIdForAggregateRequest request)
        {
            ValidateNotRunningOrCompleted("change user id");

            if (string.IsNullOrEmpty(request.UserId))
            {
                request.UserId = null;
            }

            if (string.IsNullOrEmpty(request.UserEmail))
            {
                request.UserEmail = null;
            }

            if (request.UserId == null)
            {
                // clear the UserId... which can only be done if we don't have a UserEmail nor a Customer.
                if (request.UserEmail != null)
                {
                    throw new InvalidOperationException("Cannot clear UserId if UserEmail is set");
                }

                if (request.Customer != null)
                {
                    throw new InvalidOperationException("Cannot clear UserId if Customer is set");
                }
                Customer = null;
                UserId = null;
                UserEmail = null;
            }
            else
            {
                if (request.UserEmail == null)
                {
                    throw new InvalidOperationException("Cannot set user id without user email");
                }
                UserId = request.UserId;
                UserEmail = request.UserEmail;
                if (request.Customer != null)
                {
                    // Copies the normalized UserEmail onto the caller's customer model before the
                    // entity is built, so the match check below compares equal forms.
                    request.Customer.Email = UserEmail;
                    Customer = new ShoppingCartCustomerEntity(request.Customer);
                    ValidateCustomerEmailMatchUserEmailIfItExist();
                }
                else
                {
                    Customer = null;
                    return;
                }
            }
        }

        public void Apply(ShoppingCartChangeTaxRequest request)
        {
            ValidateNotRunningOrCompleted("change tax");
            Tax = request.Tax;
        }

        /// <summary>
        /// An existing customer is updated in place; otherwise a new one is created. The email
        /// match check runs after the change, so a mismatch throws with Customer already changed.
        /// </summary>
        public void Apply(ShoppingCartChangeCustomerRequest request)
        {
            ValidateNotRunningOrCompleted("change customer");
            if (Customer != null)
            {
                Customer.Apply(request);
            }
            else
            {
                Customer = new ShoppingCartCustomerEntity(request);
            }
            ValidateCustomerEmailMatchUserEmailIfItExist();
        }

        public void Apply(ShoppingCartChangeShippingForAggregateRequest request)
        {
            // A missing shipping model throws before the processing-state check runs.
            if (request.Shipping == null)
            {
                throw new ArgumentException(nameof(request.Shipping));
            }
            ValidateNotRunningOrCompleted("change shipping");
            Shipping = new ShoppingCartShippingValueObject(request.Shipping);
        }

        /// <summary>
        /// There is no processing-state check here. The first call creates ProcessInfo, and later
        /// calls pass the request to the existing entity.
        /// </summary>
        public void Apply(ShoppingCartProcessRequest request)
        {
            if (Items == null || !Items.Any())
            {
                throw new InvalidOperationException("Cannot process the shopping cart if it is empty.");
            }

            if (Customer == null)
            {
                throw new InvalidOperationException("Cannot process the shopping cart if Customer is null.");
            }

            if (Shipping == null)
            {
                throw new InvalidOperationException("Cannot process the shopping cart if Shipping is null.");
            }

            if (ProcessInfo == null)
            {
                ProcessInfo = new ShoppingCartProcessInfoEntity(request);
            }
            else
            {
                ProcessInfo.Apply(request);
            }
        }

        /// <summary>
        /// Requires that ProcessInfo was created by an earlier Process call.
        /// </summary>
        public void Apply(ShoppingCartProcessInfoCompletedRequest request)
        {
            if (ProcessInfo == null)
            {
                throw new ObjectNotFoundException("Process Info not found");
            }
            ProcessInfo.Apply(request);
        }

        public void Apply(ShoppingCartProcessInfoErrorRequest request)
        {
            if (ProcessInfo == null)
            {
                throw new ObjectNotFoundException("Process Info not found");
            }
            ProcessInfo.Apply(request);
        }

        public void Apply(ShoppingCartProcessStrongCustomerAuthenticationRequest request)
        {
            if (ProcessInfo == null)
            {
                throw new ObjectNotFoundException("Process Info not found");
            }
            ProcessInfo.Apply(request);
        }

        public void Apply(ShoppingCartChangePaymentTokenErrorRequest request)
        {
            if (request == null) throw new ArgumentNullException(nameof(request));
            ValidateNotRunningOrCompleted("payment token error");
            PaymentTokenError = request.Error;
        }

        private void ValidateCustomerEmailMatchUserEmailIfItExist()
        {
            // Passes when either email is missing. Otherwise the strings must match exactly,
            // including case.
            if (UserEmail == null || Customer == null || Customer.Email == UserEmail)
            {
                return;
            }

            throw new InvalidOperationException("Customer.Email must match UserEmail.");
        }

        private void ValidateNotRunningOrCompleted(string action)
        {
            // A cart that has never been processed can always be edited. A status other than
            // Running or Completed also allows edits.
            if (ProcessInfo == null)
            {
                return;
            }

            if (ProcessInfo.Status == Common.Models.ProcessStatusEnum.Running)
            {
                throw new InvalidOperationException($"Cannot {action} while processing.");
            }

            if (ProcessInfo.Status == Common.Models.ProcessStatusEnum.Completed)
            {
                throw new InvalidOperationException($"Cannot {action} once completed.");
            }
        }
    }
}
