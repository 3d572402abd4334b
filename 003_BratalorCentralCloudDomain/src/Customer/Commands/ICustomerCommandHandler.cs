/*
 * Declares the write side for customers as one HandleAsync overload per request type. Each
 * overload takes a CustomerCommand wrapped around that request and an optional cancellation token.
 * The request type argument alone picks the overload at compile time, so a new operation needs
 * both a new request type and a new overload here. Results differ by overload: a CustomerModel, a
 * CustomerWithMetadataModel, an import result, or a bare Task that carries no value.
 */
using Bratalor.Central.Cloud.Domain.Customer.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Customer.Models;

namespace Bratalor.Central.Cloud.Domain.Customer.Commands;

/// <summary>
/// Every member is named HandleAsync, so two overloads cannot close CustomerCommand&lt;T&gt; over
/// the same request type; declaring a second one for an existing request type fails to compile as a
/// duplicate signature.
/// </summary>
public interface ICustomerCommandHandler
{
    Task<CustomerModel> HandleAsync(CustomerCommand<CustomerCreateRequest> command, CancellationToken cancellationToken = default);
    Task<CustomerWithMetadataModel> HandleAsync(CustomerCommand<CustomerCreateWithMetadataRequest> command, CancellationToken cancellationToken = default);
    Task<CustomerWithMetadataModel> HandleAsync(CustomerCommand<CustomerChangeWithMetadataRequest> command, CancellationToken cancellationToken = default);
    Task<CustomerWithMetadataModel> HandleAsync(CustomerCommand<CustomerChangeMetadataRequest> command, CancellationToken cancellationToken = default);
    Task<CustomerModel> HandleAsync(CustomerCommand<CustomerChangeRequest> command, CancellationToken cancellationToken = default);
    Task<CustomerModel> HandleAsync(CustomerCommand<CustomerChangeContactInfoRequest> command, CancellationToken cancellationToken = default);
    Task<CustomerModel> HandleAsync(CustomerCommand<CustomerChangeContactInfoAndPartnerRequest> command, CancellationToken cancellationToken = default);
    Task<CustomerModel> HandleAsync(CustomerCommand<CustomerChangeUserIdRequest> command, CancellationToken cancellationToken = default);
    Task<CustomerModel> HandleAsync(CustomerCommand<CustomerRefreshUserEmailRequest> command, CancellationToken cancellationToken = default);
    Task<CustomerModel> HandleAsync(CustomerCommand<CustomerAddUserIdIfNeededRequest> command, CancellationToken cancellationToken = default);
    /// <summary>
    /// This overload and the account-id overloads further down return a plain Task, so the caller
    /// gets no updated model back and must read the customer again to see the new state.
    /// </summary>
    Task HandleAsync(CustomerCommand<CustomerChangeInsightsAccountIdRequest> command, CancellationToken cancellationToken = default);
    Task<CustomerWithMetadataModel> HandleAsync(CustomerCommand<CustomerChangeMedicalCredentialsRequest> command, CancellationToken cancellationToken = default);
    Task<CustomerWithMetadataModel> HandleAsync(CustomerCommand<CustomerChangePrescriptionIssuedByRequest> command, CancellationToken cancellationToken = default);
    Task HandleAsync(CustomerCommand<CustomerChangeLucidAccountIdRequest> command, CancellationToken cancellationToken = default);
    Task HandleAsync(CustomerCommand<CustomerChangeCompassAccountIdRequest> command, CancellationToken cancellationToken = default);
    Task HandleAsync(CustomerCommand<CustomerChangeProClinicIdRequest> command, CancellationToken cancellationToken = default);
    Task HandleAsync(CustomerCommand<CustomerChangeLegacyNetSuiteCustomerIdRequest> command, CancellationToken cancellationToken = default);
    Task HandleAsync(CustomerCommand<CustomerChangeSalesforcePartnerIdRequest> command, CancellationToken cancellationToken = default);
    Task HandleAsync(CustomerCommand<CustomerChangeNetSuiteCustomerIdRequest> command, CancellationToken cancellationToken = default);
    /// <summary>
    /// This is the only overload whose result is neither a customer model nor void; it returns a
    /// CustomerClientImportResultModel.
    /// </summary>
    Task<CustomerClientImportResultModel> HandleAsync(CustomerCommand<CustomerUploadClientsRequest> command, CancellationToken cancellationToken = default);
}
