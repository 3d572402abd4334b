namespace Bratalor.Central.Cloud.Domain.ChargifyProProduct.Queries
{
    /// <summary>
    /// Query for the products of the pro catalogue.
    /// </summary>
    public class ChargifyProProductGetAllProProducts
    {
        public bool OnlyUnmapped { get; set; }
    }
}
