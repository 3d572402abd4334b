// Stand-in for the Chargify billing service: keeps in memory what the back end creates.
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Chargify.Domain.PaymentProfile.Queries;

public class PaymentProfileGetAllQuery
{
    public long? CustomerId { get; set; }
    public PageParametersModel PageParameters { get; set; }
}

public class PaymentProfileGetByIdQuery
{
    public long Id { get; set; }
}
