// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
namespace Bratalor.Chargify.Domain.ProductFamily.Models;

public class ProductFamilyModel
{
    public long Id { get; set; }
    public string Handle { get; set; }
}
