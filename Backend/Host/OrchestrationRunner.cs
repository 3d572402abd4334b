using System.Collections.Concurrent;
using System.Reflection;
using Newtonsoft.Json.Linq;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Host;

/// <summary>
/// Does what the durable-function host did: takes each Pending or Running orchestration record and sends the
/// orchestration's own step requests (every request of its command handler but create, rewind and terminate) to
/// its command handler again and again, with the input and what the last step returned, saving the run's progress, until
/// the result says there is no more (HasMore, unfinished ids, a continuation token where it has no HasMore); then marks
/// it Completed, or Failed on an exception.
/// </summary>
public class OrchestrationRunner : BackgroundService
{
    private static readonly string[] OwnRequests = { "OrchestrationCreateRequest", "OrchestrationCreateWithoutInputRequest", "OrchestrationRewindRequest", "OrchestrationTerminateRequest" };
    private readonly Dispatcher dispatcher;
    private readonly IServiceProvider services;
    private readonly ILogger<OrchestrationRunner> logger;
    private readonly Dictionary<string, DocumentStore> stores;
    private readonly ConcurrentDictionary<string, bool> running = new();

    public OrchestrationRunner(Dispatcher dispatcher, IServiceProvider services, ILogger<OrchestrationRunner> logger, CentralStore central, InsightsStore insights, LucidStore lucid, SessionCounterStore sessionCounter)
    {
        this.dispatcher = dispatcher;
        this.services = services;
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
            var methods = dispatcher.CommandMethods(service, record.Collection).ToList();
            var steps = methods.Where(m => !OwnRequests.Contains(Dispatcher.NameOf(m.Method.GetParameters()[0].ParameterType))).ToList();
            var progressType = methods.Except(steps).Select(m => m.Method.ReturnType.GetGenericArguments().FirstOrDefault()?.GetProperty("Progress")?.PropertyType).FirstOrDefault(t => t != null);
            var progress = progressType?.GetConstructor(Type.EmptyTypes) == null ? null : (JObject)StoreJson.ToJToken(Activator.CreateInstance(progressType));
            object last = null;
            foreach (var step in steps)
            {
                // A step that takes a batch of ids (AccountIds, ...) that neither the input nor the last step
                // gives is sent every id of that collection, a hundred at a time, as the orchestrator paged them
                // (unless it pages its ids itself through a ContinuationToken).
                var batches = IdBatches(step.Method, store, record, last) ?? new List<List<string>> { null };
                foreach (var (batch, entity) in batches.SelectMany(b => Entities(step.Method, store.Get(record.Path), progressType).Select(e => (b, e))))
                {
                    var ids = batch;
                    for (var pass = 0; pass < 1000; pass++)
                    {
                        if (store.Get(record.Path)?.Content.Value<string>("Status") != OrchestrationRecords.Running)
                            return;
                        last = await dispatcher.InvokeCommandAsync(StepCommand(step.Method, store.Get(record.Path), last, ids, entity), cancellationToken);
                        store.SaveOrchestrationProgress(record.Path, progress != null && StoreJson.ToJToken(last) is JObject done ? Add(progress, progressType, done, last.GetType(), entity) : last);
                        ids = Unfinished(last);
                        if (!HasMore(last) && ids == null)
                            break;
                    }
                }
            }

            if (record.Collection == "SetupOrchestrations")
                await SetupAsync(service, store.Get(record.Path), cancellationToken);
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
        result?.GetType().GetProperties().Any(p => p.PropertyType == typeof(bool) && (p.Name == "HasMore" || p.Name.StartsWith("IsMore")) && (bool)p.GetValue(result)) == true
        || result?.GetType().GetProperty("HasMore") == null && result?.GetType().GetProperty("ContinuationToken")?.GetValue(result) != null;

    /// <summary>
    /// The run's progress, in the shape of its model's Progress: each number of the step's result added to it, and each
    /// other field it has (CheckedAllOnOrBefore, ...) set as the step left it; under the entity the step worked on, where
    /// the progress keeps one per entity (the cache's CustomerWithMetadata, the scan count's Compass and Pro); or the
    /// step's result itself, where the progress keeps a list of such results (the distributor sync's Changes). A step for one
    /// system counts under that system's fields (the customer metric's Skipped in ProSkipped, Updated in ProUpdates, Month
    /// in ProMonthCompleted).
    /// </summary>
    private static JObject Add(JObject progress, Type type, JObject step, Type stepType = null, string system = null)
    {
        if (system != null)
            step = new JObject(step.Properties().Select(s => new JProperty(type.GetProperties().Select(p => p.Name).FirstOrDefault(p => p.Length > system.Length
                && p.StartsWith(system, StringComparison.OrdinalIgnoreCase) && p[system.Length..].StartsWith(s.Name[..^1])) ?? s.Name, s.Value)));
        var list = type.GetProperties().FirstOrDefault(p => p.PropertyType.IsGenericType && p.PropertyType.GetGenericArguments()[0] == stepType);
        if (list != null)
        {
            (progress[list.Name] as JArray ?? (JArray)(progress[list.Name] = new JArray())).Add(step);
            return progress;
        }

        var entity = type.GetProperties().FirstOrDefault(p => p.PropertyType.IsClass && p.PropertyType != typeof(string)
            && step.Properties().Any(s => s.Value.Type == JTokenType.String && string.Equals((string)s.Value, p.Name, StringComparison.OrdinalIgnoreCase)));
        if (entity != null)
        {
            if (progress[entity.Name] is not JObject)
                progress[entity.Name] = entity.PropertyType.GetConstructor(Type.EmptyTypes) == null ? new JObject() : StoreJson.ToJToken(Activator.CreateInstance(entity.PropertyType));
            Add((JObject)progress[entity.Name], entity.PropertyType, step);
            return progress;
        }

        foreach (var property in type.GetProperties().Where(p => step[p.Name] is { Type: not JTokenType.Null }))
        {
            var (sum, value) = (progress[property.Name], step[property.Name]);
            if (value is JObject inner && sum is JObject)
                Add((JObject)sum, property.PropertyType, inner);
            else if (value.Type == JTokenType.Integer && sum?.Type == JTokenType.Integer)
                progress[property.Name] = (long)sum + (long)value;
            else if (value.Type is JTokenType.Float or JTokenType.Integer && sum?.Type is JTokenType.Float or JTokenType.Integer)
                progress[property.Name] = (double)sum + (double)value;
            else
                progress[property.Name] = value.DeepClone();
        }

        return progress;
    }

    private static List<string> Unfinished(object result) =>
        result?.GetType().GetProperties().Where(p => p.Name.StartsWith("Unfinished") && p.PropertyType == typeof(IEnumerable<string>))
            .Select(p => ((IEnumerable<string>)p.GetValue(result))?.ToList()).FirstOrDefault(ids => ids?.Count > 0);

    private static List<List<string>> IdBatches(MethodInfo method, DocumentStore store, StoredDocument record, object last)
    {
        var requestType = method.GetParameters()[0].ParameterType.GetGenericArguments().Last();
        var idsProperty = requestType.GetProperties().FirstOrDefault(p => p.Name.EndsWith("Ids") && p.PropertyType == typeof(IEnumerable<string>));
        if (idsProperty == null || requestType.GetProperty("ContinuationToken") != null || record.Content["Input"]?[idsProperty.Name] != null || last?.GetType().GetProperty(idsProperty.Name) != null)
            return null;
        // The ids live in the collection of the longest leading words of their name that has any
        // (AccountCalendarSyncIds: the account calendars).
        var words = System.Text.RegularExpressions.Regex.Matches(idsProperty.Name[..^3], "[A-Z][^A-Z]*").Select(m => m.Value).ToList();
        var collection = Enumerable.Range(1, words.Count).Reverse().Select(n => string.Concat(words.Take(n)) + "s").FirstOrDefault(c => store.Collection(c).Count > 0);
        return collection == null ? new List<List<string>>() : store.Collection(collection).Select(d => d.Id).Chunk(100).Select(c => c.ToList()).ToList();
    }

    /// <summary>
    /// The setup orchestration's input turns on steps of the service's ISetup: each true flag calls the method of
    /// that name (SetupRootAdministrators → SetupRootAdministratorsAsync; AddAzureBlobContainers → SetupAzureBlobContainersAsync).
    /// </summary>
    private async Task SetupAsync(string service, StoredDocument record, CancellationToken cancellationToken)
    {
        var setupType = dispatcher.ServiceInterface(service, "ISetup");
        var setup = setupType == null ? null : services.GetService(setupType);
        if (setup == null || record.Content["Input"] is not JObject input)
            return;
        static string Noun(string name) => name.Replace("Async", string.Empty) is var n && n.StartsWith("Setup") ? n[5..] : n.StartsWith("Add") ? n[3..] : n;
        // In the order ISetup declares its steps (programs before the software products that name them, ...).
        var flags = input.Properties().Where(p => p.Value.Type == JTokenType.Boolean && (bool)p.Value).Select(p => p.Name).ToList();
        foreach (var method in setupType.GetMethods().OrderBy(m => m.MetadataToken))
        {
            if (flags.Any(f => method.Name == f + "Async" || Noun(method.Name) == Noun(f)))
                await (Task)method.Invoke(setup, new object[] { cancellationToken });
        }
    }

    /// <summary>
    /// The step's command for this record: its identifier, and a request filled from the record's input and from
    /// what the last step returned (continuation tokens, unfinished ids, ...).
    /// </summary>
    private static object StepCommand(MethodInfo method, StoredDocument record, object last, List<string> ids, string entity = null)
    {
        var commandType = method.GetParameters()[0].ParameterType;
        var requestType = commandType.GetGenericArguments().Last();
        var request = Activator.CreateInstance(requestType);
        var input = entity == null ? record.Content["Input"] as JObject : record.Content["Input"]?[entity] as JObject ?? record.Content["Input"] as JObject;
        foreach (var property in requestType.GetProperties().Where(p => p.CanWrite))
        {
            // A window moves on: what the last step checked all of is where the next one starts.
            var source = last?.GetType().GetProperty(property.Name)
                ?? (property.Name == "CheckOnOrAfter" ? last?.GetType().GetProperty("CheckedAllOnOrBefore") : null);
            if (property.Name is "Entity" or "SystemId" or "System" && entity != null)
                property.SetValue(request, entity);
            else if (source != null && source.Name != property.Name && source.GetValue(last) is { } moved && property.PropertyType.IsInstanceOfType(moved))
                property.SetValue(request, moved);
            else if (property.Name == "Input" && input != null)
                property.SetValue(request, input.ToObject(property.PropertyType, StoreJson.Serializer));
            else if (ids != null && property.Name.EndsWith("Ids") && property.PropertyType == typeof(IEnumerable<string>))
                property.SetValue(request, ids);
            else if (source != null && property.PropertyType.IsAssignableFrom(source.PropertyType))
                property.SetValue(request, source.GetValue(last));
            else if ((input?.GetValue(entity + property.Name, StringComparison.OrdinalIgnoreCase) ?? input?[property.Name]) is { } value)
                property.SetValue(request, value.ToObject(property.PropertyType, StoreJson.Serializer));
        }

        var constructor = commandType.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
        var arguments = constructor.GetParameters().Select(p =>
            p.ParameterType == requestType ? request
            : p.ParameterType == typeof(string) ? null
            : p.ParameterType.IsClass ? Identifier(p.ParameterType, record.Id)
            : p.HasDefaultValue ? p.DefaultValue : null).ToArray();
        return constructor.Invoke(arguments);
    }

    /// <summary>
    /// A step whose request names an Entity runs once per entity of the input (each object in it, e.g. the cache
    /// orchestration's CustomerWithMetadata), with that entity's window; one that names a SystemId runs once per system
    /// that the progress counts (the scan count's Compass and Pro: "compass", "pro"); one whose name names systems that
    /// the progress keeps fields of runs once per such system, reading that system's fields of the input
    /// (ProcessProOrCompass: "pro" with ProMonthCheckOnOrAfter, then "compass"); any other step runs once.
    /// </summary>
    private static IEnumerable<string> Entities(MethodInfo method, StoredDocument record, Type progressType)
    {
        var requestType = method.GetParameters()[0].ParameterType.GetGenericArguments().Last();
        var entities = requestType.GetProperty("Entity")?.PropertyType == typeof(string) && record.Content["Input"] is JObject input
            ? input.Properties().Where(p => p.Value is JObject).Select(p => p.Name).ToList()
            : requestType.GetProperty("SystemId")?.PropertyType == typeof(string) && progressType != null
            ? progressType.GetProperties().Where(p => p.PropertyType.IsClass && p.PropertyType != typeof(string)).Select(p => p.Name.ToLowerInvariant()).ToList()
            : System.Text.RegularExpressions.Regex.Matches(requestType.Name, "[A-Z][^A-Z]*").Select(m => m.Value)
                .Where(w => progressType?.GetProperties().Count(p => p.Name.Length > w.Length && p.Name.StartsWith(w)) >= 2).Select(w => w.ToLowerInvariant()).ToList();
        return entities.Count > 0 ? entities : new string[] { null };
    }

    private static object Identifier(Type type, string id)
    {
        var identifier = Activator.CreateInstance(type);
        type.GetProperty(nameof(AggregateIdentifier.Id))?.SetValue(identifier, id);
        return identifier;
    }
}
