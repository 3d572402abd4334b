/*
 * Holds a copy of a client restrictions model: the gender restriction by value and a new age
 * restriction object with the same minimum and maximum, so later edits to the model's age object
 * do not reach this one.
 */
using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Bratalor.Lucid.Cloud.Domain.Common.Aggregate.ValueObjects;

/// <summary>
/// Stored client restrictions: which clients a thing is shown to.
/// </summary>
public class ClientRestrictionsValueObject
{
    public ClientRestrictionsValueObject(ClientRestrictionsModel model)
    {
        // A null model throws at once instead of producing a value object with no restrictions.
        if (model == null)
        {
            throw new ArgumentNullException(nameof(model));
        }

        GenderRestriction = model.GenderRestriction;
        // A null age restriction stays null; otherwise both bounds go into a fresh object.
        AgeRestriction = model.AgeRestriction == null
            ? null
            : new AgeRestrictionModel { MinimumAllowedAge = model.AgeRestriction.MinimumAllowedAge, MaximumAllowedAge = model.AgeRestriction.MaximumAllowedAge };
    }

    private ClientRestrictionsValueObject()
    {
    }

    public GenderRestrictionEnum? GenderRestriction { get; private set; }

    public AgeRestrictionModel AgeRestriction { get; private set; }
}
