/*
 * Decides whether a client's age and gender satisfy a set of restrictions. Every missing piece
 * counts as a match: a null context, null restrictions, a null age or gender, or an absent bound.
 * Only a value that is present and outside a set rule fails.
 */
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Common
{
public static class ClientRestrictionMatcher
{
public static bool MatchesContext(ClientRestrictionsModel clientRestrictions, ClientContextModel clientContext)
{
if (clientContext == null)
{
return true;
}

if (clientRestrictions == null)
{
return true;
}

return MatchesAge(clientRestrictions, clientContext.Age)
&& MatchesGender(clientRestrictions, clientContext.Gender);
}

private static bool MatchesGender(ClientRestrictionsModel clientRestrictions, ClientGenderEnum? gender)
{
if (gender == null)
{
return true;
}

// A client reporting Other passes any gender restriction.
if (gender.Value == ClientGenderEnum.Other)
{
return true;
}

if (clientRestrictions?.GenderRestriction == null)
{
return true;
}

switch (clientRestrictions.GenderRestriction)
{
case GenderRestrictionEnum.MalesOnly:
return gender.Value == ClientGenderEnum.Male;

case GenderRestrictionEnum.FemalesOnly:
return gender.Value == ClientGenderEnum.Female;

// Any restriction value other than the two single-gender ones admits everyone.
default:
return true;
}
}

private static bool MatchesAge(ClientRestrictionsModel clientRestrictions, double? age)
{
if (age == null)
{
return true;
}

if (clientRestrictions?.AgeRestriction == null)
{
return true;
}

return MatchesAgeMinimum(clientRestrictions, age)
&& MatchesAgeMaximum(clientRestrictions, age);
}

private static bool MatchesAgeMinimum(ClientRestrictionsModel clientRestrictions, double? age)
{
if (age == null)
{
return true;
}

if (clientRestrictions?.AgeRestriction?.MinimumAllowedAge == null)
{
return true;
}

// Both bounds are inclusive: with minimum 18 and maximum 65, ages 18 and 65 pass while 17.9 and
// 65.5 fail.
return age.Value >= (clientRestrictions?.AgeRestriction?.MinimumAllowedAge ?? 0);
}

private static bool MatchesAgeMaximum(ClientRestrictionsModel clientRestrictions, double? age)
{
if (age == null)
{
return true;
}

if (clientRestrictions?.AgeRestriction?.MaximumAllowedAge == null)
{
return true;
}

return age.Value <= (clientRestrictions?.AgeRestriction?.MaximumAllowedAge ?? 0);
}
}
}
