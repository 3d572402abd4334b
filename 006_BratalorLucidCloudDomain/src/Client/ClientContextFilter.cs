/*
 * Decides whether a client context satisfies gender and age restrictions; a null restrictions
 * object lets everyone through.
 */
using Bratalor.Lucid.Cloud.Domain.Client.Models;
using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Bratalor.Lucid.Cloud.Domain.Client;

/// <summary>
/// Whether a client passes a set of restrictions. An unknown gender or age fails a rule on it.
/// </summary>
public static class ClientContextFilter
{
    public static bool Matches(ClientContextModel clientContext, ClientRestrictionsModel restrictions)
    {
        if (restrictions == null)
        {
            return true;
        }

        if (restrictions.GenderRestriction != null)
        {
            // Any value other than MalesOnly means females only; a null context has no gender and
            // fails.
            var wanted = restrictions.GenderRestriction == GenderRestrictionEnum.MalesOnly ? ClientGenderEnum.Male : ClientGenderEnum.Female;
            if (clientContext?.Gender != wanted)
            {
                return false;
            }
        }

        var age = restrictions.AgeRestriction;
        if (age != null && (age.MinimumAllowedAge != null || age.MaximumAllowedAge != null))
        {
            if (clientContext?.Age == null)
            {
                return false;
            }

            // A missing bound lifts to false, so only the set bound counts: minimum 18 with no
            // maximum rejects 17 and accepts 30.
            if (clientContext.Age < age.MinimumAllowedAge || clientContext.Age > age.MaximumAllowedAge)
            {
                return false;
            }
        }

        return true;
    }
}
