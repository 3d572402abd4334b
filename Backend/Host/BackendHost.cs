/*
 * Builds the single web application that serves every service's handlers over HTTP. Build
 * registers a Dispatcher over the program's own handler interfaces and concrete classes, adds the
 * conventional registrations and maps one POST route. Each request's JSON body goes to the target
 * that the dispatcher finds for the route. The result is written as a file, raw bytes or JSON; a
 * paged result is split into its items and a continuation-token header. Any exception becomes a
 * JSON error body whose status StatusOf chooses.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;

namespace Backend.Host;

/// <summary>
/// Starts the one ASP.NET Core host: registers every part by convention and serves POST /{service}/{Area}/{Name}.
/// </summary>
public static class BackendHost
{
    public static WebApplication Build(string[] args, Action<IServiceCollection> configure = null)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
        // With build and scope validation off, a registration mistake shows up only when that
        // service is first resolved, not at startup.
        builder.Host.UseDefaultServiceProvider(o =>
        {
            o.ValidateOnBuild = false;
            o.ValidateScopes = false;
        });

        var assemblies = Registration.OwnAssemblies();
        // The dispatcher sees only the program's own types that are not open generics and are
        // either interfaces ending in "Handler" or concrete classes; the factory runs when the
        // Dispatcher is first resolved.
        builder.Services.AddSingleton(sp => new Dispatcher(sp, assemblies.SelectMany(Registration.Types)
            .Where(t => !t.IsGenericTypeDefinition && Registration.IsOwn(t) && (t.IsInterface && t.Name.EndsWith("Handler") || t.IsClass && !t.IsAbstract))));
        configure?.Invoke(builder.Services);
        builder.Services.AddByConvention(assemblies);

        var app = builder.Build();
        // The route values service, area and name are handed to Dispatcher.TryFind, and the
        // Dispatcher parameter is filled from the container.
        app.MapPost("/{service}/{area}/{name}", HandleAsync);
        return app;
    }

    private static async Task HandleAsync(HttpContext context, string service, string area, string name, Dispatcher dispatcher)
    {
        try
        {
            // An unknown route is thrown rather than answered directly, so it takes the same error
            // path and comes back as 404.
            if (!dispatcher.TryFind(service, area, name, out var target))
                throw new ObjectNotFoundException($"No route {service}/{area}/{name}.");

            using var reader = new StreamReader(context.Request.Body);
            var text = await reader.ReadToEndAsync();
            // An empty or whitespace body counts as {}, so targets without input can be called
            // with no body; malformed JSON throws a JsonException, which StatusOf maps to 400.
            var body = string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text);
            // hasResult tells a target with no return value from one that returned null: the first
            // gets 204, the second gets a JSON null.
            var (result, hasResult) = await dispatcher.InvokeAsync(target, body, context.RequestAborted);
            await WriteResultAsync(context, result, hasResult);
        }
        catch (Exception exception)
        {
            context.Response.StatusCode = StatusOf(exception);
            context.Response.ContentType = "application/json";
            // Each Exception.Data entry is copied into the error body under its key's string form,
            // so handlers can pass structured details back with the status.
            var data = exception.Data.Keys.Cast<object>().ToDictionary(k => k.ToString(), k => exception.Data[k]);
            await context.Response.WriteAsync(JsonConvert.SerializeObject(
                new { Type = exception.GetType().FullName, exception.Message, Data = data }, BackendJson.Settings));
        }
    }

    private static async Task WriteResultAsync(HttpContext context, object result, bool hasResult)
    {
        if (!hasResult)
        {
            context.Response.StatusCode = StatusCodes.Status204NoContent;
            return;
        }

        switch (result)
        {
            // A file result sets the response's content type and attachment name before its stream
            // is copied; with no content type it falls back to octet-stream.
            case FileStreamModel file:
                context.Response.ContentType = file.ContentType ?? "application/octet-stream";
                context.Response.Headers.ContentDisposition = $"attachment; filename=\"{file.FileName}\"";
                await file.Stream.CopyToAsync(context.Response.Body);
                return;
            case Stream stream:
                context.Response.ContentType = "application/octet-stream";
                await stream.CopyToAsync(context.Response.Body);
                return;
            case byte[] bytes:
                context.Response.ContentType = "application/octet-stream";
                await context.Response.Body.WriteAsync(bytes);
                return;
        }

        var type = result?.GetType();
        // For a PagedResult, only Items is serialized; the token moves into the continuation-token
        // header, and Count is not sent.
        if (type != null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(PagedResult<>))
        {
            var token = (string)type.GetProperty(nameof(PagedResult<object>.ContinuationToken)).GetValue(result);
            if (token != null)
                context.Response.Headers["continuation-token"] = token;
            result = type.GetProperty(nameof(PagedResult<object>.Items)).GetValue(result);
        }

        context.Response.ContentType = "application/json";
        // A result that is not a file, stream, byte array or paged result, including null, is
        // serialized with the shared BackendJson settings.
        await context.Response.WriteAsync(JsonConvert.SerializeObject(result, BackendJson.Settings));
    }

    /// <summary>
    /// The statuses that the web clients' DomainExceptionMapper reads back.
    /// </summary>
    public static int StatusOf(Exception exception) => exception switch
    {
        ArgumentException or ValidationException or JsonException => StatusCodes.Status400BadRequest,
        ObjectNotFoundException => StatusCodes.Status404NotFound,
        ObjectAlreadyExistsException => StatusCodes.Status409Conflict,
        OptimisticConcurrencyException => StatusCodes.Status412PreconditionFailed,
        UnauthorizedAccessException => StatusCodes.Status403Forbidden,
        UnsupportedMediaTypeException => StatusCodes.Status415UnsupportedMediaType,
        InvalidOperationException => StatusCodes.Status422UnprocessableEntity,
        _ => StatusCodes.Status500InternalServerError,
    };
}
