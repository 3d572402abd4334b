/*
 * Handles an add command in a fixed order. It rejects a missing request, checks that the
 * identifier id is a non-empty string, then builds the aggregate, whose setters validate the
 * request fields. It then inserts the aggregate through the repository under the command's
 * creating user id. The repository's stored model is returned as is.
 */
using Bratalor.Central.Cloud.Domain.ReferralBonus.Aggregate;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Infrastructure;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Models;

namespace Bratalor.Central.Cloud.Domain.ReferralBonus.Commands;

public class ReferralBonusCommandHandler : IReferralBonusCommandHandler
{
    private readonly IReferralBonusRepository referralBonusRepository;

    public ReferralBonusCommandHandler(IReferralBonusRepository referralBonusRepository)
    {
        this.referralBonusRepository = referralBonusRepository;
    }

    public async Task<ReferralBonusModel> HandleAsync(
        ReferralBonusCommand<ReferralBonusAddRequest> command, CancellationToken cancellationToken = default)
    {
        if (command.Request == null)
        {
            throw new ArgumentNullException(nameof(command.Request));
        }
        
        // Checked here because the aggregate constructor copies identifier.Id without validating
        // it.
        ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));

        // Create a new Aggregate (and the value objects within).
        // It will validate the account information in the Request
        var aggregate = new ReferralBonusAggregate(command.Identifier, command.Request);

        // Store and return model
        return await referralBonusRepository.InsertAsync(aggregate, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
    }
}
