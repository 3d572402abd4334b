/*
 * Empty query type that only selects the handler's search for a succeeded orchestration.
 */
namespace Bratalor.Central.Cloud.Domain.CacheOrchestration.Queries;

public class CacheOrchestrationGetLastSuccessfulQuery
{ }
