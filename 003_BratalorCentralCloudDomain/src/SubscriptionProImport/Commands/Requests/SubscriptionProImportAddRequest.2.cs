using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.SubscriptionProImport.Commands.Requests;

/// <summary>
///     Request to add a new model of SubscriptionProImport
/// </summary>
public class SubscriptionProImportAddRequest
{

}
