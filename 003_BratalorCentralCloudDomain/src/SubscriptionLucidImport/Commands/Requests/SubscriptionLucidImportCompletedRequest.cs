/*
 * Registration request with no data; the aggregate accepts it only while Running with an account
 * id set.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Central.Cloud.Domain.Registration.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.SubscriptionLucidImport.Commands.Requests;

public class SubscriptionLucidImportCompletedRequest : IRegistrationRequest
{
}
