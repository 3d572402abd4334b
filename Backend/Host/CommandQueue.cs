using System.Collections.Concurrent;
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
    private readonly ConcurrentDictionary<string, int> counts = new();

    public CommandQueue(Dispatcher dispatcher, ILogger<CommandQueue> logger)
    {
        this.dispatcher = dispatcher;
        this.logger = logger;
    }

    public Task EnqueueAsync(object command)
    {
        counts.AddOrUpdate(QueueName(command), 1, (_, n) => n + 1);
        return channel.Writer.WriteAsync(command).AsTask();
    }

    /// <summary>How many commands wait in the named queue; "{name}-poison" counts those that failed.</summary>
    public int ApproximateMessageCount(string queueName) => counts.GetValueOrDefault(queueName);

    /// <summary>A command's queue: "core-" and its request's name with Command for Request, lower case.</summary>
    public static string QueueName(object command)
    {
        var name = Dispatcher.NameOf(command.GetType());
        return "core-" + (name.EndsWith("Request") ? name[..^"Request".Length] : name).ToLowerInvariant() + "command";
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        await foreach (var command in channel.Reader.ReadAllAsync(stoppingToken))
        {
            var name = QueueName(command);
            try
            {
                await dispatcher.InvokeCommandAsync(command, stoppingToken);
            }
            catch (Exception e) when (e is not OperationCanceledException)
            {
                counts.AddOrUpdate(name + "-poison", 1, (_, n) => n + 1);
                logger.LogError(e, "Queued command {Command} failed", command.GetType().Name);
            }
            finally
            {
                counts.AddOrUpdate(name, 0, (_, n) => n - 1);
            }
        }
    }
}
