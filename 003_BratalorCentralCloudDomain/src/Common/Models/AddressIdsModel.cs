namespace Bratalor.Central.Cloud.Domain.Common.Models
{
    /// <summary>
    /// Country and subdivision ids resolved from their names; either may be null.
    /// </summary>
    public class AddressIdsModel
    {
        public string CountryId { get; set; }

        public string SubdivisionId { get; set; }
    }
}
