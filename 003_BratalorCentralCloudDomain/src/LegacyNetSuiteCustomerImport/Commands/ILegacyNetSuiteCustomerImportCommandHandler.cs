using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Models;

namespace Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Commands;

/// <summary>
/// Command handler for legacy NetSuite customer imports. Each request is applied to the import and
/// saved; Process and Rerun move the customer into the billing service.
/// </summary>
public interface ILegacyNetSuiteCustomerImportCommandHandler
{
	Task<LegacyNetSuiteCustomerImportModel> HandleAsync(LegacyNetSuiteCustomerImportCommand<LegacyNetSuiteCustomerImportAddRequest> command, CancellationToken cancellationToken = default);
	Task<LegacyNetSuiteCustomerImportModel> HandleAsync(LegacyNetSuiteCustomerImportCommand<LegacyNetSuiteCustomerImportRunRequest> command, CancellationToken cancellationToken = default);
	/// <summary>
	/// Runs a Pending import and does the import: the billing customer, its payment profiles and
	/// subscriptions. A failure ends the import in Error with the reason instead of being thrown.
	/// </summary>
	Task<LegacyNetSuiteCustomerImportModel> HandleAsync(LegacyNetSuiteCustomerImportCommand<LegacyNetSuiteCustomerImportProcessRequest> command, CancellationToken cancellationToken = default);
	/// <summary>
	/// Runs the import again on top of what earlier runs added; refused while locked unless forced.
	/// </summary>
	Task<LegacyNetSuiteCustomerImportModel> HandleAsync(LegacyNetSuiteCustomerImportCommand<LegacyNetSuiteCustomerImportRerunRequest> command, CancellationToken cancellationToken = default);
	Task<LegacyNetSuiteCustomerImportModel> HandleAsync(LegacyNetSuiteCustomerImportCommand<LegacyNetSuiteCustomerImportUndoRequest> command, CancellationToken cancellationToken = default);
	Task<LegacyNetSuiteCustomerImportModel> HandleAsync(LegacyNetSuiteCustomerImportCommand<LegacyNetSuiteCustomerImportAddCreditCardRequest> command, CancellationToken cancellationToken = default);
	Task<LegacyNetSuiteCustomerImportModel> HandleAsync(LegacyNetSuiteCustomerImportCommand<LegacyNetSuiteCustomerImportAddSubscriptionRequest> command, CancellationToken cancellationToken = default);
	Task<LegacyNetSuiteCustomerImportModel> HandleAsync(LegacyNetSuiteCustomerImportCommand<LegacyNetSuiteCustomerImportSetChargifyStripePaymentProfileIdRequest> command, CancellationToken cancellationToken = default);
	Task<LegacyNetSuiteCustomerImportModel> HandleAsync(LegacyNetSuiteCustomerImportCommand<LegacyNetSuiteCustomerImportSetChargifyCyberSourceUsdPaymentProfileIdRequest> command, CancellationToken cancellationToken = default);
	Task<LegacyNetSuiteCustomerImportModel> HandleAsync(LegacyNetSuiteCustomerImportCommand<LegacyNetSuiteCustomerImportSetChargifyCyberSourceEurPaymentProfileIdRequest> command, CancellationToken cancellationToken = default);
	/// <summary>
	/// Makes the Stripe payment profile of each card again, where none is set.
	/// </summary>
	Task<LegacyNetSuiteCustomerImportModel> HandleAsync(LegacyNetSuiteCustomerImportCommand<LegacyNetSuiteCustomerImportReAddStripeCardRequest> command, CancellationToken cancellationToken = default);
	/// <summary>
	/// Makes the CyberSource USD and EUR payment profiles of every card again.
	/// </summary>
	Task<LegacyNetSuiteCustomerImportModel> HandleAsync(LegacyNetSuiteCustomerImportCommand<LegacyNetSuiteCustomerImportReAddCybersourceCardsRequest> command, CancellationToken cancellationToken = default);
}
