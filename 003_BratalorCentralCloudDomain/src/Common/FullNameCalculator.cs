/*
 * Joins first and last name with one space. A missing part leaves a leading or trailing space, and
 * a null personName throws.
 */
namespace Bratalor.Central.Cloud.Domain.Common
{
    using Bratalor.Central.Cloud.Domain.Common.Models;

    public static class FullNameCalculator
    {
        public static string GetFullName(PersonNameSummaryModel personName)
        {
            return $"{personName.FirstName} {personName.LastName}";
        }
    }
}
