// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
using Bratalor.Chargify.Domain.Common.Models;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Chargify.Domain.Customer.Queries;

public class CustomerGetAllQuery
{
    public string SearchText { get; set; }
    public DateFieldEnum? DateField { get; set; }
    public DateTime? StartDateTime { get; set; }
    public DateTime? EndDateTime { get; set; }
    public SortEnum? Sort { get; set; }
    public PageParametersModel PageParameters { get; set; }
}

public class CustomerGetByEmailQuery
{
    public string Email { get; set; }
}

public class CustomerGetByIdQuery
{
    public long Id { get; set; }
}

public class CustomerGetByReferenceQuery
{
    public string Reference { get; set; }
}
