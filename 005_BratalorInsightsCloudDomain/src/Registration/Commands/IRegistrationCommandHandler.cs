/*
 * Declares the write side for registrations as HandleAsync overloads on RegistrationCommand, one
 * per request type. The request types cover creation, account info, language, communication
 * preference, text verification, time zone, agreement, processing and running a process. All but
 * one return the updated RegistrationModel.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Registration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Registration.Models;

namespace Bratalor.Insights.Cloud.Domain.Registration.Commands
{
  /// <summary>
  /// Provides the command handlers for Registration.
  /// </summary>
  public interface IRegistrationCommandHandler
  {
    Task<RegistrationModel> HandleAsync(
      RegistrationCommand<RegistrationCreateRequest> command, CancellationToken cancellationToken = default);

    Task<RegistrationModel> HandleAsync(
      RegistrationCommand<RegistrationChangeAccountInfoRequest> command, CancellationToken cancellationToken = default);

    Task<RegistrationModel> HandleAsync(
      RegistrationCommand<RegistrationChangeLanguageIdRequest> command, CancellationToken cancellationToken = default);

    Task<RegistrationModel> HandleAsync(
      RegistrationCommand<RegistrationChangeCommunicationPreferenceRequest> command, CancellationToken cancellationToken = default);

    Task<RegistrationModel> HandleAsync(
      RegistrationCommand<RegistrationVerifyTextRequest> command, CancellationToken cancellationToken = default);

    Task<RegistrationModel> HandleAsync(
      RegistrationCommand<RegistrationChangeTimeZoneIdRequest> command, CancellationToken cancellationToken = default);

    Task<RegistrationModel> HandleAsync(
      RegistrationCommand<RegistrationAgreeToAgreementRequest> command, CancellationToken cancellationToken = default);

    /// <summary>
    /// Kept apart from the run-process request below: this overload returns a RegistrationModel,
    /// while that one returns a bare Task.
    /// </summary>
    Task<RegistrationModel> HandleAsync(
      RegistrationCommand<RegistrationProcessRequest> command, CancellationToken cancellationToken = default);

    /// <summary>
    /// Returns no model, so callers learn only completion or failure. Its command type is exactly
    /// the one IRegistrationCommandEnqueuer accepts.
    /// </summary>
    Task HandleAsync(
      RegistrationCommand<RegistrationRunProcessRequest> command, CancellationToken cancellationToken = default);
  }
}
