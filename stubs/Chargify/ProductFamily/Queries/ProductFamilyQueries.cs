// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
namespace Bratalor.Chargify.Domain.ProductFamily.Queries;

public class ProductFamilyGetAllQuery
{
}

public class ProductFamilyGetByHandleQuery
{
    public string Handle { get; set; }
}
