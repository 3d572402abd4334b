/*
 * Creates or reruns a referral bonus import and then drives it through processing. Processing
 * checks the referrer's single Link Business subscription and the referred registration, issues a
 * service credit through the subscription web client, makes sure a referral bonus record exists,
 * sends a user notification, and finally marks the import completed. Both public HandleAsync
 * methods persist the aggregate first and then call ProcessAsync, which reloads the aggregate by
 * id and ETag before each state change and saves it back. Flags saved after the credit and after
 * the notification let a rerun skip those steps. Failures inside processing are recorded on the
 * aggregate as an error, and the model is returned instead of thrown.
 */
using Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Queries;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Customer.Queries;
using Bratalor.Central.Cloud.Domain.Registration.Models;
using Bratalor.Central.Cloud.Domain.Registration.Queries;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Commands;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Models;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Queries;
using Bratalor.Central.Cloud.Domain.ReferralBonusImport.Aggregate;
using Bratalor.Central.Cloud.Domain.ReferralBonusImport.CalculatedProperties;
using Bratalor.Central.Cloud.Domain.ReferralBonusImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ReferralBonusImport.Infrastructure;
using Bratalor.Central.Cloud.Domain.ReferralBonusImport.Models;
using Bratalor.Central.Cloud.Domain.ReferralBonusImport.Queries;
using Bratalor.Central.Cloud.Domain.Subscription.Models;
using Bratalor.Central.Cloud.Domain.Subscription.Queries;
using Bratalor.Chargify.Domain.Subscription;
using Bratalor.Chargify.Domain.Subscription.Commands;
using Bratalor.Chargify.Domain.Subscription.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.UserNotification.Commands;
using Bratalor.Lucid.Cloud.Domain.UserNotification.Commands.Requests;
using Bratalor.Lucid.WebClient.Domain.UserNotification;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Central.Cloud.Domain.ReferralBonusImport.Commands;

public class ReferralBonusImportCommandHandler : IReferralBonusImportCommandHandler
{
	private readonly IReferralBonusImportRepository                         referralBonusImportRepository;
	private readonly IReferralBonusImportQueryHandler                       referralBonusImportQueryHandler;
	private readonly ICustomerQueryHandler                                  customerQueryHandler;
	private readonly ISubscriptionWebClient                                 subscriptionWebClient;
	private readonly ISubscriptionQueryHandler                              subscriptionQueryHandler;
	private readonly IRegistrationQueryHandler                              registrationQueryHandler;
	private readonly IReferralBonusCommandHandler                           referralBonusCommandHandler;
	private readonly IReferralBonusQueryHandler                             referralBonusQueryHandler;
	private readonly IUserNotificationWebClient                             userNotificationWebClient;

	public ReferralBonusImportCommandHandler(IReferralBonusImportRepository referralBonusImportRepository, IReferralBonusImportQueryHandler referralBonusImportQueryHandler, ICustomerQueryHandler customerQueryHandler, ISubscriptionWebClient subscriptionWebClient, ISubscriptionQueryHandler subscriptionQueryHandler, IRegistrationQueryHandler registrationQueryHandler, IReferralBonusCommandHandler referralBonusCommandHandler, IReferralBonusQueryHandler referralBonusQueryHandler, IUserNotificationWebClient userNotificationWebClient, IEmailer emailer)
	{
		this.referralBonusImportRepository          = referralBonusImportRepository;
		this.referralBonusImportQueryHandler        = referralBonusImportQueryHandler;
		this.customerQueryHandler                   = customerQueryHandler;
		this.subscriptionWebClient                  = subscriptionWebClient;
		this.subscriptionQueryHandler               = subscriptionQueryHandler;
		this.registrationQueryHandler               = registrationQueryHandler;
		this.referralBonusCommandHandler            = referralBonusCommandHandler;
		this.referralBonusQueryHandler              = referralBonusQueryHandler;
		this.userNotificationWebClient              = userNotificationWebClient;
	}

	/// <summary>
	/// Creates an import, stores it and processes it at once; the returned model reflects the
	/// outcome of ProcessAsync, including any error recorded there.
	/// </summary>
	public async Task<ReferralBonusImportModel> HandleAsync(ReferralBonusImportCommand<ReferralBonusImportCreateRequest> command,
		CancellationToken                                                                                                   cancellationToken = default)
	{
		if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));

		// The id is computed from customer id, referral and type, and ProcessAsync reuses this
		// same id for the referral bonus record.
		command.Identifier.Id = ReferralBonus.ReferralBonusIdCalculator.CalculateId(command.Request.CustomerId,
			command.Request.Referral,
			command.Request.Type);

		// Only LucidPurchase imports are accepted; this check runs after the id is set but before
		// anything is stored.
		if (command.Request.Type != ReferralBonusTypeEnum.LucidPurchase)
		{
			throw new InvalidOperationException("Cannot create import if Type is not LucidPurchase");
		}

		var aggregate = new ReferralBonusImportAggregate(command.Identifier, command.Request);

		var model = await referralBonusImportRepository.InsertAsync(aggregate,
			                    command.CreatedByUserId,
			                    cancellationToken: cancellationToken)
		                    .ConfigureAwait(false);

		// Computed fields are filled on every model the repository returns in this handler.
		ReferralBonusImportPropertyCalculator.AddProperties(model);

		// ProcessAsync reloads the stored aggregate and throws unless its status is Running.
		model = await ProcessAsync(model,
			                    cancellationToken)
		                    .ConfigureAwait(false);

		return model;
	}

	/// <summary>
	/// Reruns an existing import; both Id and ETag are required and are validated before loading.
	/// </summary>
	public async Task<ReferralBonusImportModel> HandleAsync(ReferralBonusImportCommand<ReferralBonusImportRerunRequest> command,
		CancellationToken                                                                                                 cancellationToken = default)
	{
		if (command.Request == null) throw new ArgumentNullException(nameof(command.Request));

		RequiredStringValidator.Validate(command.Identifier.ETag,
			nameof(command.Identifier.ETag));

		RequiredStringValidator.Validate(command.Identifier.Id,
			nameof(command.Identifier.Id));

		var aggregateWithMetadata = await referralBonusImportRepository.LoadAsync(command.Identifier,
			                            cancellationToken)
		                                 .ConfigureAwait(false);

		// Without Force, a rerun is rejected while the stored import is Running and was last
		// modified less than ten minutes ago.
		if (!command.Request.Force)
		{
			ValidateLock(aggregateWithMetadata);
		}

		var referralBonusImportRerunForAggregateRequest = new ReferralBonusImportRerunForAggregateRequest()
		{
			Force = command.Request.Force
		};

		// The Force flag reaches the aggregate through a separate request type before the update
		// is saved.
		aggregateWithMetadata.Aggregate.Apply(referralBonusImportRerunForAggregateRequest);

		var model = await referralBonusImportRepository.UpdateAsync(aggregateWithMetadata,
			                    command.CreatedByUserId,
			                    cancellationToken: cancellationToken)
		                    .ConfigureAwait(false);

		ReferralBonusImportPropertyCalculator.AddProperties(model);

		model = await ProcessAsync(model,
			                    cancellationToken)
		                    .ConfigureAwait(false);

		return model;
	}

	/// <summary>
	/// Runs the steps in a fixed order: subscription and registration checks, bonus amount, service
	/// credit, referral bonus record, notification and completion. Each state change reloads the
	/// aggregate with the model's current ETag, applies one request and saves.
	/// </summary>
	private async Task<ReferralBonusImportModel> ProcessAsync(ReferralBonusImportModel            model,
		CancellationToken                                cancellationToken = default)
	{
		// Get fresh instance fo the model
		var aggregateWithMetadata = await referralBonusImportRepository.LoadAsync(new ReferralBonusImportIdentifier(model.Id, 
				                            model.ETag),
				                            cancellationToken)
		                                 .ConfigureAwait(false);

		// This check sits outside the try, so for a non-running import the caller's request throws
		// instead of having an error recorded.
		if (aggregateWithMetadata.Aggregate.Status != ProcessStatusEnum.Running)
		{
			throw new InvalidOperationException("Status must be running to process");
		}

		try
		{
			// Throws ObjectNotFoundException when the customer has no Link Business subscription
			// or more than one; inside the try this becomes a recorded import error.
			var subscription = await GetCustomerLinkSubscriptionAsync(model.CustomerId, cancellationToken)
				                   .ConfigureAwait(false);

			// Only the exact lowercase status "active" passes.
			if (subscription.Status != "active")
			{
				throw new InvalidOperationException("Cannot process the Referral Bonus Import if the Referrer subscription is not active");
			}

			// Looked up by the referral's RegistrationId; this and the later external calls pass
			// CancellationToken.None, so cancellation does not interrupt them.
			var registrationModel = await registrationQueryHandler.HandleAsync(new RegistrationGetByIdQuery()
				                                                                   {
					                                                                   Id = model.Referral.RegistrationId
				                                                                   },
				                        CancellationToken.None)
			                                                      .ConfigureAwait(false);

            if (registrationModel.IsDemo)
			{
				throw new InvalidOperationException("Cannot process the Referral Bonus Import if the Registration is for a demo.");
			}

			// A missing plan or software product yields null, which fails this comparison.
			if (registrationModel.Plan?.SoftwareProduct?.Id != "link_business")
			{
				throw new InvalidOperationException("Cannot process the Referral Bonus Import of Type LucidPurchase if the Registration is not for Link Business.");
			}

			// The registration must also have reached Completed.
			if (registrationModel.ProcessInfo.Status != ProcessStatusEnum.Completed)
			{
				throw new InvalidOperationException("Cannot process the Referral Bonus Import if the Referrer subscription is not active.");
			}

			// If Referral is null, the first test is already true and short-circuits, so the
			// second operand never dereferences null.
			if (string.IsNullOrEmpty(registrationModel.Referral?.ReferralCode) || string.IsNullOrEmpty(registrationModel.Referral.CustomerId))
			{
				throw new InvalidOperationException("Cannot process the Referral Bonus Import if the Registration Referral Code is empty or Registration Referral CustomerId is empty.");
			}

            var referralBonusCurrency = subscription.Payment.Currency;

            decimal referralBonusAmount;

            // The bonus depends on the subscription's payment currency: USD gives 25, EUR gives
            // 22.5, and any other currency throws before any credit is issued.
            if (referralBonusCurrency == "USD")
			{
				referralBonusAmount = 25m;
			}
            else if (referralBonusCurrency == "EUR")
            {
				referralBonusAmount = 22.5m;
            }
            else
			{
				throw new InvalidOperationException("Referral Bonus has not been defined for currency " + referralBonusCurrency);
			}

            // Make sure we haven't already created the service credit.

            if (!model.ReferralBonusCreatedInChargify)
			{
				// subscription.Id must parse as a long; a FormatException here is caught below and
				// recorded. The memo carries the import id.
				var issueServiceCreditCommand = new SubscriptionCommand<SubscriptionIssueServiceCreditRequest>(new SubscriptionIdentifier(long.Parse(subscription.Id)),
					new SubscriptionIssueServiceCreditRequest()
						{
							Amount = referralBonusAmount,
							Memo = "Referral Bonus for Link Business Purchase. Referral Bonus Id: " + model.Id,
						});

				await subscriptionWebClient.HandleAsync(issueServiceCreditCommand,
						CancellationToken.None)
				                           .ConfigureAwait(false);

				// Stored right after the credit call, so a later rerun that checks
				// ReferralBonusCreatedInChargify does not issue the credit again.
				aggregateWithMetadata.Aggregate.Apply(new ReferralBonusImportSetReferralBonusCreatedInChargifyRequest());

				// The saved model replaces the local one, so later reloads use its ETag.
				model = await referralBonusImportRepository.UpdateAsync(aggregateWithMetadata,
						model.AggregateInfo.LastModifiedByUserId,
						cancellationToken: cancellationToken)
				                                                   .ConfigureAwait(false);

				ReferralBonusImportPropertyCalculator.AddProperties(model);
			}

			ReferralBonusModel referralBonusModel;

			try
			{
				// The referral bonus record shares the import's id; an existing record is reused
				// with its stored amount and currency rather than recreated.
				referralBonusModel = await referralBonusQueryHandler.HandleAsync(new ReferralBonusGetByIdQuery()
						                                                                 {
							                                                                 Id = model.Id
						                                                                 },
						                                                                 CancellationToken.None)
				                                                    .ConfigureAwait(false);
			}
			catch (ObjectNotFoundException)
			{
				// Only ObjectNotFoundException leads to creation; any other query failure falls to
				// the outer catch. The new bonus carries the amount and currency chosen above, the
				// subscription id and the current UTC time.
				referralBonusModel = await referralBonusCommandHandler.HandleAsync(new ReferralBonusCommand<ReferralBonusAddRequest>(new ReferralBonusIdentifier(model.Id),
						                                                                   new ReferralBonusAddRequest()
							                                                                   {
								                                                                   CustomerId = model.CustomerId,
								                                                                   Bonus = new ReferralBonusBonusModel()
									                                                                   {
										                                                                   Amount = referralBonusAmount,
										                                                                   Date = DateTime.UtcNow,
										                                                                   SubscriptionId = subscription.Id,
										                                                                   Currency = referralBonusCurrency
									                                                                   },
								                                                                   Referral = model.Referral,
								                                                                   Type = model.Type
							                                                                   },
						                                                                   null))
				                                                    .ConfigureAwait(false);
			}

			// The notification uses the bonus record's amount and currency, which on a rerun may
			// come from the existing record.
			if (!model.NotificationSent)
			{
				await SendReferralBonusEarnedUserNotificationAsync(model, 
						referralBonusModel,
						cancellationToken)
					.ConfigureAwait(false);

				// Reloaded with the model's latest ETag, since the aggregate loaded at the start
				// may be out of date after the credit flag was saved.
				aggregateWithMetadata = await referralBonusImportRepository.LoadAsync(new ReferralBonusImportIdentifier(model.Id,
						                                                                   model.ETag),
						                                                                   cancellationToken)
				                                                           .ConfigureAwait(false);

				aggregateWithMetadata.Aggregate.Apply(new ReferralBonusImportSetNotificationSentRequest());

				model = await referralBonusImportRepository.UpdateAsync(aggregateWithMetadata,
						model.AggregateInfo.LastModifiedByUserId,
						cancellationToken: cancellationToken)
				                                                   .ConfigureAwait(false);

				ReferralBonusImportPropertyCalculator.AddProperties(model);
			}
		}
		catch (Exception ex)
		{
			// Error path: reload, attach the converted exception, save, and return the model
			// instead of rethrowing. A failure in these repository calls still propagates.
			aggregateWithMetadata = await referralBonusImportRepository.LoadAsync(new ReferralBonusImportIdentifier(model.Id,
					                                                                   model.ETag),
					                                                                   cancellationToken)
			                                                           .ConfigureAwait(false);

			aggregateWithMetadata.Aggregate.Apply(new ReferralBonusImportErrorRequest()
				                                      {
					                                      Error = Common.Exceptions.ExceptionToErrorConverter.Convert(ex, true),
				                                      });

			model = await referralBonusImportRepository.UpdateAsync(aggregateWithMetadata,
					model.AggregateInfo.LastModifiedByUserId,
					cancellationToken: cancellationToken)
			                                                   .ConfigureAwait(false);

			ReferralBonusImportPropertyCalculator.AddProperties(model);

			// Return to gracefully handle the error since maybe we are going to retry in an Azure Function
			return model;
		}

		// Success path: every step passed, so the import is reloaded and marked completed.
		aggregateWithMetadata = await referralBonusImportRepository.LoadAsync(new ReferralBonusImportIdentifier(model.Id,
				                                                                   model.ETag),
				                                                                   cancellationToken)
		                                                           .ConfigureAwait(false);

		aggregateWithMetadata.Aggregate.Apply(new ReferralBonusImportCompletedRequest());

		model = await referralBonusImportRepository.UpdateAsync(aggregateWithMetadata,
				model.AggregateInfo.LastModifiedByUserId,
				cancellationToken: cancellationToken)
		                                                   .ConfigureAwait(false);

		ReferralBonusImportPropertyCalculator.AddProperties(model);

		return model;
	}

	/// <summary>
	/// Fetches all of the customer's subscriptions unpaged and keeps those whose software product
	/// id is link_business. Exactly one must remain: a null item list counts as none, and two or
	/// more also throw ObjectNotFoundException.
	/// </summary>
	private async Task<SubscriptionModel> GetCustomerLinkSubscriptionAsync(string            customerId,
		CancellationToken cancellationToken)
	{
		var subscriptionsPagedResponse = await subscriptionQueryHandler.HandleAsync(new SubscriptionGetAllQuery()
			                                                                            {
				                                                                            CustomerId = customerId,
				                                                                            Paged = false
			                                                                            })
		                                                               .ConfigureAwait(false);

		var subscriptions = subscriptionsPagedResponse.Items?.Where(s => s.SoftwareProduct.Id == "link_business")
		                                                   .ToList() ?? new List<SubscriptionModel>();

		if (!subscriptions.Any())
		{
			throw new ObjectNotFoundException($"Link Subscription not found for Customer: {customerId}.");
		}

		if (subscriptions.Any() && subscriptions.Count() > 1)
		{
			throw new ObjectNotFoundException($"Link Subscription not found for Customer: {customerId}. More than one Link Subscription found.");
		}

		return subscriptions.Single();
	}

	/// <summary>
	/// Sends the referral-bonus-earned notification to the customer's user by email and push, in
	/// English.
	/// </summary>
	private async Task SendReferralBonusEarnedUserNotificationAsync(ReferralBonusImportModel referralBonusImport,
		ReferralBonusModel                                                             referralBous,
		CancellationToken                                                              cancellationToken)
	{
		var cachedCustomer = await customerQueryHandler.HandleAsync(new CachedCustomerWithMetadataGetByIdQuery()
			                                                            {
				                                                            Id = referralBonusImport.CustomerId
			                                                            })
		                                                    .ConfigureAwait(false);

		// Null when the cached customer has no Customer; it is passed on unchanged.
		var userId = cachedCustomer.Model.Customer?.UserId;

		// USD shows a dollar sign and every other currency a euro sign, with two decimals: 25 USD
		// gives $25.00 and 22.5 EUR gives €22.50.
		var payment = (referralBous.Bonus.Currency  == "USD" ? "$" : "€")  + $"{referralBous.Bonus.Amount:0.00}";

		// The first name may be null, which the nullable value type permits.
		var placeholdersDictionary = new Dictionary<string, string?>()
			                             {
				                             {
					                             "customer-first-name",
					                             cachedCustomer.Model.Customer?.Name?.FirstName
				                             },
                                         {
	                                         "referral-amount",
	                                         payment
                                         }
			                             };

		var userNotificationCreateRequest = new UserNotificationCreateRequest()
			                                    {
				                                    SendEmail = true,
				                                    Language = "en",
				                                    SendPush = true,
				                                    NotificationTemplateId = "referral-bonus-earned",
				                                    PlaceholderDictionary = placeholdersDictionary
			                                    };

		// The same user id serves as the identifier and as the command's third argument.
		await userNotificationWebClient.HandleAsync(new UserNotificationCommand<UserNotificationCreateRequest>(new UserNotificationIdentifier(userId, null),
				                                    userNotificationCreateRequest,
				                                    userId),
				                                    CancellationToken.None)
		                               .ConfigureAwait(false);
	}

	/// <summary>
	/// Applies the same ten-minute rule as the computed Locked property to the stored status and
	/// last modified date. Example: Running, last modified at T and checked at T plus 5 minutes
	/// gives locked.
	/// </summary>
	private void ValidateLock(AggregateWithMetadata<ReferralBonusImportAggregate> aggregateWithMetadata)
	{
		var locked = ReferralBonusImportPropertyCalculator.GetLocked(aggregateWithMetadata.Aggregate.Status,
			aggregateWithMetadata.AggregateInfo.LastModifiedDate,
			DateTime.UtcNow);

		if (locked)
		{
			throw new InvalidOperationException("Cannot Run when it is locked. Wait for the lock to expire or set force to true");
		}
	}
}
