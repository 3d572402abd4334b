/*
 * Tracks the import of one legacy NetSuite customer and its listed child customers as a status
 * machine. The constructor starts it as Pending, Run moves it from Pending to Running, and Rerun
 * sets Running from any status. Undo returns it to Pending and clears the cards, subscriptions,
 * Chargify customer id and metrics. While Running, a Chargify customer id, credit cards and
 * subscriptions can be added, and each card or subscription must belong to Id or to one of
 * ChildNetSuiteCustomerIds. Payment profile requests are forwarded to the card found by
 * NetSuiteCustomerId without a status check. Completion needs a Chargify customer id, and Metrics
 * counts runs, forced runs, completions and errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Central.Cloud.Domain.Common.Aggregate.Entities;
using Bratalor.Central.Cloud.Domain.Common.Aggregate.ValueObjects;
using Bratalor.Central.Cloud.Domain.Common.Commands.Requests;
using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Aggregate.Entities;
using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Commands;
using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Models;

namespace Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Aggregate
{
    public class LegacyNetSuiteCustomerImportAggregate : IAggregate
    {
        // Fields
        private string id;
        /// <summary>
        /// Null means there are no children, because the setter never stores an empty sequence.
        /// </summary>
        private IEnumerable<string> childNetSuiteCustomerIds;

        // Constructors
        private LegacyNetSuiteCustomerImportAggregate(){}

        // Properties
        [Identifier("LegacyNetSuiteCustomerImports")]
        public string Id
        {
            get => id;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }
        /// <summary>
        /// This public setter bypasses the Running check in the Apply overload that also sets the
        /// id. The constructor and Undo reset it to null.
        /// </summary>
        public string ChargifyCustomerId { get; set; }
        public IEnumerable<string> ChildNetSuiteCustomerIds
        {
            get => childNetSuiteCustomerIds;
            // A null or empty sequence is stored as null, so new string[0] becomes null. Null or
            // empty entries throw, and so do duplicates: ["A","A"] has a count of 2 against a
            // distinct count of 1. The reference is stored as given, and the check against Id runs
            // only in the constructor.
            set
            {
                if (value == null || !value.Any())
                {
                    childNetSuiteCustomerIds = null;
                    return;
                }
                if (value.Any(c => string.IsNullOrEmpty(c)))
                {
                    throw new ArgumentException("ChildNetSuiteCustomerIds cannot have empty entries.");
                }

                if (value.Count() != value.Distinct().Count())
                {
                    throw new ArgumentException("ChildNetSuiteCustomerIds cannot have duplicates.");
                }
                childNetSuiteCustomerIds = value;
            }
        }
        /// <summary>
        /// Stays null until the first card is added. Each add replaces the sequence with a new
        /// list.
        /// </summary>
        public IEnumerable<LegacyNetSuiteCustomerImportCreditCardEntity> CreditCards { get; private set; }
        public IEnumerable<LegacyNetSuiteCustomerImportSubscriptionEntity> Subscriptions { get; private set; }
        public ImportMetricsEntity Metrics { get; private set; }
        public LegacyNetSuiteCustomerImportProcessStatusEnum Status { get; private set; }
        public ErrorValueObject Error { get; private set; }
        public DateTime? StartDate { get; private set; }
        public DateTime? EndDate { get; private set; }
        public bool HasActiveLicenses { get; private set; }

        /// <summary>
        /// Id is assigned before the children so that ValidateChildIdsDontMatchId at the end can
        /// compare against it. The setter's empty-entry and duplicate checks run before that
        /// comparison.
        /// </summary>
        public LegacyNetSuiteCustomerImportAggregate(LegacyNetSuiteCustomerImportIdentifier identifier, LegacyNetSuiteCustomerImportAddRequest request)
        {
            Id = identifier.Id;

            Status = LegacyNetSuiteCustomerImportProcessStatusEnum.Pending;
            Error = null;
            StartDate = null;
            EndDate = null;

            Metrics = new ImportMetricsEntity();

            ChildNetSuiteCustomerIds = request.ChildNetSuiteCustomerIds;

            CreditCards = null;
            Subscriptions = null;

            ChargifyCustomerId = null;

            HasActiveLicenses = request.HasActiveLicenses;

            ValidateChildIdsDontMatchId();
        }
        /// <summary>
        /// There is no status check, so an import can be undone from any status, including Running.
        /// Metrics is replaced, so run counts reset too. ChildNetSuiteCustomerIds and
        /// HasActiveLicenses are kept.
        /// </summary>
        public void Apply(LegacyNetSuiteCustomerImportUndoRequest request)
        {
            Status = LegacyNetSuiteCustomerImportProcessStatusEnum.Pending;
            Error = null;
            StartDate = null;
            EndDate = null;

            Metrics = new ImportMetricsEntity();

            CreditCards = null;
            Subscriptions = null;

            ChargifyCustomerId = null;
        }
        /// <summary>
        /// This works only from Pending. A Completed or Error import must first go through Undo, or
        /// else be restarted with Rerun.
        /// </summary>
        public void Apply(LegacyNetSuiteCustomerImportRunRequest request)
        {
            if (Status != LegacyNetSuiteCustomerImportProcessStatusEnum.Pending)
            {
                throw new InvalidOperationException("Cannot Run if it is not in a Pending Status.");
            }
            Status = LegacyNetSuiteCustomerImportProcessStatusEnum.Running;
            Error = null;
            StartDate = DateTime.UtcNow;
            EndDate = null;

            // Metrics must be non-null here. The constructor and Undo both assign a new
            // ImportMetricsEntity.
            Metrics.Apply(new ImportMetricsIncrementRunCountRequest());
        }
        /// <summary>
        /// For example, Id "100" with children ["200","100"] throws, while a null or empty list
        /// returns at once.
        /// </summary>
        private void ValidateChildIdsDontMatchId()
        {
            if (ChildNetSuiteCustomerIds == null || !ChildNetSuiteCustomerIds.Any())
            {
                return;
            }
            if (ChildNetSuiteCustomerIds.Any(c => c == Id))
            {
                throw new InvalidOperationException("ChildNetSuiteCustomerIds cannot match the Id");
            }
        }
        /// <summary>
        /// There is no status check, so this restarts even a Completed or still-Running import.
        /// Unlike Undo, it keeps cards, subscriptions and ChargifyCustomerId, so adding the same
        /// card again throws ObjectAlreadyExistsException. When Force is set, a forced-run
        /// increment is applied on top of the run increment.
        /// </summary>
        public void Apply(LegacyNetSuiteCustomerImportRerunRequest request)
        {
            Status = LegacyNetSuiteCustomerImportProcessStatusEnum.Running;
            Error = null;
            StartDate = DateTime.UtcNow;
            EndDate = null;
            
            Metrics.Apply(new ImportMetricsIncrementRunCountRequest());
            if (request.Force)
            {
                Metrics.Apply(new ImportMetricsIncrementForceRunCountRequest());
            }
        }

        /// <summary>
        /// While Running, a later call replaces an id that is already set.
        /// </summary>
        public void Apply(LegacyNetSuiteCustomerImportSetChargifyCustomerIdRequest request)
        {
            if (Status != LegacyNetSuiteCustomerImportProcessStatusEnum.Running)
            {
                throw new InvalidOperationException("Cannot set CustomerId if it is not running.");
            }
            RequiredStringValidator.Validate(request.ChargifyCustomerId, nameof(request.ChargifyCustomerId));
            ChargifyCustomerId = request.ChargifyCustomerId;
        }
        public void Apply(LegacyNetSuiteCustomerImportAddCreditCardRequest request)
        {
            if (Status != LegacyNetSuiteCustomerImportProcessStatusEnum.Running)
            {
                throw new InvalidOperationException("Cannot add a CreditCard if it is not running.");
            }

            // The entity is built first, so its own field checks fail before the aggregate's
            // duplicate and ownership rules run.
            var creditCard = new LegacyNetSuiteCustomerImportCreditCardEntity(request);
            // The duplicate key is NetSuiteCustomerId alone, which allows one card per customer
            // id. With Id plus two children there can be at most three cards, and this uniqueness
            // is what lets GetCreditCard use SingleOrDefault.
            if (CreditCards != null && CreditCards.Any(c => c.NetSuiteCustomerId == creditCard.NetSuiteCustomerId))
            {
                throw new ObjectAlreadyExistsException($"Credit Card with NetSuiteCustomerId {creditCard.NetSuiteCustomerId} already exist.");
            }
            var isChildId = ChildNetSuiteCustomerIds != null && ChildNetSuiteCustomerIds.Contains(creditCard.NetSuiteCustomerId);
            if (creditCard.NetSuiteCustomerId != Id && !isChildId)
            {
                throw new InvalidOperationException(
                    "Cannot add a card if NetSuiteCustomerId on it does not match the Id " +
                    "or is not in ChildNetSuiteCustomerIds.");
            }

            // The cards are copied into a new list and the property is reassigned, rather than the
            // existing sequence being changed.
            var creditCards = new List<LegacyNetSuiteCustomerImportCreditCardEntity>();
            if (CreditCards != null && CreditCards.Any())
            {
                creditCards.AddRange(CreditCards);
            }
            creditCards.Add(creditCard);

            CreditCards = creditCards;
        }
        public void Apply(LegacyNetSuiteCustomerImportAddSubscriptionRequest request)
        {
            if (Status != LegacyNetSuiteCustomerImportProcessStatusEnum.Running)
            {
                throw new InvalidOperationException("Cannot add a Subscription if it is not running.");
            }
            var subscription = new LegacyNetSuiteCustomerImportSubscriptionEntity(request);
            // The duplicate key is the pair of customer id and subscription id, so one customer
            // may have many subscriptions.
            if (Subscriptions != null && 
                Subscriptions
                    .Any(c =>
                        c.NetSuiteCustomerId == subscription.NetSuiteCustomerId &&
                        c.NetSuiteSubscriptionId == subscription.NetSuiteSubscriptionId))
            {
                throw new ObjectAlreadyExistsException(
                    $"Subscription with NetSuiteCustomerId {subscription.NetSuiteCustomerId} and " +
                    $"NetSuiteSubscriptionId {subscription.NetSuiteSubscriptionId} already exist.");
            }

            var isChildId = ChildNetSuiteCustomerIds != null && ChildNetSuiteCustomerIds.Contains(subscription.NetSuiteCustomerId);
            if (subscription.NetSuiteCustomerId != Id && !isChildId)
            {
                throw new InvalidOperationException(
                    "Cannot add a subscription if NetSuiteCustomerId on it does not match the Id " +
                    "or is not in ChildNetSuiteCustomerIds.");
            }

            var subscriptions = new List<LegacyNetSuiteCustomerImportSubscriptionEntity>();
            if (Subscriptions != null && Subscriptions.Any())
            {
                subscriptions.AddRange(Subscriptions);
            }
            subscriptions.Add(subscription);

            Subscriptions = subscriptions;
        }
        /// <summary>
        /// There is no status check, so profile ids can be set in any status while the card exists.
        /// After Undo clears the cards, this throws ObjectNotFoundException.
        /// </summary>
        public void Apply(LegacyNetSuiteCustomerImportSetChargifyStripePaymentProfileIdRequest request)
        {
            var creditCard = GetCreditCard(request.NetSuiteCustomerId);
            creditCard.Apply(request.Request);
        }
        public void Apply(LegacyNetSuiteCustomerImportSetChargifyCyberSourceUsdPaymentProfileIdRequest request)
        {
            var creditCard = GetCreditCard(request.NetSuiteCustomerId);
            creditCard.Apply(request.Request);
        }
        public void Apply(LegacyNetSuiteCustomerImportSetChargifyCyberSourceEurPaymentProfileIdRequest request)
        {
            var creditCard = GetCreditCard(request.NetSuiteCustomerId);
            creditCard.Apply(request.Request);
        }
        /// <summary>
        /// When CreditCards is null, the null-conditional yields null and ObjectNotFoundException
        /// is thrown. SingleOrDefault would throw on two matches, but the add rule prevents two
        /// cards with the same customer id.
        /// </summary>
        private LegacyNetSuiteCustomerImportCreditCardEntity GetCreditCard(string netSuiteCustomerId)
        {
            var creditCard =
                CreditCards?
                    .SingleOrDefault(c => c.NetSuiteCustomerId == netSuiteCustomerId);
            if (creditCard == null)
            {
                throw new ObjectNotFoundException($"CreditCard with NetSuiteCustomerId {netSuiteCustomerId} is not found");
            }
            return creditCard;
        }

        /// <summary>
        /// This needs Running status and a non-empty ChargifyCustomerId. It does not check that any
        /// cards or subscriptions were added, and Error remains null from Run or Rerun.
        /// </summary>
        public void Apply(LegacyNetSuiteCustomerImportCompletedRequest request)
        {
            if (Status != LegacyNetSuiteCustomerImportProcessStatusEnum.Running)
            {
                throw new InvalidOperationException("Cannot mark as completed if it is not running.");
            }
            if (string.IsNullOrEmpty(ChargifyCustomerId))
            {
                throw new InvalidOperationException("Cannot mark as completed if ChargifyCustomerId is not set.");
            }

            Status = LegacyNetSuiteCustomerImportProcessStatusEnum.Completed;

            EndDate = DateTime.UtcNow;

            Metrics.Apply(new ImportMetricsIncrementCompletedCountRequest());
        }
        public void Apply(LegacyNetSuiteCustomerImportErrorRequest request)
        {
            if (Status != LegacyNetSuiteCustomerImportProcessStatusEnum.Running)
            {
                throw new InvalidOperationException("Cannot mark error if it is not running.");
            }
            // The null check comes before the status change, so a failed call leaves the aggregate
            // in Running with no EndDate set.
            if (request.Error == null)
            {
                throw new ArgumentNullException(nameof(request.Error));
            }

            Status = LegacyNetSuiteCustomerImportProcessStatusEnum.Error;

            EndDate = DateTime.UtcNow;
            // The request's error is wrapped in a new ErrorValueObject rather than stored
            // directly.
            Error = new ErrorValueObject(request.Error);

            Metrics.Apply(new ImportMetricsIncrementErrorCountRequest());
        }
    }
}
