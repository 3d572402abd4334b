/*
 * Declares payment profile commands. Creation returns the new profile model, while removal returns
 * only a Task, so callers get no model back after removing a profile.
 */
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.PaymentProfile.Commands.Requests;
using Bratalor.Central.Cloud.Domain.PaymentProfile.Models;

namespace Bratalor.Central.Cloud.Domain.PaymentProfile.Commands;

public interface IPaymentProfileCommandHandler
{
    Task<PaymentProfileModel> HandleAsync(PaymentProfileCommand<PaymentProfileCreateRequest> command, CancellationToken cancellationToken = default);
    
    Task HandleAsync(PaymentProfileCommand<PaymentProfileRemoveRequest> command, CancellationToken cancellationToken = default);
}
