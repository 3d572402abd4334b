/*
 * Joins first and last name with one space; a null part adds nothing, so a missing last name gives
 * "Ann ".
 */
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Common
{
public static class FullNameCalculator
{
public static string GetFullName(PersonNameModel personName)
{
return personName.FirstName + " " + personName.LastName;
}
}
}
