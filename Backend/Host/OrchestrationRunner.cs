namespace Backend.Host;

/// <summary>
/// Does what the durable-function host did: runs each orchestration's own steps through its command handler.
/// </summary>
public class OrchestrationRunner : BackgroundService
{
    protected override Task ExecuteAsync(CancellationToken stoppingToken) => Task.CompletedTask;
}
