/*
 * Empty marker request asking for a new subscription Lucid import.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Commands.Requests;

public class SubscriptionLucidImportAddRequest : ISubscriptionLucidImportRequest
{
}
