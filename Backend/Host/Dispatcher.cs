using System.Reflection;
using Bratalor.Central.Cloud.Domain.Administrator.Queries;
using Bratalor.Central.Cloud.Domain.User.Models;
using Newtonsoft.Json.Linq;
using ZettaVision.CloudCore.Domain;

namespace Backend.Host;

/// <summary>
/// Finds the handler method behind `{service}/{Area}/{Name}` and calls it: a query class goes to the area's query
/// handler as it is; a command request class is wrapped in the area's command (identifier, request, user id).
/// </summary>
public class Dispatcher
{
    public static readonly IReadOnlyDictionary<string, string> ServiceRoots = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
    {
        ["central"] = "Bratalor.Central.Cloud.Domain",
        ["insights"] = "Bratalor.Insights.Cloud.Domain",
        ["lucid"] = "Bratalor.Lucid.Cloud.Domain",
        ["sessioncounter"] = "Bratalor.SessionCounter.Domain",
    };

    /// <summary>
    /// Outside services whose handlers a service serves as its own: Central serves the Address service's countries.
    /// </summary>
    private static readonly IReadOnlyDictionary<string, string> HostedRoots = new Dictionary<string, string> { ["central"] = "Bratalor.Address.Domain" };

    private readonly IServiceProvider services;
    private readonly Dictionary<string, List<(Type Handler, MethodInfo Method)>> routes = new(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<Type, (Type Handler, MethodInfo Method)> byCommandType = new();

    public Dispatcher(IServiceProvider services, IEnumerable<Type> handlerTypes)
    {
        this.services = services;
        foreach (var handler in handlerTypes)
        {
            var root = ServiceRoots.Concat(HostedRoots).FirstOrDefault(r => handler.Namespace?.StartsWith(r.Value + ".") == true);
            if (root.Key == null)
                continue;
            var area = handler.Namespace.Substring(root.Value.Length + 1).Split('.')[0];
            // A handler class of the service that implements a framework handler interface (CloudCore's
            // ILastOrchestrationQueryHandler, ...) serves that interface's queries in its area.
            var methods = handler.IsInterface
                ? handler.GetMethods().Concat(handler.GetInterfaces().SelectMany(i => i.GetMethods()))
                : handler.GetInterfaces().Where(i => i.Name.EndsWith("Handler") && !i.Namespace.StartsWith(root.Value)).SelectMany(i => i.GetMethods());
            foreach (var method in methods)
            {
                var parameter = method.GetParameters().FirstOrDefault();
                // Besides HandleAsync (and a synchronous Handle), a handler's other ...Async method that takes a request
                // class of its service (Insights' IBratalorLegacyCommandHandler.SendEmailAsync) answers under that class's name.
                if (parameter == null || method.Name is not ("HandleAsync" or "Handle")
                    && !(method.Name.EndsWith("Async") && parameter.ParameterType.Namespace?.StartsWith(root.Value + ".") == true))
                    continue;
                var key = $"{root.Key}/{area}/{NameOf(parameter.ParameterType)}";
                if (!routes.TryGetValue(key, out var list))
                    routes[key] = list = new();
                list.Add((handler, method));
                byCommandType.TryAdd(parameter.ParameterType, (handler, method));
            }
        }

        // The queries of the web clients' own contracts (Bratalor.Central.WebClient.Domain), which no handler of the
        // service takes: Central's API answered them itself, from the request.
        routes["central/Administrator/AdministratorGetByCurrentUserQuery"] = new() { (typeof(Dispatcher), ((Func<JObject, CancellationToken, Task<object>>)CurrentAdministratorAsync).Method) };
        routes["central/User/UserGetAllUserRolesQuery"] = new() { (typeof(Dispatcher), ((Func<JObject, IEnumerable<CentralUserRoleEnum>>)AllUserRoles).Method) };
    }

    /// <summary>
    /// The administrator of the user whose sign-in token (the AccessToken of UserLoginRequest) comes with the request
    /// as "Authorization: Bearer ..."; 404 when that user is no administrator.
    /// </summary>
    private async Task<object> CurrentAdministratorAsync(JObject body, CancellationToken cancellationToken)
    {
        var header = services.GetRequiredService<IHttpContextAccessor>().HttpContext?.Request.Headers.Authorization.ToString() ?? string.Empty;
        JObject token;
        DateTime? expires;
        try
        {
            token = JObject.Parse(System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(header.StartsWith("Bearer ") ? header.Substring(7) : header)));
            expires = token.Value<DateTime?>("Expires");
        }
        catch (Exception e) when (e is FormatException or InvalidCastException or Newtonsoft.Json.JsonException)
        {
            throw new UnauthorizedAccessException("No sign-in token came with the request.");
        }

        if (expires < DateTime.UtcNow)
            throw new UnauthorizedAccessException("The sign-in token has expired.");
        return await services.GetRequiredService<IAdministratorQueryHandler>().HandleAsync(new AdministratorGetByUserIdQuery { UserId = token.Value<string>("UserId") }, cancellationToken);
    }

    /// <summary>
    /// Every role a Central user can hold.
    /// </summary>
    private IEnumerable<CentralUserRoleEnum> AllUserRoles(JObject body) => Enum.GetValues<CentralUserRoleEnum>();

    public IEnumerable<string> Routes => routes.Keys;

    /// <summary>
    /// The interface of this name that the service declares (ISetup, ...).
    /// </summary>
    public Type ServiceInterface(string service, string name) =>
        Registration.OwnAssemblies().SelectMany(Registration.Types)
            .FirstOrDefault(t => t.IsInterface && t.Name == name && t.Namespace?.StartsWith(ServiceRoots[service] + ".") == true);

    /// <summary>
    /// The command-handler methods of the area whose orchestration identifier names this collection.
    /// </summary>
    public IEnumerable<(Type Handler, MethodInfo Method)> CommandMethods(string service, string collection) =>
        routes.Where(r => r.Key.StartsWith(service + "/", StringComparison.OrdinalIgnoreCase))
            .SelectMany(r => r.Value)
            .Where(t => t.Method.GetParameters()[0].ParameterType is { IsGenericType: true } p
                && p.GetProperty("Identifier")?.PropertyType is { } identifier
                && ZettaVision.CloudCore.Domain.Storage.IdentifierPath.CollectionOf(identifier) == collection)
            .GroupBy(t => t.Method).Select(g => g.First())
            .OrderBy(t => t.Method.MetadataToken);

    /// <summary>
    /// A command's name is its request's (the last type argument); a query's is its own.
    /// </summary>
    public static string NameOf(Type type)
    {
        if (type.IsGenericType)
            type = type.GetGenericArguments().Last();
        var name = type.Name;
        var tick = name.IndexOf('`');
        return tick < 0 ? name : name.Substring(0, tick);
    }

    public bool TryFind(string service, string area, string name, out (Type Handler, MethodInfo Method) target)
    {
        target = default;
        if (!routes.TryGetValue($"{service}/{area}/{name}", out var list))
            return false;
        target = list.FirstOrDefault(t => services.GetService(t.Handler) != null);
        if (target.Handler == null)
            target = list[0];
        return true;
    }

    public async Task<(object Result, bool HasResult)> InvokeAsync((Type Handler, MethodInfo Method) target, JObject body, CancellationToken cancellationToken)
    {
        var argumentType = target.Method.GetParameters()[0].ParameterType;
        var argument = argumentType.IsGenericType ? BuildCommand(argumentType, body) : body.ToObject(argumentType, BackendJson.Serializer);
        return await CallAsync(target, argument, cancellationToken);
    }

    /// <summary>
    /// Hands a command already built (from a command enqueuer) to the handler that takes it.
    /// </summary>
    public async Task<object> InvokeCommandAsync(object command, CancellationToken cancellationToken)
    {
        if (!byCommandType.TryGetValue(command.GetType(), out var target))
            throw new InvalidOperationException($"No handler takes {command.GetType().Name}.");
        return (await CallAsync(target, command, cancellationToken)).Result;
    }

    private async Task<(object Result, bool HasResult)> CallAsync((Type Handler, MethodInfo Method) target, object argument, CancellationToken cancellationToken)
    {
        var handler = services.GetService(target.Handler)
            ?? (target.Handler.IsClass ? ActivatorUtilities.GetServiceOrCreateInstance(services, target.Handler) : null)
            ?? throw new NotImplementedException($"Nothing implements {target.Handler.FullName}.");
        var parameters = target.Method.GetParameters();
        var arguments = new object[parameters.Length];
        arguments[0] = argument;
        for (var i = 1; i < parameters.Length; i++)
            arguments[i] = parameters[i].ParameterType == typeof(CancellationToken) ? cancellationToken
                : parameters[i].HasDefaultValue ? parameters[i].DefaultValue : null;

        object returned;
        try
        {
            returned = target.Method.Invoke(handler, arguments);
        }
        catch (TargetInvocationException e) when (e.InnerException != null)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            throw;
        }

        if (returned is not Task task)
            return (returned, target.Method.ReturnType != typeof(void));
        await task;
        var returnType = target.Method.ReturnType;
        return returnType.IsGenericType ? (returnType.GetProperty("Result").GetValue(task), true) : (null, false);
    }

    private static object BuildCommand(Type commandType, JObject body)
    {
        var requestType = commandType.GetGenericArguments().Last();
        var request = (body.GetValue("request", StringComparison.OrdinalIgnoreCase) as JObject ?? new JObject()).ToObject(requestType, BackendJson.Serializer);
        var identifierJson = body.GetValue("identifier", StringComparison.OrdinalIgnoreCase) as JObject ?? new JObject();
        var userId = body.GetValue("userId", StringComparison.OrdinalIgnoreCase)?.ToObject<string>();

        var constructor = commandType.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
        var arguments = constructor.GetParameters().Select(p =>
            p.ParameterType == requestType ? request
            : p.ParameterType == typeof(string) ? userId
            : p.ParameterType.IsClass ? identifierJson.ToObject(p.ParameterType, BackendJson.Serializer)
            : p.HasDefaultValue ? p.DefaultValue : null).ToArray();
        var command = constructor.Invoke(arguments);
        if (constructor.GetParameters().Length == 0)
        {
            var identifierProperty = commandType.GetProperty("Identifier");
            identifierProperty?.SetValue(command, identifierJson.ToObject(identifierProperty.PropertyType, BackendJson.Serializer));
            commandType.GetProperty("Request")?.SetValue(command, request);
            commandType.GetProperty("CreatedByUserId")?.SetValue(command, userId);
        }

        return command;
    }
}
