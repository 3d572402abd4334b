/*
 * Empty request type for the process operation; it carries no fields.
 */
namespace Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Commands.Requests
{
    public class SubscriptionInsightsImportProcessRequest : ISubscriptionInsightsImportRequest
    {
    }
}
