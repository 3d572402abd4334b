/*
 * Serves both import queries by asking IReferralBonusImportReader for the stored models and
 * running ReferralBonusImportPropertyCalculator.AddProperties on each returned model before
 * handing it back.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Central.Cloud.Domain.ReferralBonusImport.CalculatedProperties;
using Bratalor.Central.Cloud.Domain.ReferralBonusImport.Infrastructure;
using Bratalor.Central.Cloud.Domain.ReferralBonusImport.Models;

namespace Bratalor.Central.Cloud.Domain.ReferralBonusImport.Queries;

public class ReferralBonusImportQueryHandler : IReferralBonusImportQueryHandler
{
    private readonly IReferralBonusImportReader reader;

    public ReferralBonusImportQueryHandler(IReferralBonusImportReader reader)
    {
        this.reader = reader;
    }

    /// <exception cref="ObjectNotFoundException">No import has this id.</exception>
    public async Task<ReferralBonusImportModel> HandleAsync(ReferralBonusImportGetByIdQuery query, CancellationToken cancellationToken = default)
    {
        // A null from the reader becomes ObjectNotFoundException, which the referral bonus
        // orchestration catches and reads as an import not yet created.
        var result = await this.reader.HandleAsync(query, cancellationToken).ConfigureAwait(false)
            ?? throw new ObjectNotFoundException($"ReferralBonusImport {query.Id} was not found.");
        ReferralBonusImportPropertyCalculator.AddProperties(result);
        return result;
    }

    public async Task<PagedResult<ReferralBonusImportModel>> HandleAsync(ReferralBonusImportGetAllQuery query, CancellationToken cancellationToken = default)
    {
        var pagedResult = await reader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        // Null or empty Items are returned just as they came back.
        if (pagedResult.Items != null && pagedResult.Items.Any())
        {
            foreach (var item in pagedResult.Items)
            {
                // Each item is changed in place, so the same page object is returned with its
                // models filled in.
                ReferralBonusImportPropertyCalculator.AddProperties(item);
            }
        }
        return pagedResult;
    }
}
