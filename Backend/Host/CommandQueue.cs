using System.Threading.Channels;

namespace Backend.Host;

/// <summary>
/// The queue behind every command enqueuer: hands each command to its handler in the background.
/// </summary>
public class CommandQueue : BackgroundService
{
    private readonly Channel<object> channel = Channel.CreateUnbounded<object>();
    private readonly Dispatcher dispatcher;
    private readonly ILogger<CommandQueue> logger;

    public CommandQueue(Dispatcher dispatcher, ILogger<CommandQueue> logger)
    {
        this.dispatcher = dispatcher;
        this.logger = logger;
    }

    public Task EnqueueAsync(object command)
    {
        return channel.Writer.WriteAsync(command).AsTask();
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        await foreach (var command in channel.Reader.ReadAllAsync(stoppingToken))
        {
            try
            {
                await dispatcher.InvokeCommandAsync(command, stoppingToken);
            }
            catch (Exception e) when (e is not OperationCanceledException)
            {
                logger.LogError(e, "Queued command {Command} failed", command.GetType().Name);
            }
        }
    }
}
