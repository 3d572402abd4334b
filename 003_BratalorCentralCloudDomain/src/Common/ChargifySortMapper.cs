/*
 * Turns the domain's sort direction into the Chargify sort enum, where null means no sort order is
 * sent.
 */
namespace Bratalor.Central.Cloud.Domain.Common
{
    using Bratalor.Central.Cloud.Domain.Common.Models;

    public static class ChargifySortMapper
    {
        /// <summary>
        /// A missing direction maps to null, and a present one goes to the overload below.
        /// </summary>
        public static Bratalor.Chargify.Domain.Common.Models.SortEnum? Map(SortDirectionEnum? sortDirection)
        {
            if (!sortDirection.HasValue)
            {
                return null;
            }

            return Map(sortDirection.Value);
        }

        public static Bratalor.Chargify.Domain.Common.Models.SortEnum? Map(SortDirectionEnum sortDirection)
        {
            switch (sortDirection)
            {
                case SortDirectionEnum.Asc:
                    return Bratalor.Chargify.Domain.Common.Models.SortEnum.Asc;
                case SortDirectionEnum.Desc:
                    return Bratalor.Chargify.Domain.Common.Models.SortEnum.Desc;
                // Any other value, including an undefined cast integer, maps to null instead of
                // throwing.
                default:
                    return null;
            }
        }
    }
}
