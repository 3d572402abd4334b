// Stand-in for the Compass service (Bratalor.Compass.WebClient.Domain client): the billing parts that Central's subscription details carry; no caller reads a member.
namespace Bratalor.Compass.WebClient.Domain.Common.Models;

public class SubscriptionPaymentDetailModel
{
}

public class BillingLineItemModel
{
}
