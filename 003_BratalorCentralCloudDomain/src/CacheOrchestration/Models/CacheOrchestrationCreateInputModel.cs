/*
 * Input for creating a cache orchestration; Full defaults to false.
 */
namespace Bratalor.Central.Cloud.Domain.CacheOrchestration.Models;

public class CacheOrchestrationCreateInputModel 
{
    public bool Full { get; set; } = false;
}
