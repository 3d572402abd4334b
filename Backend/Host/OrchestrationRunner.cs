using System.Collections.Concurrent;
using System.Reflection;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Host;

/// <summary>
/// Does what the durable-function host did: takes each Pending or Running orchestration record and sends the
/// orchestration's own step requests (every request of its command handler but create, rewind and terminate) to
/// its command handler again and again, with the input and what the last step returned, saving progress, until
/// the result says there is no more (HasMore); then marks it Completed, or Failed on an exception.
/// </summary>
public class OrchestrationRunner : BackgroundService
{
    private static readonly string[] OwnRequests = { "OrchestrationCreateRequest", "OrchestrationCreateWithoutInputRequest", "OrchestrationRewindRequest", "OrchestrationTerminateRequest" };
    private readonly Dispatcher dispatcher;
    private readonly ILogger<OrchestrationRunner> logger;
    private readonly Dictionary<string, DocumentStore> stores;
    private readonly ConcurrentDictionary<string, bool> running = new();

    public OrchestrationRunner(Dispatcher dispatcher, ILogger<OrchestrationRunner> logger, CentralStore central, InsightsStore insights, LucidStore lucid, SessionCounterStore sessionCounter)
    {
        this.dispatcher = dispatcher;
        this.logger = logger;
        stores = new() { ["central"] = central, ["insights"] = insights, ["lucid"] = lucid, ["sessioncounter"] = sessionCounter };
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        while (!stoppingToken.IsCancellationRequested)
        {
            foreach (var (service, store) in stores)
                foreach (var record in store.Orchestrations())
                    if (running.TryAdd(record.Path, true))
                        _ = Task.Run(() => RunAsync(service, store, record, stoppingToken), stoppingToken);
            await Task.Delay(100, stoppingToken).ContinueWith(_ => { });
        }
    }

    private async Task RunAsync(string service, DocumentStore store, StoredDocument record, CancellationToken cancellationToken)
    {
        try
        {
            store.SetOrchestrationStatus(record.Path, OrchestrationRecords.Running);
            var steps = dispatcher.CommandMethods(service, record.Collection)
                .Where(m => !OwnRequests.Contains(Dispatcher.NameOf(m.Method.GetParameters()[0].ParameterType)))
                .ToList();
            object last = null;
            foreach (var step in steps)
            {
                for (var pass = 0; pass < 1000; pass++)
                {
                    if (store.Get(record.Path)?.Content.Value<string>("Status") != OrchestrationRecords.Running)
                        return;
                    last = await dispatcher.InvokeCommandAsync(StepCommand(step.Method, store.Get(record.Path), last), cancellationToken);
                    store.SaveOrchestrationProgress(record.Path, last);
                    if (!HasMore(last))
                        break;
                }
            }

            store.CompleteOrchestration(record.Path);
        }
        catch (Exception e)
        {
            logger.LogError(e, "Orchestration {Path} failed", record.Path);
            store.FailOrchestration(record.Path, e.Message);
        }
        finally
        {
            running.TryRemove(record.Path, out _);
        }
    }

    private static bool HasMore(object result) =>
        result?.GetType().GetProperties().Any(p => p.PropertyType == typeof(bool) && (p.Name == "HasMore" || p.Name.StartsWith("IsMore")) && (bool)p.GetValue(result)) == true;

    /// <summary>
    /// The step's command for this record: its identifier, and a request filled from the record's input and from
    /// what the last step returned (continuation tokens, unfinished ids, ...).
    /// </summary>
    private static object StepCommand(MethodInfo method, StoredDocument record, object last)
    {
        var commandType = method.GetParameters()[0].ParameterType;
        var requestType = commandType.GetGenericArguments().Last();
        var request = Activator.CreateInstance(requestType);
        foreach (var property in requestType.GetProperties().Where(p => p.CanWrite))
        {
            var source = last?.GetType().GetProperty(property.Name);
            if (property.Name == "Input" && record.Content["Input"] != null)
                property.SetValue(request, record.Content["Input"].ToObject(property.PropertyType, StoreJson.Serializer));
            else if (source != null && property.PropertyType.IsAssignableFrom(source.PropertyType))
                property.SetValue(request, source.GetValue(last));
        }

        var constructor = commandType.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
        var arguments = constructor.GetParameters().Select(p =>
            p.ParameterType == requestType ? request
            : p.ParameterType == typeof(string) ? null
            : p.ParameterType.IsClass ? Identifier(p.ParameterType, record.Id)
            : p.HasDefaultValue ? p.DefaultValue : null).ToArray();
        return constructor.Invoke(arguments);
    }

    private static object Identifier(Type type, string id)
    {
        var identifier = Activator.CreateInstance(type);
        type.GetProperty(nameof(AggregateIdentifier.Id))?.SetValue(identifier, id);
        return identifier;
    }
}
